/*
 * Answers 2D physics queries around this object. Each query takes two local offsets, mirrors them
 * on x when inverted, rotates them by the object's z angle and adds its position, then asks
 * Physics2D for overlaps or a ray hit. CheckRoad and CheckCamera filter those hits by tag through
 * DetectTag.
 */
using UnityEngine;

public class RoadChecker : MonoBehaviour
{
    public bool CheckRoad(Vector2 posx, Vector2 posy, bool isinvert, GameObject exclude = null, bool isRoadCirlce = true)
    {
        // With isRoadCirlce false the check returns false at once, without querying physics.
        if (!isRoadCirlce) return false;
        var colliders = GetOverlapped(posx, posy, isinvert);
        return DetectTag(colliders, "Road", exclude);
    }

    public bool IsDirectionBlocked(Vector2 pos1st, Vector2 pos2nd, bool isInvert)
    {
        if (isInvert)
        {
            pos1st.x *= -1;
            pos2nd.x *= -1;
        }

        var _pos1st = (Vector2)transform.position + pos1st.Rotate(transform.eulerAngles.z);
        var _pos2nd = (Vector2)transform.position + pos2nd.Rotate(transform.eulerAngles.z);

        // The ray starts at the first point and heads away from the second, with no length limit,
        // so a collider anywhere along that line reports blocked.
        var dir2 = _pos1st - _pos2nd;
        var raycastHit = Physics2D.Raycast(_pos1st, dir2.normalized);

        if (raycastHit.collider != null)
        {
            return true;
        }

        return false;
    }

    public bool CheckCamera(Vector2 posx, Vector2 posy)
    {
        // The sections pass their check points' world positions, not offsets from this checker.
        var colliders = Physics2D.OverlapAreaAll(posx, posy);
        return DetectTag(colliders, "MainCamera");
    }

    private Collider2D[] GetOverlapped(Vector2 posx, Vector2 posy, bool isinvert)
    {
        // Mirroring happens before rotation, so it flips the offset in the object's own frame,
        // e.g. (2, 1) becomes (-2, 1).
        if (isinvert)
        {
            posx.x *= -1;
            posy.x *= -1;
        }

        return Physics2D.OverlapAreaAll((Vector2)transform.position + posx.Rotate(transform.eulerAngles.z), (Vector2)transform.position + posy.Rotate(transform.eulerAngles.z));
    }

    private bool DetectTag(Collider2D[] colliders, string tag, GameObject exclude = null)
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            // Without exclude every hit counts; with it, a hit counts only for an object other than
            // exclude, and only when exclude's name lacks "circle".
            if (colliders[i].transform.CompareTag(tag) && (exclude == null || colliders[i].gameObject != exclude && !exclude.name.Contains("circle")))
            {
                return true;
            }
        }

        return false;
    }
}
