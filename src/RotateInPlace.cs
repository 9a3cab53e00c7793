/*
 * Spins the object about the z axis at RotationSpeed degrees per second.
 */
using UnityEngine;

public class RotateInPlace : MonoBehaviour
{
    public int RotationSpeed;

    void Update()
    {
        transform.Rotate(Vector3.back * Time.deltaTime * RotationSpeed);
    }
}
