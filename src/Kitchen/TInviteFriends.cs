/*
 * Window type that binds the invite-friends model, view and presenter through its Window base.
 */
using Zenject;
using Engine;

namespace Kitchen
{
	public class TInviteFriends: Window
	{
		public TInviteFriends(IWindowModel model, IWindowView view, IWindowPresenter presenter): base(model, view, presenter) {}
	}
}
