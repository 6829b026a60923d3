// Stand-in for the XR Interaction Toolkit (UnityEngine.XR.Interaction.Toolkit): grab interactables with
// their select events, interactors with their select trigger, hand controllers. The host grabs and
// releases through the interaction manager.
using UnityEngine.Events;

namespace UnityEngine.XR.Interaction.Toolkit;

public class SelectEnterEventArgs { }
public class SelectExitEventArgs { }
public class SelectEnterEvent : UnityEvent<SelectEnterEventArgs> { }
public class SelectExitEvent : UnityEvent<SelectExitEventArgs> { }

public class XRGrabInteractable : MonoBehaviour
{
    private static readonly XRInteractionManager _manager = new XRInteractionManager();

    public readonly SelectEnterEvent selectEntered = new SelectEnterEvent();
    public readonly SelectExitEvent selectExited = new SelectExitEvent();

    public bool isSelected { get; internal set; }
    public XRInteractionManager interactionManager => _manager;
}

public class XRInteractionManager
{
    /// <summary>
    /// Selection here needs no interactor and passes empty event arguments, unlike the toolkit,
    /// whose SelectEnter takes an interactor and whose arguments name both sides.
    /// </summary>
    public void SelectEnter(XRGrabInteractable interactable)
    {
        interactable.isSelected = true;
        interactable.selectEntered.Invoke(new SelectEnterEventArgs());
    }

    public void SelectExit(XRGrabInteractable interactable)
    {
        interactable.isSelected = false;
        interactable.selectExited.Invoke(new SelectExitEventArgs());
    }

    public void CancelInteractableSelection(XRGrabInteractable interactable)
    {
        if (interactable.isSelected)
            SelectExit(interactable);
    }
}

public class XRBaseControllerInteractor : MonoBehaviour
{
    public InputTriggerType selectActionTrigger;

    public enum InputTriggerType { State, StateChange, Toggle, Sticky }
}

public class XRBaseController : MonoBehaviour { }
