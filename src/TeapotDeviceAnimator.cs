/*
 * Moves a teapot between anchor points one queued slot at a time and plays its animation at each
 * slot. Update starts the next queued move only while _animated is false, and only EndAnimation
 * clears that flag. When the queue is empty, the teapot is sent back to point 0. ExecuteInEditMode
 * makes Update run in the editor too.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class TeapotDeviceAnimator : MonoBehaviour
{
    [SerializeField]
    private RectTransform _teapotHolder;
    [SerializeField]
    private RectTransform[] _anchorPoints;

    [SerializeField]
    private float _changePointTime = 1.0f;

    [SerializeField]
    private AnimationSpeedScaler _animatorScaler;
    [SerializeField]
    private Animator _animatorController;
    
    private Queue<int> _pointsQueue = new Queue<int>();
    private bool _animated = false;
    private int _lastPoint;

    public void AddPoint(int pointId)
    {
        _pointsQueue.Enqueue(pointId);
    }

    void Update()
    {
        if (_pointsQueue.Count > 0 && !_animated)
        {
            _animated = true;
            StartCoroutine(MoveToPoint(_pointsQueue.Dequeue()));
        }
        else if(_pointsQueue.Count ==0 && !_animated && _lastPoint != 0)
        {
            // MoveToPoint sets _lastPoint to 0 at once, so the return to point 0 is started only
            // once.
            StartCoroutine(MoveToPoint(0));
        }
    }

    IEnumerator MoveToPoint(int point)
    {
        float currentTime = _changePointTime;
        _lastPoint = point;
        while(currentTime > 0)
        {
            // The lerp factor grows from 0 toward 1; a quarter of the way through a 1 s move it is
            // 0.25. The line after the loop then snaps the teapot onto the target.
            _teapotHolder.anchoredPosition = Vector2.Lerp(_teapotHolder.anchoredPosition, 
                _anchorPoints[point].anchoredPosition, 1 - currentTime / _changePointTime);
            currentTime -= Time.deltaTime;
            yield return null;
        }
        _teapotHolder.anchoredPosition = _anchorPoints[point].anchoredPosition;
        if (point > 0)
        {
            StartCoroutine(StartAnimation());
        }
    }

    IEnumerator StartAnimation()
    {
        _animatorController.SetTrigger("Play");
        yield return null;
    }

    public void EndAnimation()
    {
        _animatorController.SetTrigger("Stop");
        _animated = false;
    }
}
