/*
 * Forwards UI pointer events to inspector-bound UnityEvents. Pointer down and up both raise
 * onClick, with true for down and false for up. A completed click raises onFastClick with false.
 * Each event carries the PointerEventData and whatever objectToPass currently holds.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class ClickReciever : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler
{
	[Serializable]
	public class FastClickEvent : UnityEvent<bool, PointerEventData, object>
	{
	}

	[SerializeField]
	private FastClickEvent m_FastOnClick = new FastClickEvent();

	public FastClickEvent onFastClick
	{
		get { return m_FastOnClick; }
		set { m_FastOnClick = value; }
	}


	[Serializable]
	public class ClickEvent : UnityEvent<bool, PointerEventData, object>
	{
	}

	[SerializeField]
	private ClickEvent m_OnClick = new ClickEvent();

	public ClickEvent onClick
	{
		get { return m_OnClick; }
		set { m_OnClick = value; }
	}

	/// <summary>
	/// Only code outside this class can set it; it is read here only to pass along with each event.
	/// </summary>
	private object _objectToPass;
	public object objectToPass
	{
		private get { return _objectToPass; }
		set { _objectToPass = value; }
	}

	public void OnPointerDown(PointerEventData eventData)
	{

		onClick.Invoke(true, eventData, objectToPass);
	}

	public void OnPointerUp(PointerEventData eventData)
	{

		onClick.Invoke(false, eventData, objectToPass);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		
		// Unity calls this only when press and release land on the same object, after OnPointerUp.
		onFastClick.Invoke(false, eventData, objectToPass);
	}
}
