/*
 * Runs the chain of startup windows, each waiting for its close callback before the next condition
 * is checked. start runs the chain only at user level 2 or higher, then calls onFinish in every
 * case. showWindows checks, in order, the update warning, the daily bonus, completed quests,
 * messages, the save-progress prompt, the dynamic offer and the birthday window, each behind its
 * own condition. The message window can return a level id, which is acted on after the offer step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using app;
using Engine;
using Kitchen;
using LitJson;
using mapLib;
using Models;
using Server;
using Social;
using Xmls;
using analytics;
using DevToDev;

namespace utils
{
	public class StartWindowsStack
	{
		private readonly IMUser _user;
		private readonly OfferLoader _offerLoader;
		private readonly IUIManager _uiManager;
		private readonly ICoroutineHost _coroutineHost;
		private readonly ISocialManager _socialManager;
		private readonly ActionsXmlWrapper _actionsXML;
		private readonly IUnlocksAll _unlocksAll;
		private readonly IQuestsManager _questsManager;

		public StartWindowsStack(
			IMUser user,
			OfferLoader offerLoader,
			IUIManager uiManager,
			ICoroutineHost coroutineHost,
			ISocialManager socialManager,
			ActionsXmlWrapper actionsXML,
			IUnlocksAll unlocksAll,
			IQuestsManager questsManager)
		{
			_user = user;
			_offerLoader = offerLoader;
			_uiManager = uiManager;
			_coroutineHost = coroutineHost;
			_socialManager = socialManager;
			_actionsXML = actionsXML;
			_unlocksAll = unlocksAll;
			_questsManager = questsManager;
		}

		public IEnumerator start(Action onFinish)
		{
			if (_user.level >= 2)
			{
				yield return _coroutineHost.StartCoroutine(showWindows(onFinish));
			}

			onFinish();
		}

		IEnumerator showWindows(Action onFinish)
		{
			// This is the shared wait flag: each step clears it, the window callback sets it, and
			// the loop yields one frame at a time until then.
			bool finished;
			
			if (_user.secondsToUpdate > 0 && _socialManager.isLoggedIn)
			{
				finished = false;
				var winUp = _uiManager.showWindow(typeof (WarningUpdateWindow), 
			                                  -1, 
			                                  (sender, result) => {
					finished = true;
				}).model as IWarningUpdateModel;
				winUp.seconds = app.Game.instance.user.secondsToUpdate;
				while (!finished)
					yield return null;
			}

			//daily bonus window
			if (_user.dailyBonusData != null && SUtils.isDayOver(long.Parse(_user.dailyBonusData["drt"].ToString())))
			{
				finished = false;
				_uiManager.showWindow(typeof (TDailyBonusWindow), 
			                    -1, 
			                    (sender, result) => {
					finished = true;
				}).setData(new object[] { _user.dailyBonusData });
				while (!finished)
					yield return null;
			}
			if(_questsManager.CompletedQuests.Count >0)
			{
				finished = false;
				_questsManager.CheckCompletedQuests(() =>
			        {
						finished = true;
					});
				while (!finished)
					yield return null;
			}
			
			int gotoLevelId = 0;
			if (_user.countMessages > 0)
			{
				finished = false;
				_uiManager.showWindow(typeof (MessageWindow), 
			                    -1, 
			                    (sender, result) => {
			                                        // The result must be a boxed int; a value above 0
			                                        // triggers the unlock, the start level and the
			                                        // analytics event after processActions.
			                                        gotoLevelId = (int)result;
						finished = true;
				}).setData(new object[] { true });
				while (!finished)
					yield return null;
			}

			if (!_socialManager.isLoggedIn)
			{
				finished = false;
				var saveData = app.Game.instance.gameXML["device"]["firstLogin"];
				_uiManager.showWindow(typeof (TSaveProgress), 
			                    -1, 
			                    (sender, result) => {
					finished = true;
				}).setData(new object[] { saveData });
				while (!finished)
					yield return null;
			}

			yield return _coroutineHost.StartCoroutine(processActions());

			if (gotoLevelId > 0)
			{
				_user.openUnlock();

				// The start level is set only when the kitchen path and the clients path both
				// differ from their lite counterparts.
				if (AdditionalInfo.currentKitchenPath != AdditionalInfo.liteKitchenPath && AdditionalInfo.currentClientsPath != AdditionalInfo.liteClientsPath)
				{
					TMap.startLevel = gotoLevelId;
				}

				if(_unlocksAll.activedUnlock!=null)
				{
					CustomEventParams eventPar = new CustomEventParams();
					eventPar.AddParam("Location_id", _unlocksAll.activedUnlock.id);
                    DevToDevController.instance.customEvent("Location_unlock", eventPar);
				}
			}
			
			if( _user.needShowBDWin == 1 )
			{
				finished = false;
				_uiManager.showWindow(typeof(THappyBirthdayWindow), -1, (sender, result) => {
					finished = true;
				});
				while (!finished)
					yield return null;
			}

		}

		/// <summary>
		/// Loads offer assets only when the active dynamic action has an f property, then shows the
		/// offer window only when f is true, passing the action and the loaded assets. Closing that
		/// window starts the dynamic offer on TUpPanel, if the panel exists.
		/// </summary>
		private IEnumerator processActions()
		{
			var finished = false;
			var targetAction = _actionsXML.getActiveDynamicAction();
			if (targetAction != null && targetAction.hasOwnProperty("f"))
			{
				_offerLoader.load(() =>
				{
					finished = true;
				});
			}
			else
			{
				finished = true;
			}
			
			while (!finished)
			{
				yield return null;
			}
			
			if (targetAction != null && targetAction.hasOwnProperty("f") && (bool)targetAction["f"])
			{
				finished = false;
				_uiManager.showWindow(typeof (TOfferWin), -1,
					(sender, res) =>
					{
					finished = true;
					if (TUpPanel.instance != null)
					{
						TUpPanel.instance.startDynamicOffer();
					}}).setData(new object[] {targetAction, _offerLoader.offerAssets});
				while (!finished)
					yield return null;
			}
		
		}
		
	}
}
