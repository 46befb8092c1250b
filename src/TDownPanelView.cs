/*
 * Bottom panel of the map screens. It wires its buttons to the game's shop, world map and
 * building-upgrade screens and to the key info popup, and it exposes the button objects and the
 * quest attention mark to other code. A static instance points at the live panel from Awake until
 * the panel is destroyed.
 */
using app;
using Kitchen;
using UnityEngine;
using UnityEngine.UI;

// the panel at the bottom of the map screens: shop, world map, building upgrade, stars and keys
public class TDownPanelView : MonoBehaviour
{
	public static TDownPanelView instance { get; private set; }

	[SerializeField]
	private Button _btShop;
	[SerializeField]
	private Button _btWorld;
	[SerializeField]
	private Button _btUpgrade;
	[SerializeField]
	private Button _btStars;
	[SerializeField]
	private Button _btKeys;
	[SerializeField]
	private GameObject _questsAttentionMark;

	public GameObject ShopButton => _btShop.gameObject;
	public GameObject WorldButton => _btWorld.gameObject;
	public GameObject UpgradeButton => _btUpgrade.gameObject;
	public GameObject StarsButton => _btStars.gameObject;
	public GameObject KeysButton => _btKeys.gameObject;

	/// <summary>
	/// Set when the keys button is clicked and never cleared here.
	/// </summary>
	public bool IsKeysBtnPressed { get; private set; }

	private void Awake()
	{
		instance = this;
		_btShop.onClick.AddListener(() => Game.instance.startShop());
		_btWorld.onClick.AddListener(() => Game.instance.startWorldMap());
		_btUpgrade.onClick.AddListener(() => Game.instance.startUpgradeBuilding());
		_btKeys.onClick.AddListener(keysPressed);
	}

	private void keysPressed()
	{
		IsKeysBtnPressed = true;
		Game.instance.UiManager.showWindow(typeof(KeyInfoPopupWindow), -1, null, true);
	}

	public void SetQuestsAttentionMark(bool visible)
	{
		_questsAttentionMark.SetActive(visible);
	}

	private void OnDestroy()
	{
		// Clears the static reference only if it still points to this panel, so a newer panel that
		// set it is not erased.
		if (instance == this)
			instance = null;
	}
}
