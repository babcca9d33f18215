/*
 * Asset describing a kind of pedestrian. It holds a name pool, age and relation-count ranges,
 * weighted relation options, looks and a colour, plus ranges for speed, size and personal space.
 */
using System.Collections.Generic;
using UnityEngine;
using ValsaNex;

[CreateAssetMenu(menuName = "Pedestrians/Archetype")]
public class PedestrianArchetype : ScriptableObject
{
    [System.Serializable]
    public class RelationOption : WeightedOption
    {
        public PedestrianRelation relation;
        public PedestrianArchetype otherType;

        /// <summary>
        /// An option is available only while the caller is below its maximum for this relation and
        /// some existing identity of otherType can accept the relation. Only then does the base
        /// weighting check decide. caller must be a PedestrianIdentity, or the cast throws.
        /// </summary>
        public override bool IsAnOption(object caller)
        {
            PedestrianIdentity identity = (PedestrianIdentity)caller;
            if (identity.IsAtMaximumOf(relation)) return false;
            for (int i = 0; i < PedestrianIdentity.identities.Count; i++)
            {
                PedestrianIdentity other = PedestrianIdentity.identities[i];
                if (other.archetype == otherType && identity.CanHaveRelation(relation, other, true))
                    return base.IsAnOption(caller);
            }
            return false;
        }
    }

    [Header("Identity")]
    public PedestrianNameCollection names;
    public RandomInt age;
    public RandomInt relationCount;
    public List<RelationOption> relationOptions;
    public List<PedestrianLooks> looks;
    public Color archetypeColor;

    [Header("Behaviour")]
    public RandomFloat speed;
    public RandomFloat size;
    public RandomFloat personalSpace;
}
