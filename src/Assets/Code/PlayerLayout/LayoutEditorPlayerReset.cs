/*
 * Watches the player's root scale. While it differs from the start scale and the camera pitches
 * upward past a set angle for long enough, it returns the player to the start scale and start
 * point. Init must run first, because Update does nothing until it has found PlayerData on the
 * root. Looking below the angle at any moment restarts the timer.
 */
using UnityEngine;

public class LayoutEditorPlayerReset : MonoBehaviour
{
    private Transform _startPoint;
    private float _startScale;
    private float _resetAngle;
    private float _timeToReset;
    private PlayerData _data;
    private float _passedTime;

    public void Init(Transform startPoint, float startScale, float resetAngle, float timeToReset)
    {
        _startPoint = startPoint;
        _startScale = startScale;
        _resetAngle = resetAngle;
        _timeToReset = timeToReset;
        
        // Until this finds PlayerData, Update returns at once.
        _data = transform.root.GetComponent<PlayerData>();
    }

    private void Update()
    {
        if (_data == null)
        {
            return;
        }
        
        if (!ResetRequired())
        {
            return;
        }
        
        if (!CheckView())
        {
            // The view must stay past the angle for the whole time, so any frame below it restarts
            // the count.
            _passedTime = 0;
            return;
        }
        
        if (_passedTime >= _timeToReset)
        {
            _passedTime = 0;
            PerformReset();
        }
        else
        {
            _passedTime += Time.deltaTime;
        }
    }

    private bool ResetRequired()
    {
        // An exact float comparison on the x scale only. Any difference, however small, counts as
        // scaled.
        return _data.transform.localScale.x != _startScale;
    }

    private void PerformReset()
    {
        _data.transform.localScale = Vector3.one * _startScale;
        _data.transform.position = _startPoint.position;
    }

    /// <summary>
    /// Measures the camera's pitch in degrees, positive when looking up. For forward (0, 0.707,
    /// 0.707), the flat vector is (0, 0, 0.707), the dot product is 0.5, the magnitude product is
    /// 0.707, and Acos(0.707) gives 45°. With a reset angle of 30, the check passes.
    /// </summary>
    private bool CheckView()
    {
        var forward = _data.camera.transform.forward;
        var flatForward = forward;
        flatForward.y = 0;
        var dot = Vector3.Dot(forward, flatForward);
        var mag = flatForward.magnitude * forward.magnitude;
        var angle = Mathf.Acos(dot / mag) * Mathf.Rad2Deg;

        if (forward.y < 0)
        {
            angle *= -1;
        }
        
        return angle > _resetAngle;
    }
}
