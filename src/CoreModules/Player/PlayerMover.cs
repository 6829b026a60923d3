/*
 * Moves the object in the horizontal plane along where the head faces, scaling the input by speed
 * and frame time.
 */
using UnityEngine;

public class PlayerMover : MonoBehaviour
{
    [SerializeField] private Transform _head;
    [SerializeField] private float _speed;
    [SerializeField] private float _sprintDelta;
    [SerializeField] private float _crouchHeight;

    public float SprintDelta => _sprintDelta;
    public float CrouchHeight => _crouchHeight;
    // The head is down at crouch height: the next stance change stands up.
    public bool CanCrouch => _head.localPosition.y <= _crouchHeight;
    public bool InMenuState { get; set; }

    public void UpdateKeyboardInput(Vector2 input)
    {
        var forward = _head.forward;
        // Dropping y before normalizing keeps a tilted head from slowing the move: looking 45°
        // down, forward (0, -0.71, 0.71) flattens to (0, 0, 0.71), which normalizes to (0, 0, 1).
        forward.y = 0;
        var right = _head.right;
        right.y = 0;
        transform.position += (forward.normalized * input.y + right.normalized * input.x) * (_speed * Time.deltaTime);
    }
}
