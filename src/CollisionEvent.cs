/*
 * Holds one recorded contact snapshot: when it happened, plus the position, velocity and angular
 * velocity vectors.
 */
using UnityEngine;

public class CollisionEvent
{

    public CollisionEvent ()
    {

    }

    public float Time {
        get;
        set;
    }

    public Vector3 Position {
        get;
        set;
    }

    public Vector3 Velocity {
        get;
        set;
    }

    public Vector3 AngularVelocity {
        get;
        set;
    }
}
