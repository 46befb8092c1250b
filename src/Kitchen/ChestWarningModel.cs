/*
 * Holds the user's current star count and the chest's need_stars, both read once in setData; a tap
 * or the button closes the window.
 */
using System;
using System.Xml;
using app;
using Engine;
using utils;
using Zenject;

namespace Kitchen
{
	// Tells how many stars the star chest still needs.
	public class ChestWarningModel : IChestWarningModel
	{
		[Inject] private readonly IUIManager _uiManager;

		public Action<string, object, object> OnChanged { get; set; }

		public int stars { get; private set; }
		public int needStars { get; private set; }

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

		public void setData(XmlNode chestNode)
		{
			// These are snapshots and do not follow later star changes.
			stars = Game.instance.user.getStars();
			needStars = chestNode.attrAsInt("need_stars");
		}

		public void close()
		{
			_uiManager.closeWindow(this);
		}
	}
}
