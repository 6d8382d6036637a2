/*
 * Describes one stroke: its start offset, duration, position, applied force, and the collisions
 * that follow it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReplayEvent
{
    public ReplayEvent ()
    {
        // Created here, and the setter is private, so the list is never null for callers.
        CollisionEvents = new List<CollisionEvent> ();
    }

    public float StartTime {
        get;
        set;
    }

    public float Duration {
        get;
        set;
    }

    public Vector3 Position {
        get;
        set;
    }

    public Vector3 Force {
        get;
        set;
    }

    public List<CollisionEvent> CollisionEvents {
        get;
        private set;
    }

    public void AddCollisionEvent (CollisionEvent collisionEvent)
    {
        CollisionEvents.Add (collisionEvent);
    }
}
