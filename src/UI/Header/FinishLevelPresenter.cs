/*
 * Presenter of the end-of-level window. init stores the model and ignores the view, and each
 * button handler forwards to the model. init must run before any handler, because they all use the
 * stored model.
 */
using System.Collections.Generic;
using app;
using Engine;
using Kitchen;

namespace UI.Header
{
    public class FinishLevelPresenter : IFinishLevelPresenter
    {
        private IFinishLevelModel _model;
        public IFinishLevelModel model { get { return _model; } }

        public void init(IWindowModel modelData, IWindowView view)
        {
            _model = (IFinishLevelModel) modelData;
        }

        public void nextPressed()
        {
            _model.next();
        }

        public void SharePressed()
        {
            _model.Share();
        }

        public void shopPressed()
        {
            _model.shop();
        }

        public void invitePressed()
        {
            // The invite logic runs in the callback given to OnlineChecker.checkOnline. Without a
            // Facebook connection it logs in first and invites when the login calls back, whatever
            // that call's boolean result.
            OnlineChecker.checkOnline(delegate()
            {
                if (_model.isFbConnected)
                {
                    _model.invite();
                }
                else
                {
                    _model.fbLogin(delegate(bool b) { _model.invite(); });
                }
            });
        }

        public void closePressed()
        {
            _model.close();
        }

        public void endLevelCheck()
        {
            _model.endLevelCheck();
        }

        public void challengeFriendPressed(string uid)
        {
            _model.challengeFriend(uid);
        }

        public void connectPressed()
        {
            // Closes the window once the login calls back, ignoring its result.
            _model.fbLogin(delegate(bool b) { _model.close(); });
        }

        public List<FriendListData> getFriendsData()
        {
            return Game.instance.user.getFriendsDataForChallenge(_model.level.ToString());
        }

        public void destroy()
        {
        }
    }
}
