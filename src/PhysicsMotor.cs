/*
 * Keeps a Rigidbody spinning in place: Start pins its position and locks rotation about each axis
 * whose target rate is zero, then Update restores targetVelocity as angular velocity whenever the
 * body spins slower.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PhysicsMotor : MonoBehaviour
{
    public Vector3 targetVelocity = Vector3.zero;


    Rigidbody body;

    void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    void Start()
    {
        // Lock all translation axis
        body.constraints = RigidbodyConstraints.FreezePositionX |
                            RigidbodyConstraints.FreezePositionY |
                            RigidbodyConstraints.FreezePositionZ;

        // Free the rolling one
        if (Mathf.Approximately(targetVelocity.x, 0)) {
            // So a target of (0, 5, 0) freezes X and Z rotation and leaves only Y free.
            body.constraints |= RigidbodyConstraints.FreezeRotationX;
        }
        if (Mathf.Approximately(targetVelocity.y, 0)) {
            body.constraints |= RigidbodyConstraints.FreezeRotationY;
        }
        if (Mathf.Approximately(targetVelocity.z, 0)) {
            body.constraints |= RigidbodyConstraints.FreezeRotationZ;
        }

        body.angularVelocity = targetVelocity;
    }

    void Update()
    {
        // Squared magnitudes compare speed only, so a faster spin is left alone.
        if (body.angularVelocity.sqrMagnitude < targetVelocity.sqrMagnitude)
        {
            body.angularVelocity = targetVelocity;
        }
    }
}
