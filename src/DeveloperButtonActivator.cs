/*
 * Watches left clicks for a sequence of taps in the top-left and top-right corner areas of the
 * screen and calls Show once all ten match _pass. Start computes both areas once from the screen
 * size. showDevConsolePopup opens the developer console window through the UI manager resolved
 * from the injected container.
 */
using Engine;
using Kitchen;
using UnityEngine;
using Zenject;

public class DeveloperButtonActivator : MonoBehaviour
{
    public GameObject objectToActivate;

    public static bool isActivated;
    [Inject]
    DiContainer _container;
    enum RectType
    {
        None,
        Left,
        Right
    }

    private Rect _leftRect;
    private Rect _rightRect;

    /// <summary>
    /// The values match RectType, where 1 is Left and 2 is Right, so this sequence is L L L R R L L
    /// R R R.
    /// </summary>
    private readonly int[] _pass = { 1, 1, 1, 2, 2, 1, 1, 2, 2, 2 };
    private int _inputPassCount = 0;

    void Start()
    {
        // Each area is a quarter of the screen width by a quarter of its height. On a 1920x1080
        // screen both are 480x270, starting at x 0 and x 1440.
        float scrW = Screen.width / 4;
        float scrH = Screen.height / 4;
        _leftRect = new Rect(0, 0, scrW, scrH);
        _rightRect = new Rect(Screen.width - scrW, 0, scrW, scrH);
    }

    void Show()
    {
    }

    public void showDevConsolePopup()
    {
        _container.Resolve<IUIManager>()
            .showWindow(typeof(DevConsolePopupWindow), WINDOW_DEPTH.WINDOW_4);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0)) // левый клик
        {
            RectType rectType = GetClickRect(Input.mousePosition);
            var rectIndex = (int)rectType;
            // A click outside both areas, or on the wrong side, resets progress to the start. That
            // click does not count as the first step of a new attempt.
            if (rectType == RectType.None || _pass[_inputPassCount] != rectIndex)
            {
                _inputPassCount = 0;
            }
            else
            {
                // The last index is 9, so the tenth correct click triggers Show and resets the
                // counter for the next entry.
                if (_inputPassCount == _pass.Length - 1)
                {
                    _inputPassCount = 0;
                    Show();
                }
                else
                {
                    _inputPassCount++;
                }
            }
        }
    }

    private Vector2 MousePosToGUIPos(Vector2 mousePos)
    {
        // Mouse y grows upward from the bottom, while these rects use y growing down from the top,
        // so y is flipped. For example, y 1000 on a 1080-high screen becomes 80, which falls
        // inside the top areas.
        mousePos.y = Mathf.Abs(mousePos.y - Screen.height);
        return mousePos;
    }

    //Если вернет None, нужно будет обнулить _inputPassCount = 0;
    private RectType GetClickRect(Vector2 mouseClickPos)
    {
        Vector2 guiPos = MousePosToGUIPos(mouseClickPos);
        if(_leftRect.Contains(guiPos)) return RectType.Left;
        if(_rightRect.Contains(guiPos)) return RectType.Right;
        return RectType.None;
    }
}
