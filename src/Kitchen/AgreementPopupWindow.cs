/*
 * Window class that binds the agreement popup's model, view and presenter; show opens it through
 * the UI manager at depth WINDOW_4.
 */
using Engine;

namespace Kitchen
{
    public class AgreementPopupWindow : Window
    {
        public AgreementPopupWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }

        public static void show(IUIManager uiManager)
        {
            uiManager.showWindow(typeof(AgreementPopupWindow), WINDOW_DEPTH.WINDOW_4);
        }
    }
}
