using UnityEngine;

public class NetworkStarter : MonoBehaviour
{
    public bool ConnectionInProgress { get; set; }
}
