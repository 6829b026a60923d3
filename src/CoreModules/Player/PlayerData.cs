using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.XR;
using UnityEngine.XR.Interaction.Toolkit;

public class PlayerData : MonoBehaviour
{
    public Camera camera;
    public InputActionAsset Actions;
    public Player Player;
    public PlayerMover Mover;
    public XRBaseControllerInteractor rightHandInteractor;
    public XRBaseControllerInteractor leftHandInteractor;
    public XRBaseController rightHandController;
    public XRBaseController leftHandController;
    public TrackedPoseDriver camDriver;
}
