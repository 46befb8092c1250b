/*
 * View for the invite-friends popup that keeps its presenter and forwards the two button presses
 * to it.
 */
using UnityEngine;
using UnityEngine.UI;
using Engine;

namespace Kitchen
{
	public class InviteFriendsPopupView : MonoBehaviour, IWindowView
	{	
		#region IWindowView

		public GameObject getGameObject()
		{
			return this.gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			// Requires the concrete InviteFriendsPopupPresenter; any other implementation makes
			// this cast throw.
			this._presenter = (InviteFriendsPopupPresenter)presenter;
		}
		
		#endregion

		#region Inner
		private InviteFriendsPopupPresenter _presenter;
		
		#endregion

		#region PressButton
		public void closePressed() 
		{
			_presenter.closePressed();
		}

		public void receivePressed()
		{
			_presenter.receivePressed();
		}
		#endregion
	}
}
