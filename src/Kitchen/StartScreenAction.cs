/*
 * Action names StartScreenModel sends through OnChanged, which StartScreenPresenter switches on.
 */
namespace Kitchen
{
    public class StartScreenAction
    {
        public const string USER_LOGIN_CHANGED = "userLoginChanged";
        public const string TOGGLE_BUTTONS_INTERACTIBILITY = "toggleButtonsInteractibility";
    }
}
