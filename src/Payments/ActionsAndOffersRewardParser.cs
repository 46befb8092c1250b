/*
 * Turns an action or offer definition into a list of rewards for a completed payment. A subclass
 * supplies the definition XML for the payment's id through getData. getRewards reads a top-level
 * type/count pair, then the money, gold and energy attributes of the nested reward element, then
 * its item children, and returns them all as one list.
 */
using System.Collections.Generic;
using System.Xml;
using Engine;
using utils;
using Zenject;

namespace Payments
{
	public abstract class ActionsAndOffersRewardParser: RewardParser
	{
		/// <summary>
		/// Attribute names checked on the reward element, in this order. Their order sets the order
		/// of the resulting rewards.
		/// </summary>
		private string[] _types = new string[]
		{
			PaymentReward.REWARD_TYPE_MONEY,
			PaymentReward.REWARD_TYPE_GOLD,
			PaymentReward.REWARD_TYPE_ENERGY,
			PaymentReward.REWARD_TYPE_ENERGY_NO_LIMIT,
			PaymentReward.REWARD_TYPE_ENERGY_MAX,
			PaymentReward.REWARD_TYPE_ENERGY_ADD_MAX
			
		};
		
		[Inject]
		private readonly ILog _log;
		
		/// <summary>
		/// Returns the action or offer XML for the payment id. Returning null makes getRewards
		/// return an empty list.
		/// </summary>
		protected abstract XmlNode getData(string paymentId);
		
		public List<PaymentReward> getRewards(XmlNode payment)
		{
			var list = new List<PaymentReward>();
			string paymentId = payment.attrAsString("id");
			var info = getData(paymentId);
			if (info != null)
			{
				// Only the first reward element is read. A second one is reported in the log and
				// its contents are dropped.
				if (info["reward2"] != null)
				{
					_log.logErrorFormat("reward2 ignored: paymentId={0}", paymentId);
				}
				
				string rewardType = info.attrAsString("type");
				string rewardCount = info.attrAsString("count");
				
				// A count that is empty or exactly "0" adds no reward. A count such as "00" still
				// passes this check.
				if (!string.IsNullOrEmpty(rewardCount) && rewardCount != "0")
				{
					list.Add(new PaymentReward(rewardType, rewardCount));
				}
				
				var reward = info["reward"];
				if (reward != null)
				{
					for (int i = 0; i < _types.Length; i++)
					{					
						rewardType = _types[i];
						if (reward.hasOwnProperty(rewardType))
						{
							rewardCount = reward.attrAsString(rewardType);
							// An energy value of "max" becomes an energy_max reward that keeps
							// "max" as its count. For example, <reward money="100" energy="max"/>
							// yields ("money","100") and ("energy_max","max").
							if (rewardType == "energy" && rewardCount == "max")
							{
								rewardType = "energy_max";
							}
							if (!string.IsNullOrEmpty(rewardCount) && rewardCount != "0")
							{
								list.Add(new PaymentReward(rewardType, rewardCount));
							}
						}
					}
					var items = reward["items"];
					if (items != null)
					{
						var itemList = items.getChildrenOfType("item");
						for (int i = 0; i < itemList.Count; i++)
						{
							var item = itemList[i];
							// Item rewards take the item id as their type and are flagged isItem.
							// They are added even when the value is zero.
							list.Add(new PaymentReward(item.attrAsString("id"), item.attrAsString("value"), true));
						}
					}
				}
			}
			return list;
		}
	}
}
