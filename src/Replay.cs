using UnityEngine;
using System.Collections.Generic;

public class Replay
{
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
    /// Only meaningful after End; until then endTime stays 0.
    /// </summary>
    public float Duration { get { return endTime - startTime; } }

    public int Stroke { get { return ReplayEvents != null ? ReplayEvents.Count : 0; } }

    /// <summary>
    /// Strokes against par: 5 strokes on par 4 gives 1, 3 gives -1.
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

    /// <summary>
    /// Call after Begin, since StartTime is measured from it; each call counts one stroke.
    /// </summary>
    public void AddReplayEvent (ReplayEvent replayEvent)
    {
        replayEvent.StartTime = Time.time - startTime;
        ReplayEvents.Add (replayEvent);
    }

    public void Save ()
    {

    }

    public void Load ()
    {

    }
}
