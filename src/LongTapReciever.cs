/*
 * Fires OnLongTap once when a press lasts _longTapTime seconds. Pointer down arms a countdown,
 * Update subtracts frame time, and releasing before it reaches zero cancels it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class LongTapReciever : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Action OnLongTap;

    [SerializeField]
    private float _longTapTime = 1;

    private float _currentTime;

    private bool _startTap;

    public void OnPointerUp(PointerEventData eventData)
    {
        _startTap = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
       
        // A press is ignored if any hovered object's name contains "Tutor".
        for (var i = 0; i < eventData.hovered.Count; i++)
        {
            if (eventData.hovered[i] != null && eventData.hovered[i].name.Contains("Tutor"))
            {
                return;
            }
        }
        _startTap = true;
        _currentTime = _longTapTime;
    }

    private void Update()
    {
        if (!_startTap)
        {
            return;
        }

        if (_currentTime > 0)
        {
            _currentTime -= Time.deltaTime;
        }
        // With 1 second and 60 fps, this fires after about 60 frames. A zero or negative time
        // fires on the first Update.
        if (_currentTime <= 0)
        {
            if (OnLongTap != null)
            {
                OnLongTap.Invoke();    
            }
            _startTap = false;
        }
    }
}
