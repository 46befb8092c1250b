/*
 * Builds rewards from the attributes of a plain purchase XML node. It produces one main reward
 * from type and count, an optional unlimited-energy bonus, and item rewards from the rewards
 * children.
 */
using System.Collections.Generic;
using System.Xml;
using Engine;
using utils;
using Xmls;
using Zenject;

namespace Payments
{
	public class PurchaseRewardParser: RewardParser
	{
		[Inject]
		private readonly ILog _log;
		
		public List<PaymentReward> getRewards(XmlNode payment)
		{		
            var list = new List<PaymentReward>();

			string type = payment.attrAsString("type");
			string count = payment.attrAsString("count");
			
			// Energy subtypes remap the main reward. "setmax" raises the energy cap and "infinity"
			// gives unlimited energy. Other subtypes keep plain energy.
			if (type == "energy")
			{
				string subtype = payment.attrAsString("subtype");
				switch (subtype)
				{
				case "setmax":
					type = PaymentReward.REWARD_TYPE_ENERGY_ADD_MAX;
					break;
				case "infinity":
					type = PaymentReward.REWARD_TYPE_ENERGY_NO_LIMIT;
					break;
				}
			}
			
			// parse main purchase reward
			list.Add(new PaymentReward(type, count));
			
			// parse bonus rewards
			var bonus = payment["bonus"];
			if (bonus != null)
			{
				var bonusEnergy = bonus["energy"];
				if (bonusEnergy != null)
				{
					const string attr = "infinity";
					string infinity = bonusEnergy.attrAsString(attr);
					// The bonus is skipped when the attribute is missing, empty or exactly "0".
					if (string.IsNullOrEmpty(infinity) == false && infinity != "0")
					{
						list.Add(new PaymentReward(PaymentReward.REWARD_TYPE_ENERGY_NO_LIMIT, infinity));
					}
				}
			}
			
			// parse additional rewards
			var rewards = payment["rewards"];
			if (rewards != null)
			{
				var rewardList = rewards.getChildrenOfType("reward");
				for (int i = 0; i < rewardList.Count; i++)
				{
					var reward = rewardList[i];
					// Item rewards read the item attribute as the type and count as the amount,
					// and are flagged isItem.
					list.Add(new PaymentReward(reward.attrAsString("item"), reward.attrAsString("count"), true));
				}
			}
			
			return list;
		}
	}
}
