/*
 * Serves the golden door window. It builds the doorway and door sprites from the library, gives
 * the id of the level after the user's current one, and on close resumes any paused kitchen before
 * closing the window.
 */
using app;
using Engine;
using kitchenLib;
using mapLib;
using Models;
using UnityEngine;
using Zenject;

namespace Kitchen
{
	public class GetGoldenDoorModel : IGetGoldenDoorModel
	{	
		public System.Action<string, object, object> OnChanged { get; set; }
		
		[Inject] private readonly IUIManager _uiManager;
		[Inject] private readonly ILibrary _library;
		[Inject] private readonly IMUser _user;
		[Inject] private TMapNavigator _mapNavigator;
        

		public void init()
		{
		}

		public void destroy()
		{
		}

		public void closeByTap()
		{
		}

		public void close()
		{
			if (TKitchen.instance != null)
			{
				TKitchen.instance.paused = false;
			}
			_uiManager.closeWindow(this);
		}

		public Sprite GetDoorwaySprite()
		{
			// The sprite key joins "doorway", the current map id and "g"; map 2 gives "doorway2g".
			return _library.createObject<Sprite>("doorway" + _mapNavigator.currentMapId + "g");
		}

		public Sprite GetDoorSprite()
		{
			return  _library.createObject<Sprite>("doorg");
		}

		public int GetLocationID()
		{
			// The next level's id: current level 4 gives 5.
			return _user.currentLevelId + 1;
		}

	}
}
