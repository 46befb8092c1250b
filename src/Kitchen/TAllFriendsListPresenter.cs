/*
 * Connects the friends-list view to its model: the friend list is read from the current game
 * user's app friends, and ask and close are forwarded to the model stored in init.
 */
using System.Collections.Generic;
using app;
using Engine;
using Models;

namespace Kitchen
{
	public class TAllFriendsListPresenter : ITAllFriendsListPresenter
	{
		private ITAllFriendsListModel _model;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (ITAllFriendsListModel)model;
		}

		public List<BaseUser> getFriends()
		{
			return Game.instance.user.appFriends;
		}

		public void askPressed(List<BaseUser> friends)
		{
			_model.ask(friends);
		}

		public void closePressed()
		{
			_model.close();
		}

		public void destroy()
		{
		}
	}
}
