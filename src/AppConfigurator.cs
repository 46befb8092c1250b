/*
 * Scales this object's sprite to cover the main camera's view. Once injected, it tags logging with
 * the user GUID, fills a missing FlashVars user id, resolves the UI binder and starts the game.
 */
using UnityEngine;
using Zenject;
using app;

public class AppConfigurator : MonoBehaviour {
	private DiContainer Container;
	private void Awake()
	{
		var renderer = GetComponent<SpriteRenderer>();

		var width = renderer.sprite.bounds.size.x;
		var height = renderer.sprite.bounds.size.y;

		var worldScreenHeight = Camera.main.orthographicSize * 2f;
		var worldScreenWidth = worldScreenHeight * Screen.width / Screen.height;

		Vector3 xWidth = Vector3.one;
		// The larger view-to-sprite ratio becomes the uniform scale, so the sprite covers the view
		// and overflows on one axis. E.g. view 17.8x10, sprite 8x8: ratios 1.25 and 2.22, scale
		// 2.22.
		var unitsPerPixel = worldScreenHeight / height;
		var unitsPerPixel1 = worldScreenWidth / width;

		if (unitsPerPixel1 > unitsPerPixel)
		{
			xWidth *= unitsPerPixel1;
		}
		else
		{
			xWidth *= unitsPerPixel;
		}
		transform.localScale = xWidth;
	}

	[Inject]
	public void Construct(DiContainer conatiner)
	{
		Container = conatiner;
		var logManager = Container.Resolve<LogSupport.LogManager>();
		var userId = Container.Resolve<Engine.Guid.IUserGuidProvider>().getGuid();
		logManager.setUserId(userId);

		// Runs before the binder and game so USER_ID is already set.
		configureFlashVars();
		Container.Resolve<Engine.UIBinder>();
		Container.Resolve<IGame>().start();
	}

	private void configureFlashVars()
	{
		var fv = Container.Resolve<FlashVars>();
		if(fv.getVar(FlashVars.USER_ID) == null) {
			var guidProvider = Container.Resolve<Engine.Guid.IUserGuidProvider>();
			fv.setVar(FlashVars.USER_ID, guidProvider.getGuid());
			}
		}
	}
