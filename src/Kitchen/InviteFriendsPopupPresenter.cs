/*
 * Presenter for the invite-friends popup that keeps the model given to init and forwards the
 * view's receive and close presses to it. The view argument is not stored.
 */
using Zenject;
using Engine;

namespace Kitchen
{
    public class InviteFriendsPopupPresenter : IInviteFriendsPopupPresenter
    {

        #region IInviteFriendsPopupPresenter

        private IInviteFriendsPopupModel _model;

        public IInviteFriendsPopupModel model
        {
            get
            {
                return _model;
            }
        }
        #endregion

        #region IWindowPresenter

        public void init(IWindowModel model, IWindowView view)
        {
            // The cast throws unless the model implements IInviteFriendsPopupModel. Presses before
            // init would hit a null model.
            _model = (IInviteFriendsPopupModel)model;
        }

        public void receivePressed()
        {
            _model.receive();
        }

        public void closePressed()
        {
            _model.close();
        }

        #endregion

        #region IDestroyable
        public void destroy()
        {
        }
        #endregion

    }
}
