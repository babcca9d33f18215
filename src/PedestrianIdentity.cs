/*
 * Gives each pedestrian a random profile rolled from an archetype, plus a set of relations to
 * other pedestrians. Every instance joins a shared static registry in Awake and leaves it in
 * OnDestroy, and relation generation searches that registry for partners. SetArchetype fills the
 * profile and then raises onArchetypeSet. Register lets sibling components receive the profile
 * whether they subscribe before or after it is set. Relations are built step by step:
 * StartGenerateRelations must run first to create the list and roll a target count, then
 * GenerateRelationStep is called until it returns false.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ValsaNex;

public class PedestrianIdentity : MonoBehaviour
{
    /// <summary>
    /// Shared by every pedestrian and created by the first Awake, so it stays null until at least
    /// one pedestrian has woken.
    /// </summary>
    public static List<PedestrianIdentity> identities;

    public PedestrianArchetype archetype;
    public float speed;
    public float size;
    public float personalSpace;
    public string firstName;
    public string lastName;
    public int age;

    public PedestrianMessenger messenger { get; protected set; }
    public PedestrianAgenda agenda { get; protected set; }
    public PedestrianLevelSetting levelSettings { get; protected set; }
    public PedestrianLooks looks { get; protected set; }

    /// <summary>
    /// Starts as an empty lambda, so raising it with no subscribers does not throw.
    /// </summary>
    public event Action<PedestrianIdentity> onArchetypeSet = (PedestrianIdentity a) => { };

    /// <summary>
    /// Target number of relations, rolled in StartGenerateRelations; GenerateRelationStep lowers it
    /// to the current count when no option can be rolled, which ends generation.
    /// </summary>
    protected int relationCount;
    public List<Relation> relations;

    [Serializable]
    public class Relation
    {
        public PedestrianRelation type;
        public PedestrianIdentity other;
    }

    private void Awake()
    {
        if (identities == null)
        {
            identities = new List<PedestrianIdentity>();
        }

        identities.Add(this);
        messenger = gameObject.GetComponent<PedestrianMessenger>();
    }

    private void OnDestroy()
    {
        identities.Remove(this);
    }

    public void SetLevelSettings(PedestrianLevelSetting levelSettings)
    {
        this.levelSettings = levelSettings;
    }

    /// <summary>
    /// Rolls speed, size, personal space, both names and age from the archetype's random values,
    /// and picks one look at random. It then renames the GameObject and notifies subscribers, so
    /// the profile is complete before any callback runs.
    /// </summary>
    public void SetArchetype(PedestrianArchetype archetype)
    {
        agenda = gameObject.GetComponent<PedestrianAgenda>();
        this.archetype = archetype;

        speed = archetype.speed.value;
        size = archetype.size.value;
        personalSpace = archetype.personalSpace.value;
        firstName = archetype.names.GetFirstName();
        lastName = archetype.names.GetLastName();
        age = archetype.age.value;
        looks = archetype.looks[UnityEngine.Random.Range(0, archetype.looks.Count)];
        UpdateName();

        onArchetypeSet(this);
    }

    /// <summary>
    /// A null archetype means the profile is not ready yet, so the callback is queued on the event;
    /// otherwise it runs at once.
    /// </summary>
    public void Register(Action<PedestrianIdentity> callback)
    {
        if (archetype == null)
        {
            onArchetypeSet += callback;
        }
        else
        {
            callback(this);
        }

    }

    public void StartGenerateRelations()
    {
        relations = new List<Relation>();
        relationCount = archetype.relationCount.value;
    }

    /// <summary>
    /// Rolls one relation option and gathers every registered identity of the required archetype
    /// that both sides would accept, then links to one of them at random. A null roll caps
    /// relationCount at the current count. Example: with a target of 3 and 1 relation, a successful
    /// step leaves 2 &lt; 3, so it returns true and generation continues.
    /// </summary>
    public bool GenerateRelationStep()
    {
        if (relations.Count < relationCount)
        {
            PedestrianArchetype.RelationOption roll = archetype.relationOptions.GetOption(this);

            if (roll != null)
            {
                List<PedestrianIdentity> possibleOptions = new List<PedestrianIdentity>();

                for (int i = 0; i < identities.Count; i++)
                {
                    PedestrianIdentity id = identities[i];

                    if (id.archetype == roll.otherType)
                    {
                        if (
                            CanHaveRelation(roll.relation, id, true)
                            )
                        {
                            possibleOptions.Add(id);
                        }
                    }
                }

                PedestrianIdentity other = possibleOptions[UnityEngine.Random.Range(0, possibleOptions.Count)];
                CreateRelationship(other, roll.relation, true);
            }
            else
            {
                relationCount = relations.Count;
            }
        }

        return relations.Count < relationCount;
    }

    /// <summary>
    /// Rejects self, an existing link, a type already at its cap, or a full relation count. With
    /// checkOther set, it also asks the partner whether it accepts the reverse type, passing false
    /// so the check goes only one level deep.
    /// </summary>
    public bool CanHaveRelation(PedestrianRelation relation, PedestrianIdentity other, bool checkOther)
    {
        if (other == this)
        {
            return false;
        }

        if (HasRelationWith(other))
        {
            return false;
        }

        if (IsAtMaximumOf(relation))
        {
            return false;
        }

        if (relations.Count >= relationCount)
        {
            return false;
        }

        if (checkOther)
        {
            // The reverse check is skipped when the partner already links back or the type has no
            // reverse relation.
            if (!other.HasRelationWith(this) && relation.otherRelation != null)
            {
                if (!other.CanHaveRelation(relation.otherRelation, this, false))
                {
                    return false;
                }
            }
        }


        return true;
    }

    /// <summary>
    /// A maxPerPedestrian of 0 means no limit. Example: with a cap of 2, holding two relations of
    /// that type returns true.
    /// </summary>
    public bool IsAtMaximumOf(PedestrianRelation relation)
    {
        if (relation.maxPerPedestrian == 0)
        {
            return false;
        }

        int amount = 0;

        for (int i = 0; i < relations.Count; i++)
        {
            if (relations[i].type == relation)
            {
                amount++;
            }
        }

        return amount >= relation.maxPerPedestrian;
    }

    public bool HasRelationWith(PedestrianIdentity otherIdentity)
    {
        for (int i = 0; i < relations.Count; i++)
        {
            if (relations[i].other == otherIdentity)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Compares relationName against the lowercased type name, so callers must pass lowercase. The
    /// relation to excludeIdentity is skipped, and null is returned when nothing matches.
    /// </summary>
    public Relation GetRandomRelationOfName(PedestrianIdentity excludeIdentity, string relationName)
    {
        List<Relation> options = new List<Relation>();

        for (int i = 0; i < relations.Count; i++)
        {
            if (relations[i].other != excludeIdentity)
            {
                if (relations[i].type.name.ToLower() == relationName)
                {
                    options.Add(relations[i]);
                }
            }
        }

        if (options.Count > 0)
        {
            return options[UnityEngine.Random.Range(0, options.Count)];
        }

        return null;
    }

    /// <summary>
    /// HasRelationWith makes duplicates a no-op, which also ends the mutual recursion below. The
    /// new relation is added before the partner is called back, so the partner's reverse call
    /// returns at once here.
    /// </summary>
    public void CreateRelationship(PedestrianIdentity other, PedestrianRelation relationType, bool directRelation)
    {
        if (HasRelationWith(other))
        {
            return;
        }

        Relation myRelation = new Relation();
        myRelation.other = other;
        myRelation.type = relationType;
        relations.Add(myRelation);

        if (directRelation)
        {
            // Each automatic rule looks at the partner's relations whose reverse type matches the
            // rule and that do not point back at this pedestrian. It applies the rule's relation
            // to that third person: always when chance is 1 or more, otherwise by a roll, but only
            // while either side is still under its target count.
            for (int i = 0; i < relationType.automaticRelations.Count; i++)
            {
                PedestrianRelation.AutomaticRelation ar = relationType.automaticRelations[i];
                for (int j = 0; j < other.relations.Count; j++)
                {
                    Relation arOther = other.relations[j];
                    if (
                        arOther.type.otherRelation == ar.relationTargetHasRelation
                        && arOther.other != this
                    )
                    {
                        bool applyRelation = ar.chance >= 1f;
                        if (!applyRelation)
                        {
                            if (relations.Count < relationCount || arOther.other.relations.Count < arOther.other.relationCount)
                            {
                                applyRelation = UnityEngine.Random.Range(0f, 1f) <= ar.chance;
                            }
                        }

                        if (applyRelation)
                        {
                            // Passing false skips the automatic pass on this side, though the
                            // reverse link made inside that call still runs its own pass.
                            CreateRelationship(arOther.other, ar.applyRelationTo, false);
                        }
                    }
                }
            }
        }

        // The partner gets the reverse type with directRelation true, so its own automatic rules
        // also run.
        if (relationType.otherRelation != null)
        {
            other.CreateRelationship(this, relationType.otherRelation, true);
        }

        // Family relations copy the partner's last name onto this pedestrian.
        if (relationType.familyRelation)
        {
            // get a new last name
            lastName = other.lastName;
            UpdateName();
        }
    }

    protected void UpdateName()
    {
        // Example: first name Ann, last name Lee and an archetype named Clerk give the object the
        // name "Ann Lee, Clerk".
        gameObject.name = firstName + " " + lastName + ", " + archetype.name;
    }

    /// <summary>
    /// In the editor, draws a line to each partner, coloured by relation type.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        for (int i = 0; i < relations.Count; i++)
        {
            Gizmos.color = relations[i].type.relationColor;
            Gizmos.DrawLine(transform.position, relations[i].other.transform.position);
        }
    }
}
