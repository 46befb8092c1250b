/*
 * Shows one part of a building as a WebP image whose asset name is built from building id, element
 * id and level, with an on-map variant. A config object calls InitElement for every part. Clicks
 * on an upgradable part raise its canvas and report the element id to the parent view, and
 * UpdateElement applies a new level, plays an effect and refreshes the texture. The main-building
 * part instead animates its image swap, and can replay a stored upgrade effect on the map after
 * the transition screen closes.
 */
using DigitalRuby.Tween;
using UBootstrap.Webp;
using UnityEngine;
using UnityEngine.UI;
using app;
using Kitchen;

public class BuildingElement : MonoBehaviour
{
    [SerializeField] private bool _mainBuilding;
    [SerializeField] private int _parentBuildingId;
    [SerializeField] private int _elementId;
    [SerializeField] private UnityEngine.UI.Button _updateIcon;
    [SerializeField]
    private RectTransform _popupAnchor;
    public RectTransform PopupAnchor => _popupAnchor;

    [SerializeField] private UIImageWebp _imageWebp;
    [SerializeField] private Canvas _canvas;
    [SerializeField] private bool _useGlobalOnMap;

    [Header("Position parameters")]
    [SerializeField] private Vector3 _onMapScale = Vector3.zero;
    [SerializeField] private Vector3 _onUpgradeScale = Vector3.zero;
    [SerializeField] private Vector2 _onMapPosition = Vector2.zero;
    [SerializeField] private Vector2 _onUpgradePosition = Vector2.zero;

    [SerializeField] private GameObject[] _upgradeEffect;

    private BuildingUpgradeView _parentView;

    private int _level;
    private bool _isSelected;

    public int ElementId => _elementId;
    public int Level => _level;
    public bool IsMainBuilding => _mainBuilding;

    private ILibrary _library;
    private bool _onMap;

    /// <summary>
    /// Position and scale are applied only when both values of a pair are set, so zero vectors
    /// leave the prefab's own layout. Main-building parts skip the texture here because
    /// InitMainBuilding loads it.
    /// </summary>
    public void InitElement(ILibrary library, BuildingUpgradeView config = null, int level = 0, bool onMap = false)
    {
        _parentView = config;
        _library = library;
        _onMap = onMap;

        _level = level;

        if (!_mainBuilding)
        {
            UpdateTexture();
            CheckUpdateIconState();
        }

        var rectTransform = GetComponent<RectTransform>();
        if (!_onMapPosition.Equals(Vector2.zero) && !_onUpgradePosition.Equals(Vector2.zero))
            rectTransform.anchoredPosition = onMap ? _onMapPosition : _onUpgradePosition;
        if (!_onMapScale.Equals(Vector3.zero) && !_onUpgradeScale.Equals(Vector3.zero))
            rectTransform.localScale = onMap ? _onMapScale : _onUpgradeScale;
        // Clicks pass through pixels with alpha under 0.3, so only the visible shape reacts.
        _imageWebp.Image.alphaHitTestMinimumThreshold = 0.3f;
    }

    public void OnElementClick()
    {
        // Level 4 is treated as the top level: parts at that level, parts already selected and map
        // views all ignore clicks.
        if (_level >= 4 || _isSelected || _onMap)
            return;
        _isSelected = true;
        // Sort order 4 draws the selected part above the others; CloseElementUpgrade drops it back
        // to 1.
        _canvas.sortingOrder = 4;
        _parentView.OnElementClick(_elementId);
    }

    public void CloseElementUpgrade()
    {
        _canvas.sortingOrder = 1;
        _isSelected = false;
    }

    public void UpdateElement(int level)
    {
        _level = level;
        UpgradeEffect();

        if(_mainBuilding)
        {
            // Remembers which building upgraded its main part, so the next Init of that building
            // shows it one level lower and replays the effect.
            PlayerPrefs.SetInt("mainBuildingUpgradeEffect", _parentBuildingId);
            UpdateMainBuilding();
            return;
        }

        UpdateTexture();
        CheckUpdateIconState();
    }

    private void CheckUpdateIconState()
    {
        _updateIcon.gameObject.SetActive(_level < 4 && !_onMap);
    }

    private void UpgradeEffect() {
        // Index 1 is the on-map main-building effect and index 0 covers every other case; turning
        // it off and then on restarts it.
        _upgradeEffect[_onMap && IsMainBuilding ? 1 : 0].SetActive(false);
        _upgradeEffect[_onMap && IsMainBuilding ? 1 : 0].SetActive(true);

        if(_onMap && IsMainBuilding)
        {
            Invoke(nameof(StopEffect), 5f);
        }
    }

    private void StopEffect()
    {
        _upgradeEffect[1].SetActive(false);
    }

    public void InitMainBuilding(int level)
    {
        _level = level;
        // Skips the texture when the level is -1, which Init produces by lowering a level of 0.
        if(_level > - 1)
            UpdateTexture();

        if(_onMap && PlayerPrefs.GetInt("mainBuildingUpgradeEffect") == _parentBuildingId)
        {
            PlayerPrefs.SetInt("mainBuildingUpgradeEffect", -1);
            var screen = Game.instance.UiManager.findWindow(typeof(TransitionScreenWindow));
            if (screen != null)
                screen.onClosed = (window, o) =>
                {
                    // Steps from the lowered level back to the real one, then replays the effect
                    // and the animated swap.
                    _level++;
                    UpgradeEffect();
                    UpdateMainBuilding();
                };
        }
    }

    /// <summary>
    /// Example: building 3, element 2, level 1 gives "321", or "321m" on the map unless
    /// _useGlobalOnMap is set.
    /// </summary>
    private void UpdateTexture() => _imageWebp.WebpAsset =
        _library.createObject<TextAsset>((_onMap && !_useGlobalOnMap)
            ? $"{_parentBuildingId}{_elementId}{_level}m"
            : $"{_parentBuildingId}{_elementId}{_level}");

    private void UpdateMainBuilding()
    {
        var oldScale = _imageWebp.transform.localScale;
        // Squashes the image's Y scale to 0 over 0.3 s, swaps the texture while it is flat, then
        // grows it back to the old Y scale; X is kept.
        _imageWebp.gameObject.Tween("scaleDownBuilding", oldScale.y, 0f, 0.3f, TweenScaleFunctions.CubicEaseOut,
            (scaleDownProgress) =>
            {
                _imageWebp.transform.localScale = new Vector3(oldScale.x, scaleDownProgress.CurrentValue);
            }, (scaleDownCompletition) =>
            {
                UpdateTexture();
                _imageWebp.gameObject.Tween("scaleUpBuilding", 0f, oldScale.y, 0.3f, TweenScaleFunctions.CubicEaseIn,
                (scaleUpProgress) =>
                {
                    _imageWebp.transform.localScale = new Vector3(oldScale.x, scaleUpProgress.CurrentValue);
                }, scaleUpCompletition =>{});
            });
    }
}
