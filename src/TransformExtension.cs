/*
 * Turns a transform about z toward a target, keeping only the z and w parts of a look rotation.
 */
using UnityEngine;

public static class TransformExtension
{
    public static void LookAt2D(this Transform transform, Transform lookAt)
    {
        Quaternion rotation = Quaternion.LookRotation(lookAt.position - transform.position, transform.TransformDirection(Vector3.up));
        transform.rotation = new Quaternion(0, 0, rotation.z, rotation.w);
    }
}
