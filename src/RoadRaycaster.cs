/*
 * Debugging tool run from the context menu that casts a 2D ray and logs the hit collider's tag or
 * a failure message.
 */
using UnityEngine;

public class RoadRaycaster : MonoBehaviour
{
    [SerializeField]
    private Transform pointFirst;

    [SerializeField]
    private Transform pointSecond;

    [ContextMenu("CheckRayCast")]
    private void CheckRaycast()
    {
        if (!CheckRaycaster())
        {
            Debug.Log("NOOOOOOOO");
        }
    }

    private bool CheckRaycaster()
    {

        Vector3 direction = (pointFirst.position - pointSecond.position);

        // The ray starts at pointSecond and points toward pointFirst, with no length limit.
        RaycastHit2D hitCollaider = Physics2D.Raycast(pointSecond.position, direction.normalized);

        if (hitCollaider.collider != null)
        {
            Debug.Log(hitCollaider.collider.tag);
            return true;
        }

        return false;
    }
}
