/*
 * Marker component: a LayoutUnit that touches it while not held is destroyed.
 */
using UnityEngine;

public class LayoutUnitInvalidZone : MonoBehaviour
{
}
