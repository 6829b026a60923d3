/*
 * Each physics step, places a dot where a ray hits within Distance.
 */
using UnityEngine;

public class Laser_Sight : MonoBehaviour
{
    public GameObject point;
    public Transform origin;

    public float SurfaceOffset;

    public float Distance;

    public LayerMask layerMask;

    private void FixedUpdate()
    {
        // The ray starts at origin but points along this object's forward; on a miss the dot stays
        // where it last was.
        if (Physics.Raycast(origin.transform.position, transform.forward, out RaycastHit hit, Distance, layerMask))
        {
            // Dot size follows hit distance clamped to 1–3: a hit at 0.5 gives 1, at 5 gives 3.
            var scalar = Mathf.Clamp(hit.distance, 1, 3);
            point.transform.localScale = new Vector3(scalar, scalar, scalar);
            point.transform.position = hit.point;
            point.transform.position += hit.normal * SurfaceOffset;
            point.transform.forward = hit.normal;
        }
    }
}
