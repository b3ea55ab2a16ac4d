/*
 * Turns a 2D rigidbody to face a target by keeping only the z part of a look rotation.
 */
using UnityEngine;

public static class Rigidbody2DExtension
{
    public static void LookAt2D(this Rigidbody2D rb, Transform lookAt)
    {
        Quaternion rotation = Quaternion.LookRotation(lookAt.position - rb.transform.position, rb.transform.TransformDirection(Vector3.up));
        rb.rotation = new Quaternion(0, 0, rotation.z, rotation.w).eulerAngles.z;
    }
}
