/*
 * Asset listing possible meeting times, places, reasons and conversations. Each getter returns a
 * uniformly random entry from its list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Pedestrians/MeetingData")]
public class PedestrianMeetingData : ScriptableObject
{
    public List<string> times;
    public List<string> places;
    public List<string> reasons;
    public List<PedestrianConversation> meetingConvos;

    /// <summary>
    /// With an empty list, Random.Range(0, 0) returns 0 and the index throws.
    /// </summary>
    public string GetTime() { return times[Random.Range(0, times.Count)]; }
    public string GetPlace() { return places[Random.Range(0, places.Count)]; }
    public string GetReason() { return reasons[Random.Range(0, reasons.Count)]; }
}
