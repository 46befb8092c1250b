/*
 * Reacts to purchase outcomes raised by the purchases manager. A success looks up the payment XML
 * by product id and sends analytics. It then marks one-time offers as bought and flags the user as
 * a payer. Next it resolves the reward parser named by the payment and grants the rewards. It
 * shows the result window and sends a second analytics event. Money and gold rewards go through a
 * coroutine that applies offer multipliers and may wait for a server reply. A failure shows the
 * failure window, and closing it raises onPurchaseFailureCloseWindow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Xml;
using DevToDev;
using Zenject;
using Purchases;
using utils;
using Xmls;
using Kitchen;
using analytics;

namespace Payments
{
	public class PurchaseResponsesManager: IPurchaseResponsesManager
	{
		/// <summary>
		/// Raised when the failure result window is closed, through CloseAction.
		/// </summary>
		private UnityEvent _onPurchaseFailureCloseWindow = new UnityEvent();
		
		private readonly IPurchasesManager _purchaseManager;
        
		[Inject]
		private readonly PaymentsXmlWrapper _paymentsXml;
		[Inject]
		private readonly Engine.IUIManager _uiManager;
		[Inject]
		private readonly DiContainer _container;
		[Inject]
		private readonly Engine.ILog _log;
		[Inject]
		private readonly Net.IServerFacade _serverFacade;
		[Inject]
		private readonly Engine.ICoroutineHost _coroutineHost;
		
        /// <summary>
        /// Resolved lazily on the first successful purchase. addRewards depends on it already being
        /// set.
        /// </summary>
        private Models.IMUser _user;
		
		/// <summary>
		/// The manager must be the concrete PurchasesManager, because the casts below subscribe to
		/// its events. Any other implementation throws InvalidCastException here.
		/// </summary>
		public PurchaseResponsesManager(IPurchasesManager purchaseManager)
		{
			_purchaseManager = purchaseManager;
			((PurchasesManager)_purchaseManager).onPurchaseSucceeded.AddListener(onPurchaseDoneHandler);
			((PurchasesManager)_purchaseManager).onPurchaseFailed.AddListener(onPurchaseFailedHandler);
		}
		
		private void onPurchaseFailedHandler(string productId, string error)
		{
			UnityEngine.Debug.Log("PAYMENT FAILED RESPONSE :: " + productId + " | " + error);

            // The window is shown with false, meaning failure, and CloseAction is passed so that
            // closing it notifies listeners.
            _uiManager.showWindow(typeof(PurchaseResultWindow), -1, CloseAction, true).setData(false);
		}

		public UnityEvent onPurchaseFailureCloseWindow {
			get
			{
				return _onPurchaseFailureCloseWindow;
			}			
		}

		private void CloseAction(Engine.Window win, object obj)
		{
			onPurchaseFailureCloseWindow.Invoke();
		} 
		
		private void onPurchaseDoneHandler(string productId, string transactionID, bool isSandbox)
		{
			XmlNode payment = _paymentsXml.getPaymentByPurchaseId(productId);
			
			// A missing payment is only logged. getRewardParser then returns null, so no rewards
			// are granted, but statistics and the payer flag are still processed.
			if (payment == null)
			{
				_log.logErrorFormat("payment info not found for: productId={0}, transactionID={1}", productId, transactionID);
			}
			
			UnityEngine.Debug.Log("PAYMENT SUCCESS RESPONSE :: " + productId);

			// First call, false: records the real payment. The second call, after rewards are
			// granted, sends the custom event with the user's current balances.
			sendStatistics(productId, transactionID, isSandbox, false);
			setOffersStatus(productId);
			
			// Resolved here rather than injected. addRewards reads _user for item rewards, so this
			// has to run before it.
			if (_user == null)
			{
				_user = _container.Resolve<Models.IMUser>();
			}
			_user.isPayer = true;
			
            var rewardParser = getRewardParser(payment);
			if (rewardParser != null)
			{
				var rewards = rewardParser.getRewards(payment);
				if (rewards != null && rewards.Count > 0)
				{
					addRewards(rewards);
					
					// The success window is shown only when at least one reward was parsed.
					_uiManager.showWindow(typeof(PurchaseResultWindow), -1, null, true).setData(true);
				}
				else
				{
					_log.logErrorFormat("no rewards parsed: parserType={0}, purchase={1}", rewardParser.GetType().Name, payment.attrAsString("purchase_id"));
				}
			}

			sendStatistics(productId, transactionID, isSandbox, true);
		}
		
		private RewardParser getRewardParser(XmlNode payment)
		{
			if (payment != null)
			{
				// The payment's file attribute selects a parser bound under that id in the
				// container. Without that attribute, the parser bound as "purchase" is used.
				var parserId = payment.hasOwnProperty("file") ? payment.attrAsString("file") : "purchase";
				var result = _container.TryResolveId<RewardParser>(parserId);
				if (result == null)
				{
					_log.logErrorFormat("resource parser not found: parserId={0}, purchase={1}", parserId, payment.attrAsString("purchase_id"));
				}
				return result;
			}
			return null;
		}
		
		/// <summary>
		/// Computes the final amount of a money or gold reward and passes it to callback. The
		/// buy-again coefficient multiplies it first, then the bank factor, then an n-pay bonus
		/// from the server. For example, 100 with coefficient 2 and bankFactor 1.5 gives 300.
		/// Math.Round uses banker's rounding, so 7.5 becomes 8 and 6.5 becomes 6.
		/// </summary>
		private IEnumerator checkOfferCoefficients(string type, int initialValue, Action<string,int> callback)
		{
			bool isRequestCompleted = true;
			int rewardAmount = initialValue;
			if (TOfferBuyAgain.instance != null && TOfferBuyAgain.instance.active)
			{
				rewardAmount *= Convert.ToInt32(app.Game.instance.user.offerBuyAgain["c"].ToString());
			}
			if (app.Game.instance.user.bankFactor > 1 && app.Game.instance.user.bankFactorTime > 0)
			{
				rewardAmount = (int)Math.Round((rewardAmount * app.Game.instance.user.bankFactor));
				// Zeroing the time means the bank factor applies once. The coroutine runs
				// synchronously up to its first yield, so later rewards in the same purchase no
				// longer get it.
				app.Game.instance.user.bankFactorTime = 0;
			}
			if (app.Game.instance.user.nPayOfferModel.active())
			{
				// Marks a request as pending so the loop below waits frame by frame. The error
				// callback also completes it, leaving the amount unchanged.
				isRequestCompleted = false;

                _serverFacade.getNPayBonusState(
                    data =>
                    {
                        var jdata = data as LitJson.JsonData;
                        if (jdata.hasOwnProperty("bw"))
                        {
                            rewardAmount *= int.Parse(jdata["bw"]["c"].ToString());
                        }

                        if (app.Game.instance.user.nPayOfferModel.PaymentResultAction != null)
                        {
                            app.Game.instance.user.nPayOfferModel.PaymentResultAction(jdata);
                        }
                        
                        isRequestCompleted = true;
                    },
                    err =>
                    {
                        isRequestCompleted = true;
                    }
                );
			}

			while (!isRequestCompleted)
			{
				yield return null;
			}
			
			// Runs on the next frame or later only when the n-pay request was made. Otherwise it
			// runs synchronously inside StartCoroutine.
			callback(type, rewardAmount);
			
			yield break;
		}
		
		/// <summary>
		/// Applies a final amount to the game user and the local server. Only gold and money are
		/// handled, and other types are ignored.
		/// </summary>
		private void rewardResult(string type, int reward)
		{
			if (type == "gold")
			{
				app.Game.instance.user.gold += reward;
				Server.LocalServer.instance.user.addGold(reward);
			}
			else
			{
				if (type == "money")
				{
					app.Game.instance.user.money += reward;
					app.Game.instance.user.updateTask(Models.TaskType.money, reward, true);
					Server.LocalServer.instance.user.addMoney(reward);
				}
			}
		}
		
		/// <summary>
		/// Grants each parsed reward by type. Money and gold go through checkOfferCoefficients, so
		/// they may be applied later. Energy types change energy or its cap directly. Any other
		/// type is treated as a numeric item id. Counts are parsed with int.Parse, so a non-numeric
		/// count throws and stops the remaining rewards.
		/// </summary>
		private void addRewards(List<PaymentReward> rewards)
		{
			Server.SItem serverItem = new Server.SItem();
			for (int i = 0; i < rewards.Count; ++i)
			{
				var reward = rewards[i];
				int temp;
				switch (reward.type)
				{
				case PaymentReward.REWARD_TYPE_MONEY:
					temp = int.Parse(reward.count);
					_coroutineHost.StartCoroutine(checkOfferCoefficients(PaymentReward.REWARD_TYPE_MONEY, temp, rewardResult));
					continue;
				
				case PaymentReward.REWARD_TYPE_GOLD:
					int tempG = int.Parse(reward.count);
					_coroutineHost.StartCoroutine(checkOfferCoefficients(PaymentReward.REWARD_TYPE_GOLD, tempG, rewardResult));
					continue;
					
				
				case PaymentReward.REWARD_TYPE_ENERGY:
				// This literal type is granted exactly like plain energy.
				case "30999":
					int tempE = int.Parse(reward.count);
					app.Game.instance.user.energy += tempE;
					Server.LocalServer.instance.user.addEnergy(tempE);
					continue;
				
				case PaymentReward.REWARD_TYPE_ENERGY_MAX:
					// A max-energy reward only fills energy up to the cap and never lowers energy
					// that is already above it.
					if (app.Game.instance.user.energy >= app.Game.instance.user.maxEnergy)
					{
						continue;
					}
					app.Game.instance.user.energy = app.Game.instance.user.maxEnergy;
					Server.LocalServer.instance.user.setEnergy(app.Game.instance.user.energy);
					continue;
				
				case PaymentReward.REWARD_TYPE_ENERGY_ADD_MAX:
					
					int tempAM = int.Parse(reward.count);
					// The cap is raised first, then energy is filled to the new cap. For example,
					// energy 20, cap 30 and a count of 5 give cap 35 and energy 35.
					app.Game.instance.user.maxEnergy += tempAM;
					Server.LocalServer.instance.user.setMaxEnergy(app.Game.instance.user.maxEnergy);
					
					if (app.Game.instance.user.energy >= app.Game.instance.user.maxEnergy)
					{
						continue;
					}
					app.Game.instance.user.energy = app.Game.instance.user.maxEnergy;
					Server.LocalServer.instance.user.setEnergy(app.Game.instance.user.energy);
					continue;
				
				case PaymentReward.REWARD_TYPE_ENERGY_NO_LIMIT:
					int tempGG = int.Parse(reward.count);
					app.Game.instance.user.unlimitedEnergyTime += tempGG;
					Server.LocalServer.instance.user.addInfinityEnegryTime(tempGG);
					continue;
				}
				
				var productID = reward.type;
				var productCount = int.Parse(reward.count);
				// The item type must parse as an int id. The found item is added to the user's
				// list if it is not already there before its count is raised.
				Models.MItem item = _user.items.find(int.Parse(productID));
				if (_user.items.items.Contains(item) == false)
				{
					_user.items.items.Add(item);
				}
				item.count += productCount;
				serverItem.addItem(productID, productCount, true);
			}
		}
		
		/// <summary>
		/// Marks a one-time offer as bought when its id is a substring of the product id. The offer
		/// is recorded only if the purchases manager knows the product. It is appended to the
		/// locally stored "bo" array, saved asynchronously and mirrored to the user, and offer
		/// visibility is refreshed. Only the first matching offer is recorded.
		/// </summary>
		private void setOffersStatus(string productId)
		{
			for (int i = 0; i < Server.DefaultContants.ONETIME_OFFERS_LIST.Length; i++)
			{
				if (productId.IndexOf(Server.DefaultContants.ONETIME_OFFERS_LIST[i]) != -1)
				{
					if (_purchaseManager.GetProduct(productId) != null)
					{
						var offers = (LitJson.JsonData)LocalDataManager.getDataByKey("u", "bo");
						if (offers != null)
						{
							offers.Add(Server.DefaultContants.ONETIME_OFFERS_LIST[i]);
						}
						else
						{
							// No stored list exists yet, so a new JSON array is started with this
							// offer.
							offers = new LitJson.JsonData();
							offers.SetJsonType(LitJson.JsonType.Array);
							offers.Add(Server.DefaultContants.ONETIME_OFFERS_LIST[i]);
						}
						var data = new Dictionary<string, object>();
						data.Add("bo", offers);
						LocalDataManager.asyncDataUpdate("u", "bo", data);
						app.Game.instance.user.inActiveOffers = offers;
						app.Game.instance.updateOffersVisability(Server.DefaultContants.ONETIME_OFFERS_LIST[i]);
						break;
					}
				}
			}
		}

		private void sendStatistics(string productId, string transactionID, bool isSandbox, bool additionalData)
		{
			// Sandbox purchases send no analytics at all.
			if (isSandbox)
			{
				return;
			}

			var product = _purchaseManager.GetProduct(productId);
			// Products unknown to the purchases manager send nothing, because price and currency
			// come from its metadata.
			if (product != null)
			{
				var localizedPrice = product.metadata.localizedPrice;
				var isoCurrencyCode = product.metadata.isoCurrencyCode;

				if (additionalData)
				{
					var customEventParams = new CustomEventParams();
					customEventParams.AddParam("product_id", productId);
					customEventParams.AddParam("product_price", localizedPrice.ToString());
					customEventParams.AddParam("max_user_level", app.Game.instance.user.maxOpenLevelId);
					customEventParams.AddParam("current_user_level", app.Game.instance.user.currentLevelId);
					customEventParams.AddParam("superbucks", app.Game.instance.user.gold);
					customEventParams.AddParam("crystals", app.Game.instance.user.money);
					customEventParams.AddParam("currency_type", "crystals");
					
					DevToDevController.instance.customEvent("Buy_Crystals", customEventParams);
				}
				else
				{
					DevToDev.Analytics.RealPayment(transactionID, (float)localizedPrice, productId, isoCurrencyCode);
				}
			}

		}
	}
}
