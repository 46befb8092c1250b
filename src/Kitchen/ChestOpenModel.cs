/*
 * close() is the only tap handler and has three states: with rewards set it closes the window,
 * with a request pending it ignores the tap, otherwise it sends getChestReward for the chest given
 * to setData. On success giveRewards stores the sub's reward nodes, adds each one to the user,
 * marks the chest received and raises field_rewards for the view.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using app;
using Engine;
using Models;
using Net;
using utils;
using Zenject;

namespace Kitchen
{
	// The star chest of the down panel: the first tap opens it (the server gives one of its sub-chests, chosen at random),
	// the next tap closes the window.
	public class ChestOpenModel : IChestOpenModel
	{
		public const string field_rewards = "rewards";

		[Inject] private readonly IUIManager _uiManager;
		[Inject] private readonly IServerFacade _serverFacade;
		[Inject] private readonly IRandom _random;

		private XmlNode _chest;
		/// <summary>
		/// Set while a request is pending so repeated taps send no second request; the error
		/// callback clears it so a later tap retries.
		/// </summary>
		private bool _opening;

		public Action<string, object, object> OnChanged { get; set; }

		public List<XmlNode> rewards { get; private set; }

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
			_chest = chestNode;
		}

		public void close()
		{
			if (rewards != null)
			{
				_uiManager.closeWindow(this);
				return;
			}
			if (_opening)
			{
				return;
			}
			_opening = true;
			int chestId = _chest.attrAsInt("id");
			List<XmlNode> subs = _chest.getChildrenOfType("sub");
			XmlNode sub = subs[_random.Range(0, subs.Count)];
			_serverFacade.getChestReward(data => giveRewards(chestId, sub), error => _opening = false, chestId, sub.attrAsInt("id"));
		}

		private void giveRewards(int chestId, XmlNode sub)
		{
			IMUser user = Game.instance.user;
			rewards = sub.getChildrenOfType("reward");
			foreach (XmlNode reward in rewards)
			{
				int count = reward.attrAsInt("count");
				switch (reward.attrAsString("id"))
				{
					case "gold":
						user.gold += count;
						break;
					case "money":
						user.money += count;
						break;
					case "energy":
						// Energy of type unlimit extends unlimitedEnergyTime; any other energy
						// adds plain energy.
						if (reward.attrAsString("type") == "unlimit")
						{
							user.unlimitedEnergyTime += count;
						}
						else
						{
							user.energy += count;
						}
						break;
					default:
						// Other ids are item ids: id 12 with count 2 adds 2 to item 12's count,
						// and an item the user lacks is skipped.
						MItem item = user.items.find(reward.attrAsInt("id"));
						if (item != null)
						{
							item.count += count;
						}
						break;
				}
			}
			user.setChestReceived(chestId);
			WindowModelHelper.safeCall(OnChanged, field_rewards);
		}
	}
}
