/*
 * Asset defining a relation type. It holds its counterpart relation, an age-difference range, a
 * per-pedestrian cap, a family flag, a display colour, conversations, and automatic follow-on
 * relations.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Pedestrians/Relation")]
public class PedestrianRelation : ScriptableObject
{
    [System.Serializable]
    public class AutomaticRelation
    {
        public PedestrianRelation relationTargetHasRelation;
        public PedestrianRelation applyRelationTo;
        public float chance = 1.0f;
    }
    public PedestrianRelation otherRelation;
    public int minimumAgeDifference;
    public int maximumAgeDifference;
    public int maxPerPedestrian;
    public bool familyRelation;
    public Color relationColor;
    public List<AutomaticRelation> automaticRelations;
    public List<PedestrianConversation> relationConversations;
}
