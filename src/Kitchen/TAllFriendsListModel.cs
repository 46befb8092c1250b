using System;
using System.Collections.Generic;
using Engine;
using Models;
using Net;

namespace Kitchen
{
	// The friends who have the game, to ask for what the player lacks: energy ("energy"), help with an unlock ("unlock"),
	// or else the item itemID (a premium item); each friend picked is asked through the server.
	public class TAllFriendsListModel : ITAllFriendsListModel
	{
		private readonly IUIManager _uiManager;
		private readonly IServerFacade _serverFacade;

		private string _requestType;
		private string _itemID;

		public Action<string, object, object> OnChanged { get; set; }

		public TAllFriendsListModel(IUIManager uiManager, IServerFacade serverFacade)
		{
			_uiManager = uiManager;
			_serverFacade = serverFacade;
		}

		public void init()
		{
		}

		public void destroy()
		{
		}

		public void closeByTap()
		{
			close();
		}

		public void setData(string requestType, string itemID)
		{
			_requestType = requestType;
			_itemID = itemID;
		}

		public void ask(List<BaseUser> friends)
		{
			foreach (BaseUser friend in friends)
			{
				switch (_requestType)
				{
					case "energy":
						_serverFacade.energySend(null, null, friend.uid);
						break;
					case "unlock":
						_serverFacade.unlockSend(null, null, friend.uid);
						break;
					default:
						_serverFacade.premiumRequest(null, null, friend.uid, _itemID);
						break;
				}
			}
			_uiManager.closeWindow(this, new Result("RESULT_ASK"));
		}

		public void close()
		{
			_uiManager.closeWindow(this, new Result("RESULT_CANCEL"));
		}

		public class Result
		{
			public readonly string type;

			public Result(string type)
			{
				this.type = type;
			}
		}
	}
}
