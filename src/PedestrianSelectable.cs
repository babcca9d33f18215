/*
 * Makes a pedestrian selectable. Starting an interaction reports the identity on the collider's
 * parent to the hack interface as the selected target. Marking shows a visual and spawns one
 * connection per relation, from this pedestrian's message point to the related pedestrian's, in
 * the relation's color; unmarking flags those connections as deactivated.
 */
using UnityEngine;
using System.Collections.Generic;
using ValsaNex;
using ValsaNex.InputControl;

public class PedestrianSelectable : InputInteractable
{
    protected PedestrianIdentity identity;

    public GameObject MarkVisual;
    public BoxCollider2D selectionCollider;

    public ConstantConnection relationConnectionPrefab;
    protected List<ConstantConnection> connections;

    bool marked;

    private void Awake()
    {
        identity = gameObject.GetComponent<PedestrianIdentity>();
        interactCollider = selectionCollider;
        AwakeTouchListener(); // yo make sure to also call the base class's awake function (when they have one)
    }

    protected override void InteractionStart()
    {
        base.InteractionStart();

        // Looks the identity up on the collider's parent rather than using the cached identity, so
        // the collider must sit one level below a PedestrianIdentity.
        HackInterface.instance.TargetSelected(
            interactCollider.transform.parent
                .gameObject.GetComponent<PedestrianIdentity>()
        );

        Debug.Log("interaction start:" + interactCollider.transform.parent.gameObject.GetComponent<PedestrianIdentity>().firstName);
    }

    public void SetMark(bool mark)
    {
        // Only a change of mark acts: marking twice creates no duplicate connections, and
        // unmarking an unmarked pedestrian just hides the visual.
        if (!marked && mark)
        {
            // start marking
            connections = new List<ConstantConnection>();

            for (int i = 0; i < identity.relations.Count; i++)
            {
                ConstantConnection connection = Instantiate(relationConnectionPrefab);
                connection.StartConnection(
                    identity.messenger.messagePoint,
                    identity.relations[i].other.messenger.messagePoint,
                    identity.relations[i].type.relationColor);
                connections.Add(connection);
            }
        }
        else if (marked && !mark)
        {
            // remove marking
            if (connections != null)
            {
                for (int i = 0; i < connections.Count; i++)
                {
                    // Connections are flagged here, not destroyed; the list is kept until the next
                    // marking replaces it.
                    connections[i].deactivated = true;
                }
            }
        }

        MarkVisual.SetActive(mark);
        marked = mark;
    }
}
