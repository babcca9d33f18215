/*
 * Asset configuring a level's population. It sets a random pedestrian count, weighted archetype
 * choices, a random number of meetings, and the meeting data used to fill them.
 */
using System.Collections.Generic;
using UnityEngine;
using ValsaNex;

[CreateAssetMenu(menuName = "Pedestrians/LevelSetting")]
public class PedestrianLevelSetting : ScriptableObject
{
    [System.Serializable]
    public class ArchetypeOption : WeightedOption
    {
        public PedestrianArchetype archetype;
    }

    public RandomInt pedestrianAmount;
    public List<ArchetypeOption> archetypeOptions;
    public RandomInt meetingAmount;
    public PedestrianMeetingData possibleMeetings;
}
