using System;
using Engine;
using UnityEngine;

namespace Kitchen
{
	/// <summary>
	/// The hint that levels can be replayed for more stars; once closed it is not shown again.
	/// </summary>
	public class ReplayMessageBoxModel : IReplayMessageBoxModel
	{
		private readonly IUIManager _uiManager;

		public Action<string, object, object> OnChanged { get; set; }

		public ReplayMessageBoxModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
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

		public void close()
		{
			PlayerPrefs.SetInt("replayMessageStatus", 1);
			_uiManager.closeWindow(this, null);
		}
	}
}
