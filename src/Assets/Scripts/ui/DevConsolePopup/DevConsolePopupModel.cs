namespace Assets.Scripts.ui.DevConsolePopup
{
    public class DevConsolePopupModel
    {
        /// <summary>
        /// A server the game can talk to, as the console lists it.
        /// </summary>
        public class HostInfo
        {
            public string name;
            public string url;
            public bool isActive;
        }
    }
}
