/*
 * Shows a line from shot origin to hit point, plus a hit marker, for _showDuration, then hides
 * both.
 */
using System.Collections;
using UnityEngine;

public class LastHitView : MonoBehaviour
{
    [SerializeField] LineRenderer _lr;
    [SerializeField] GameObject _hitPos;
    [SerializeField] float _showDuration;

    public void Show(Vector3 shootPos, Vector3 hitPos)
    {
        StartCoroutine(ShowRoutine(shootPos, hitPos));
    }

    private IEnumerator ShowRoutine(Vector3 shootPos, Vector3 hitPos)
    {
        // Unparented so they stay put in world space while this object moves; reparented once
        // hidden.
        _lr.transform.SetParent(null);
        _hitPos.transform.SetParent(null);

        _lr.SetPositions(new Vector3[] { hitPos, shootPos });

        _hitPos.transform.position = hitPos;

        _lr.gameObject.SetActive(true);
        _hitPos.SetActive(true);

        // A second Show before this ends starts another routine, and the earlier routine's end
        // hides both objects.
        yield return Utils.WaitForSeconds(_showDuration);

        _lr.gameObject.SetActive(false);
        _hitPos.SetActive(false);

        _lr.transform.SetParent(transform);
        _hitPos.transform.SetParent(transform);
    }
}
