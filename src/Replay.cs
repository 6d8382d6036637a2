/*
 * Records a round of strokes and converts it to and from the ReplayData held in
 * GameManager.replayData. Call Begin, then AddReplayEvent once per stroke, then End; Save then
 * copies each stroke and its collisions into data objects. Load does the reverse, rebuilding
 * ReplayEvents from that shared data.
 */
using UnityEngine;
using System.Collections.Generic;

public class Replay
{
    const string Version = "1.0";

    /// <summary>
    /// Absolute Time.time values taken in Begin and End; Save and Load carry them unchanged.
    /// </summary>
    float startTime;
    float endTime;

    public Replay ()
    {
        ReplayEvents = new List<ReplayEvent> ();
    }

    public string PrefabName { get; private set; }

    public string DisplayName { get; private set; }

    public int Par { get; private set; }

    public List<ReplayEvent> ReplayEvents { get; private set; }

    /// <summary>
    /// Only meaningful after End has set endTime; before that, endTime is still its default of
    /// zero.
    /// </summary>
    public float Duration { get { return endTime - startTime; } }

    /// <summary>
    /// One ReplayEvent per stroke, so the count is the stroke total.
    /// </summary>
    public int Stroke { get { return ReplayEvents != null ? ReplayEvents.Count : 0; } }

    /// <summary>
    /// Positive means over par, e.g. Par 3 with 5 strokes gives 2.
    /// </summary>
    public int Score { get { return Stroke - Par; } }

    public void Begin (string levelId, string displayName, int par)
    {
        PrefabName = levelId;
        DisplayName = displayName;
        Par = par;
        startTime = Time.time;
    }

    public void End ()
    {
        endTime = Time.time;
    }

    public void AddReplayEvent (ReplayEvent replayEvent)
    {
        // Overwrites any StartTime on the event with the time since Begin, e.g. Begin at 10.0 and
        // add at 12.5 gives 2.5.
        replayEvent.StartTime = Time.time - startTime;
        ReplayEvents.Add (replayEvent);
    }

    public void Save ()
    {
        // Each Vector3 is split into separate x, y and z floats in the data objects, and Load
        // joins them back.
        ReplayData data = new ReplayData () { ReplayVersion = Version, PrefabName = PrefabName, DisplayName = DisplayName, Par = Par,
            StartTime = startTime, EndTime = endTime, Strokes = new List<StrokeData> () };
        foreach (ReplayEvent e in ReplayEvents) {
            StrokeData stroke = new StrokeData () { StartTime = e.StartTime, Duration = e.Duration,
                PosX = e.Position.x, PosY = e.Position.y, PosZ = e.Position.z,
                ForceX = e.Force.x, ForceY = e.Force.y, ForceZ = e.Force.z, Collisions = new List<CollisionData> () };
            foreach (CollisionEvent c in e.CollisionEvents) {
                stroke.Collisions.Add (new CollisionData () { Time = c.Time,
                    PosX = c.Position.x, PosY = c.Position.y, PosZ = c.Position.z,
                    VelX = c.Velocity.x, VelY = c.Velocity.y, VelZ = c.Velocity.z,
                    AngVelX = c.AngularVelocity.x, AngVelY = c.AngularVelocity.y, AngVelZ = c.AngularVelocity.z });
            }
            data.Strokes.Add (stroke);
        }
        // Replaces whatever replay data was stored before.
        GameManager.replayData = data;
    }

    public void Load ()
    {
        // Needs GameManager.replayData to be set, e.g. by an earlier Save, or the member reads
        // below throw.
        ReplayData data = GameManager.replayData;
        PrefabName = data.PrefabName;
        DisplayName = data.DisplayName;
        Par = data.Par;
        startTime = data.StartTime;
        endTime = data.EndTime;
        // A new list, so any events recorded before Load are dropped.
        ReplayEvents = new List<ReplayEvent> ();
        foreach (StrokeData s in data.Strokes) {
            ReplayEvent e = new ReplayEvent () { StartTime = s.StartTime, Duration = s.Duration,
                Position = new Vector3 (s.PosX, s.PosY, s.PosZ), Force = new Vector3 (s.ForceX, s.ForceY, s.ForceZ) };
            foreach (CollisionData c in s.Collisions) {
                e.AddCollisionEvent (new CollisionEvent () { Time = c.Time, Position = new Vector3 (c.PosX, c.PosY, c.PosZ),
                    Velocity = new Vector3 (c.VelX, c.VelY, c.VelZ), AngularVelocity = new Vector3 (c.AngVelX, c.AngVelY, c.AngVelZ) });
            }
            ReplayEvents.Add (e);
        }
    }
}
