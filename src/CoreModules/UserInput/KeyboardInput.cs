/*
 * Lets an XR player rig be driven from keyboard and mouse. H toggles keyboard mode. Turning it on
 * disables the camera driver, switches both hand interactors' select trigger to Toggle and puts
 * the camera and hands at preset local poses; turning it off restores the camera driver and the
 * original trigger. While the mode is on and no menu is open, Update feeds the Move action to the
 * mover, turns the camera from Cam Look and, unless Y has switched it off, pulls the hands toward
 * a point in front of the camera. Crouch and sprint come from input callbacks gated by the mode
 * flag and the player's input state.
 */
using NaughtyAttributes;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.XR.Interaction.Toolkit;

public class KeyboardInput : MonoBehaviour
{
    [Expandable]
    [SerializeField] private Preferences _buildPrefs;
    [SerializeField] private PlayerData _data;

    [SerializeField] bool _activateOnStart;
    [SerializeField] float _verticalSensitivity;
    [SerializeField] float _horizontalSensitivity;
    [SerializeField] float _handsCenterOffset;
    [SerializeField] float _handsSprintYOffset;

    /// <summary>
    /// Action map holding the Move and Cam Look actions read each frame.
    /// </summary>
    private InputActionMap _mapHMD;
    /// <summary>
    /// Select trigger the right interactor had at Start, restored on both hands when keyboard mode
    /// turns off.
    /// </summary>
    private XRBaseControllerInteractor.InputTriggerType _initialTriggerType;
    private bool _crouchInProcess;
    private bool _enabled;
    private bool _sprintActive;

    bool _handsFollow = true;

    PlayerData Data => _data;
    /// <summary>
    /// Callbacks act only while keyboard mode is on and the player accepts input.
    /// </summary>
    bool Active => _enabled && _data.Player.InputActive;

    private void Awake()
    {
        Data.Actions.Enable();
        _mapHMD = Data.Actions.FindActionMap("XRI HMD");

        if (_buildPrefs.UseKeyboardInput == false)
        {
            // Disabling inside Awake keeps OnEnable from running, so no callbacks are attached;
            // the actions above were still enabled.
            enabled = false;
            return;
        }
    }

    private void OnEnable()
    {
        if (_buildPrefs.UseKeyboardInput == false) return;

        _data.Actions["XRI HMD/Crouch"].performed += OnCrouch;

        _data.Actions["XRI RightHand/Jump"].performed += OnJump;

        _data.Actions["XRI LeftHand/Sprint"].started += OnSprintLeftStarted;
        _data.Actions["XRI RightHand/Sprint"].started += OnSprintRightStarted;
        _data.Actions["XRI LeftHand/Sprint"].canceled += OnSprintLeftEnded;
        _data.Actions["XRI RightHand/Sprint"].canceled += OnSprintRightEnded;
    }

    private void OnDisable()
    {
        if (_data != null)
        {
            _data.Actions["XRI HMD/Crouch"].performed -= OnCrouch;

            _data.Actions["XRI RightHand/Jump"].performed -= OnJump;

            _data.Actions["XRI LeftHand/Sprint"].started -= OnSprintLeftStarted;
            _data.Actions["XRI RightHand/Sprint"].started -= OnSprintRightStarted;
            _data.Actions["XRI LeftHand/Sprint"].canceled -= OnSprintLeftEnded;
            _data.Actions["XRI RightHand/Sprint"].canceled -= OnSprintRightEnded;
        }

    }

    private void Start()
    {
        if (Utils.IsServer) return;

        _initialTriggerType = Data.rightHandInteractor.selectActionTrigger;

        // The addition makes the sprint drop include the mover's SprintDelta; Start runs once, so
        // it is added once.
        _handsSprintYOffset += Data.Mover.SprintDelta;

        if (_activateOnStart && _buildPrefs.UseKeyboardInput)
            Utils.WaitAndPerform(0.25f, () => SwitchState());
    }

    private void Update()
    {
        if (Utils.IsServer) return;

        if (_buildPrefs.UseKeyboardInput == false) return;

        if (Data.Player.IsLocalPlayer || Utils.IsOffline)
        {
            // HandleInput runs whether or not keyboard mode is on, so H can switch the mode on.
            if (Data.Player.InputActive)
            {
                HandleInput();
            }

            if (_enabled && !_data.Mover.InMenuState)
            {
                UpdateMovement();
                UseCamLook();
                if (_handsFollow)
                    RaycastHands();
            }
        }
    }

    private void HandleInput()
    {
        if (Keyboard.current.hKey.wasReleasedThisFrame)
            SwitchState();

        if (Keyboard.current.yKey.wasReleasedThisFrame)
        {
            _handsFollow = !_handsFollow;
            Logger.Log($"[{nameof(KeyboardInput)}] HandsFollow: {_handsFollow}");
        }
    }

    private void SwitchState()
    {
        _enabled = !_enabled;

        UpdateCameraControlState(_enabled);
        UpdateActionTriggerState(_enabled);

        if (_enabled)
            SetupForInput();
    }

    void SetupForInput()
    {
        // Both hands start at the same local point; RaycastHands spreads them apart each frame
        // while hands follow.
        Data.rightHandController.transform.localPosition = new Vector3(0.05f, 1.25f, 0.35f);
        Data.leftHandController.transform.localPosition = new Vector3(0.05f, 1.25f, 0.35f);

        // Eye height is 95% of player height, e.g. 1.8 gives 1.71.
        Data.camera.transform.localPosition = (Vector3.up * (Data.Player.playerHeight * 0.95f));
    }

    void UpdateActionTriggerState(bool state)
    {
        var type = state ? XRBaseControllerInteractor.InputTriggerType.Toggle : _initialTriggerType;

        Data.rightHandInteractor.selectActionTrigger = type;
        Data.leftHandInteractor.selectActionTrigger = type;
    }

    public void UpdateCameraControlState(bool state)
    {
        // Inverted on purpose of the flag: the camera driver runs only while keyboard mode is off.
        Data.camDriver.enabled = !state;
    }

    private void UpdateMovement()
    {
        Data.Actions.Enable();
        Vector2 moveInput = _mapHMD.FindAction("Move").ReadValue<Vector2>();
        Data.Mover.UpdateKeyboardInput(moveInput);
    }

    /// <summary>
    /// Computes hand targets without any physics query. The target is 0.3 below and 0.5 ahead of
    /// the camera, both scaled by the rig's x scale. Each hand is shifted by _handsCenterOffset
    /// along its own right axis and, while sprinting, lowered along its up axis.
    /// </summary>
    public void RaycastHands()
    {
        var camTransform = Data.camera.transform;
        var leftHandTransform = Data.leftHandController.transform;
        var rightHandTransform = Data.rightHandController.transform;

        float camHeightOffset = 0.3f * transform.localScale.x;
        float camOffset = 0.5f * transform.localScale.x;

        Vector3 camLoweredPos = new(camTransform.position.x, camTransform.position.y - camHeightOffset, camTransform.position.z);
        Vector3 camForwardPos = camLoweredPos + camTransform.forward * camOffset;

        float horizontalCenterOffset = _handsCenterOffset * transform.localScale.x;
        Vector3 leftHandOffset = leftHandTransform.right * horizontalCenterOffset;
        Vector3 leftHandForwardPos = camForwardPos - leftHandOffset;
        Vector3 rightHandOffset = rightHandTransform.right * horizontalCenterOffset;
        Vector3 rightHandForwardPos = camForwardPos + rightHandOffset;

        if (_sprintActive)
        {
            float sprintOffset = _handsSprintYOffset * transform.localScale.x;
            Vector3 leftHandSprintOffset = leftHandTransform.up * sprintOffset;
            leftHandForwardPos -= leftHandSprintOffset;
            Vector3 rightHandSprintOffset = rightHandTransform.up * sprintOffset;
            rightHandForwardPos -= rightHandSprintOffset;
        }

        // With t = deltaTime * 5, each hand closes about 8% of the remaining gap per frame at 60
        // fps, so the hands trail the camera; the rate depends on frame time.
        leftHandTransform.position = Vector3.Lerp(leftHandTransform.position, leftHandForwardPos, Time.deltaTime * 5);
        rightHandTransform.position = Vector3.Lerp(rightHandTransform.position, rightHandForwardPos, Time.deltaTime * 5);

        // Set after positioning, so the next frame's right and up offsets use axes already aligned
        // with the camera.
        leftHandTransform.forward = camTransform.forward;
        rightHandTransform.forward = camTransform.forward;
    }

    void UseCamLook()
    {
        var lookDelta = _mapHMD.FindAction("Cam Look").ReadValue<Vector2>();

        // Mouse y is negated so that a positive delta tilts the view up; both angles scale with
        // frame time.
        float verticalAngle = lookDelta.y * -1 * _verticalSensitivity * Time.deltaTime;
        float horizontalAngle = lookDelta.x * _horizontalSensitivity * Time.deltaTime;

        Quaternion camRot = Data.camera.transform.localRotation;
        Quaternion horizontalRotation = Quaternion.AngleAxis(horizontalAngle, Vector3.up);
        Quaternion verticalRotation = Quaternion.AngleAxis(verticalAngle, Vector3.right);

        // Pitch, then yaw, are applied in local space, which can add roll; the lines below remove
        // it by zeroing the world z Euler angle.
        camRot *= verticalRotation;
        camRot *= horizontalRotation;

        Data.camera.transform.localRotation = camRot;

        Vector3 hor = Data.camera.transform.rotation.eulerAngles;
        hor.z = 0;
        Data.camera.transform.rotation = Quaternion.Euler(hor);
    }


    public void OnCrouch(InputAction.CallbackContext obj)
    {
        if (!Active) return;

        // Ignore presses while a stance change is still animating.
        if (_crouchInProcess) return;

        var endPos = CalculateStanceTarget(Data.Mover.CanCrouch);
        StartCoroutine(ChangeStanceRoutine(endPos, 0.25f));
    }
    public void OnJump(InputAction.CallbackContext obj)
    {
        if (!Active) return;
    }
    /// <summary>
    /// Either hand's sprint press starts sprint and either release ends it, even if the other hand
    /// is still held.
    /// </summary>
    private void OnSprintLeftStarted(InputAction.CallbackContext obj)
    {
        if (!Active) return;
        UpdateSprintState(true);
    }
    private void OnSprintRightStarted(InputAction.CallbackContext obj)
    {
        if (!Active) return;
        UpdateSprintState(true);
    }
    private void OnSprintLeftEnded(InputAction.CallbackContext obj)
    {
        if (!Active) return;
        UpdateSprintState(false);
    }
    private void OnSprintRightEnded(InputAction.CallbackContext obj)
    {
        if (!Active) return;
        UpdateSprintState(false);
    }

    void UpdateSprintState(bool state)
    {
        if (_sprintActive == state) return;

        _sprintActive = state;
    }

    Vector3 CalculateStanceTarget(bool canCrouch)
    {
        // When CanCrouch is true this returns standing height, 95% of player height; when false it
        // returns 99% of CrouchHeight, e.g. 1.0 gives 0.99.
        if (canCrouch)
            return Vector3.up * (Data.Player.playerHeight * 0.95f);

        return Vector3.up * (Data.Mover.CrouchHeight * 0.99f);
    }

    IEnumerator ChangeStanceRoutine(Vector3 target, float duration)
    {
        // The flag stops OnCrouch from starting overlapping routines until this one ends.
        _crouchInProcess = true;

        float passedTime = 0;
        Vector3 start = Data.camera.transform.localPosition;

        // Lerps the camera from its current local position; 0.25 s at 60 fps is about 15 steps.
        while (passedTime < duration)
        {
            Data.camera.transform.localPosition = Vector3.Lerp(start, target, (passedTime / duration));
            passedTime += Time.deltaTime;

            yield return null;
        }

        // The loop ends with a fraction below 1, so the exact target is set here.
        Data.camera.transform.localPosition = target;

        _crouchInProcess = false;
    }
}
