/*
 * Forwards SkipMission calls on this component to the static MissionEvents.SkipMission.
 */
using UnityEngine;

public class MissionSkipper : MonoBehaviour
{
    public void SkipMission()
    {
        MissionEvents.SkipMission();
    }
}
