/*
 * Every frame, casts a 2D ray straight down from this object's position and logs the tag of each
 * collider it hits.
 */
using UnityEngine;

public class Raycaster : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, Vector2.down);
        if (hits.Length <= 0)
        {
            return;
        }
        foreach (var t in hits)
        {
            Debug.Log(t.collider.tag);
        }
        

    }
}
