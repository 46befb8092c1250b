/*
 * Forwards the start-level window's button presses to the IStartLevelModel received in init, which
 * must run before any handler. invitePressed waits for OnlineChecker and logs in through the model
 * first when not connected. connectPressed logs in and then closes the window whatever the login
 * outcome.
 */
using System.Collections.Generic;
using System.Xml;
using app;
using Engine;
using Server;

namespace Kitchen
{
    public class StartLevelPresenter : IStartLevelPresenter, IWindowPresenter
    {
		private IStartLevelModel _model;
		public IStartLevelModel model { get { return _model; } }

		public void init(IWindowModel modelData, IWindowView view)
		{
			_model = (IStartLevelModel)modelData;
		}

		public void playPressed(XmlNode[] boosters)
		{
			_model.play(boosters);
		}
		public void shopPressed()
		{
			_model.shop();
		}
		public void invitePressed()
		{
			OnlineChecker.checkOnline(delegate ()
			{
				if (_model.isFbConnected)
				{
					_model.invite();
				}
				else
				{
					_model.fbLogin(delegate (bool b)
					{
						// The invite is attempted even when login reports failure, because the
						// flag is not checked.
						_model.invite();
					});
				}
			});
		}
		public void tryRecipePressed(XmlNode model)
		{
			_model.tryRecipe(model);
		}
		public void buyPremiumFoodPressed(XmlNode model)
		{
			_model.buyPremiumFood(model);
		}
		public void challengeFriendPressed(string uid)
		{
			_model.challengeFriend(uid);
		}
		public void closePressed()
		{
			_model.close();
		}
		public void destroy()
		{
		}

		/// <summary>
		/// The friend list for challenges is keyed by the model's level id as a string.
		/// </summary>
		public List<FriendListData> getFriendsData()
		{
			return Game.instance.user.getFriendsDataForChallenge(_model.level.ToString());
		}

		public void connectPressed()
		{
			_model.fbLogin(delegate(bool b) { _model.close(); });
		}
    }
}
