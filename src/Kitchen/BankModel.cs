using System;
using Engine;
using Net;

namespace Kitchen
{
    public partial class BankModel
    {
        public static void show(int tabNum, IUIManager uiManager, int depth, IServerFacade serverFacade, Action<Window, object> callback = null)
        {
            uiManager.showWindow(typeof(TBank), depth, callback).setData(tabNum);
        }
    }
}
