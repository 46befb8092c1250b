/*
 * Builds chest purchase rewards from the sub-chest named by the payment's id and sub attributes.
 * Each reward child becomes one reward.
 */
using System.Collections.Generic;
using System.Xml;
using utils;
using Xmls;
using Zenject;

namespace Payments
{
	public class ChestsRewardParser: RewardParser
	{
		[Inject]
		private readonly GameXmlWrapper _gameXml;
		
		public List<PaymentReward> getRewards(XmlNode payment)
		{
			var list = new List<PaymentReward>();
			int chestId = payment.attrAsInt("id", false);
			int subChestId = payment.attrAsInt("sub", false);
			
			// If no sub-chest matches the ids, the method returns an empty list.
			var subChestXml = _gameXml.getSubChest(chestId, subChestId);
			if (subChestXml != null)
			{
				var rewards = subChestXml.getChildrenOfType("reward");
				for (int i = 0; i < rewards.Count; i++)
				{
					var rewardXml = rewards[i];
					var rewardType = rewardXml.attrAsString("id");
					var rewardCount = rewardXml.attrAsString("count");
					
					// Energy marked type="unlimit" becomes an unlimited-energy reward. Unlike the
					// other parsers, zero or empty counts are kept.
					if (rewardType == "energy" && rewardXml.attrAsString("type") == "unlimit")
					{
						rewardType = PaymentReward.REWARD_TYPE_ENERGY_NO_LIMIT;
					}
					
					list.Add(new PaymentReward(rewardType, rewardCount));
				}
			}
			
			return list;
		}
	}
}
