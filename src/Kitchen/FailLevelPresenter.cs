/*
 * Forwards the fail-level window's actions to IFailLevelModel; invite runs inside an online check
 * and logs in first when the model is not connected.
 */
using System.Xml;
using app;
using Engine;

namespace Kitchen
{
	public class FailLevelPresenter : IFailLevelPresenter
	{
		private IFailLevelModel _model;
		public IFailLevelModel model { get { return _model; } }

		public void init(IWindowModel modelData, IWindowView view)
		{
			_model = (IFailLevelModel) modelData;
		}

		public void replayPressed()
		{
			_model.replay();
		}

		public void shopPressed()
		{
			_model.shop();
		}

		public void invitePressed()
		{
			// All of the invite work runs inside the callback handed to checkOnline.
			OnlineChecker.checkOnline(delegate()
			{
				if (_model.isFbConnected)
				{
					_model.invite();
				}
				else
				{
					// Invite follows once the login callback returns.
					_model.fbLogin(delegate(bool b) { _model.invite(); });
				}
			});
		}

		public void tryRecipePressed(XmlNode model)
		{
			_model.tryRecipe(model);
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
	}
}
