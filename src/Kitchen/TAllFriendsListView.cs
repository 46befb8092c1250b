/*
 * Builds one toggle per friend from the prefab under _content when Unity calls Start, and keeps
 * each toggle mapped to its friend. Pressing ask sends only the friends whose toggles are still
 * on, and close goes to the presenter; init must have run before Start.
 */
using System.Collections.Generic;
using System.Linq;
using Engine;
using Models;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
	// The friends who have the game, each with a toggle (all picked at first) and its name; ask asks the picked ones.
	public class TAllFriendsListView : MonoBehaviour, IWindowView
	{
		[SerializeField]
		private Transform _content;

		[SerializeField]
		private Toggle _itemPrefab;

		private TAllFriendsListPresenter _presenter;
		private readonly Dictionary<Toggle, BaseUser> _items = new Dictionary<Toggle, BaseUser>();

		public GameObject getGameObject()
		{
			return gameObject;
		}

		public void init(IWindowPresenter presenter)
		{
			_presenter = (TAllFriendsListPresenter)presenter;
		}

		private void Start()
		{
			foreach (BaseUser friend in _presenter.getFriends())
			{
				Toggle item = Instantiate(_itemPrefab, _content);
				item.name = friend.uid;
				item.GetComponentInChildren<Text>().text = friend.firstname + " " + friend.lastname;
				item.isOn = true;
				_items.Add(item, friend);
			}
		}

		public void askPressed()
		{
			// If the player turns every toggle off, an empty list reaches the model, which then
			// asks no one but still closes with RESULT_ASK.
			_presenter.askPressed(_items.Where(item => item.Key.isOn).Select(item => item.Value).ToList());
		}

		public void closePressed()
		{
			_presenter.closePressed();
		}
	}
}
