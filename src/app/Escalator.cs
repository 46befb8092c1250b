/*
 * An escalator on the map. It drives its animator's up and move flags and forwards fast clicks on
 * its touch area to the onClickAction event.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace app
{
	// the escalator between two floors of the map
	public class Escalator : MonoBehaviour
	{
		[SerializeField] private GameObject _instance = null;
		[SerializeField] private ClickReciever _touchArea = null;
		[SerializeField] private Animator _animator = null;

		public event Action<bool, PointerEventData, object> onClickAction;

		public GameObject instance
		{
			get { return _instance; }
		}

		private void Awake()
		{
			_touchArea.onFastClick.AddListener(onClick);
		}

		public void play(bool up)
		{
			_animator.SetBool("up", up);
			_animator.SetBool("move", true);
		}

		public void stop()
		{
			// stop clears only move, so the last direction stays set until the next play.
			_animator.SetBool("move", false);
		}

		private void onClick(bool isDown, PointerEventData eventData, object passedObject)
		{
			if (onClickAction != null)
				onClickAction(isDown, eventData, passedObject);
		}

		private void OnDestroy()
		{
			_touchArea.onFastClick.RemoveListener(onClick);
		}
	}
}
