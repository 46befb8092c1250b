/*
 * Loops a car along a fixed list of waypoints in local space. Update moves it toward the current
 * waypoint and starts a one-second turn when it gets close. It then advances the index, and after
 * the last waypoint it jumps back to the first.
 */
using UnityEngine;

public class MapCarsController : MonoBehaviour
{
    [SerializeField] private CarWaypoint[] carWaypoints;
    [SerializeField] private float _moveSpeed;
    [SerializeField] private Transform _car;
    private Vector2 _startPos;
    private int _currentWaypoint;
    /// <summary>
    /// -1 means "not chosen yet"; RotateCar then reads the current waypoint's TurnAngle.
    /// </summary>
    private float _targetRotation = -1f;
    private bool _isRotating;
    private float elapsedTime;

    private void Start()
    {
        _startPos = carWaypoints[0].Waypoint.localPosition;
    }

    private void Update()
    {
        // The squared distance uses all three axes.
        var lSqrDistance = (_car.localPosition - carWaypoints[_currentWaypoint].Waypoint.localPosition).sqrMagnitude;
        if (lSqrDistance > 0.0f)
        {
            var lCarPos = _car.localPosition;
            // MoveTowards works in x and y only; the result becomes a Vector3 with z of zero,
            // which the next line replaces.
            lCarPos = Vector2.MoveTowards(lCarPos,
                carWaypoints[_currentWaypoint].Waypoint.localPosition,
                Time.deltaTime*_moveSpeed);
            lCarPos.z = 50f; //magic number here...
            _car.localPosition = lCarPos;
            // A squared distance under 40 means within about 6.3 units; _isRotating keeps only one
            // turn coroutine running at a time.
            if (lSqrDistance < 40.0f && !_isRotating)
                //somewhere here magic number also...
            {
                _isRotating = true;
                StartCoroutine(RotateCar(1f));
            }
        }
        else //in case we reached next waypoint
        {
            _currentWaypoint++;
            // Cleared so the next turn reads the new waypoint's angle.
            _targetRotation = -1f;
            if (_currentWaypoint > carWaypoints.Length - 1)
            {
                _currentWaypoint = 0;
                // The position saved in Start keeps only x and y.
                _car.localPosition = _startPos;
            }
        }
    }

    /// <summary>
    /// Rotates the car.
    /// </summary>
    /// <param name="time">Time.</param>
    private System.Collections.IEnumerator RotateCar(float time)
    {
        elapsedTime = 0f;

        var lCarRotationEuler = _car.localRotation.eulerAngles;

        // The target angle is chosen once per waypoint and reused by later turns until a waypoint
        // is reached.
        if (_targetRotation.Equals(-1f))
        {
            CalculateTargetRotation();
        }

        lCarRotationEuler.z = _targetRotation;
        while (elapsedTime < time)
        {
            // The turn slerps from the car's current rotation each frame with t going from 0
            // toward 1 over the given time, so it starts fast and slows near the target.
            _car.localRotation = Quaternion.Slerp(_car.localRotation, Quaternion.Euler(lCarRotationEuler), elapsedTime/time);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        yield return null;
        // The flag is cleared one frame after the loop ends.
        if (elapsedTime >= time)
            _isRotating = false;
    }

    private void CalculateTargetRotation()
    {
        _targetRotation = carWaypoints[_currentWaypoint].TurnAngle;
    }
    /// <summary>
    /// Draws red segments between consecutive waypoints in world space; there is no segment from
    /// the last waypoint back to the first.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        for (int i = 0; i < carWaypoints.Length; i++)
        {
            if (i < carWaypoints.Length - 1)
            {
                Gizmos.DrawLine(carWaypoints[i].Waypoint.position, carWaypoints[i+1].Waypoint.position);
            }
        }
    }
}
