/*
 * Raises onEndClick when a drag ends over this object, but only after a pointer click has set
 * _isClickStarted. The flag is cleared before the hovered list is checked, so each click permits
 * at most one event.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class DoorClickReciever : MonoBehaviour, IPointerClickHandler, IDragHandler, IEndDragHandler
{
	[Serializable]
	public class EndClickEvent : UnityEvent<bool, PointerEventData, object>
	{
	}


	[SerializeField]
	private EndClickEvent _onEndClick = new EndClickEvent();

	public EndClickEvent onEndClick
	{
		get { return _onEndClick; }
		set { _onEndClick = value; }
	}

	private object _objectToPass;

	public object objectToPass
	{
		private get { return _objectToPass; }
		set { _objectToPass = value; }
	}

    private bool _isClickStarted = false;

    /// <summary>
    /// Empty on purpose: implementing IDragHandler makes this object the drag target, without which
    /// OnEndDrag is never called.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
       
    }

	public void OnPointerClick(PointerEventData eventData)
	{
		_isClickStarted = true;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if(!_isClickStarted)
			return;
		_isClickStarted = false;
	    eventData.dragging = false;
		// The event fires only if this object is still among the hovered objects when the drag
		// ends.
		foreach (var hover in eventData.hovered)
		{
			if (hover.gameObject == gameObject)
			{
				onEndClick.Invoke(false, eventData, objectToPass);
				return;
			}				
		}
	}
} 
