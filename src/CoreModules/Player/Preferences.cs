using UnityEngine;

[CreateAssetMenu(fileName = "Preferences", menuName = "SO/Preferences")]
public class Preferences : ScriptableObject
{
    [SerializeField] private bool _useKeyboardInput;

    public bool UseKeyboardInput => _useKeyboardInput;
}
