using System;
using System.Xml;
using Engine;
using Social;

namespace Kitchen
{
    /// <summary>
    /// Asks a player who is not logged in to log in to Facebook so that the progress is kept; the callback gets
    /// "cancel" for the close and "ok" once logged in.
    /// </summary>
    public class SaveProgressModel : ISaveProgressModel
    {
        public const string REWARD = "reward";

        private readonly IUIManager _uiManager;
        private readonly ISocialManager _socialManager;

        public Action<string, object, object> OnChanged { get; set; }

        public SaveProgressModel(IUIManager uiManager, ISocialManager socialManager)
        {
            _uiManager = uiManager;
            _socialManager = socialManager;
        }

        public void setData(XmlNode rewardNode)
        {
            WindowModelHelper.safeCall(OnChanged, REWARD, null, rewardNode);
        }

        public void connect()
        {
            _socialManager.login(result =>
            {
                if (result)
                {
                    close(false);
                }
            });
        }

        public void init()
        {
        }

        public void destroy()
        {
        }

        public void closeByTap()
        {
            close(true);
        }

        public void close(bool isCanceled)
        {
            _uiManager.closeWindow(this, isCanceled ? "cancel" : "ok");
        }
    }
}
