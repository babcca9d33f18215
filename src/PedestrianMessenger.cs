/*
 * Runs one pedestrian's side of message-bubble conversations with the people it has relations
 * with. A timer calls StartNewConversation, which picks a related pedestrian who has a usable
 * conversation and is not already talking with this one. The conversation's message templates are
 * filled from dotted parameter paths, and two linked PedestrianRunningConvo objects are created,
 * one on each messenger. The timer is stopped while a conversation runs and is restarted by
 * ConversationEnded or Update once none are left. Incoming packages go to the conversation waiting
 * for them, and both sent and accepted packages are reported through onMessageReceived.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ValsaNex;

public class PedestrianMessenger : MonoBehaviour, IFlyingMessageReceiver
{
    public RandomFloat conversationInterval;
    public TimerValue conversationTimer;
    public PedestrianIdentity identity { get; protected set; }
    public FlyingMessagePackage messagePrefab;
    public event Action<FlyingMessagePackage> onMessageReceived = (FlyingMessagePackage a) => { };

    /// <summary>
    /// Holds the conversations this pedestrian takes part in, whether it started them or is the
    /// other side.
    /// </summary>
    public List<PedestrianRunningConvo> activeConvos;
    public bool isRunningConversation
    {
        get
        {
            return activeConvos.Count > 0;
        }
    }

    public float trueConvoDeleteTime; // how long to wait for the message to be off the screen until another can be sent
    public RandomFloat messageRandomWaitTime; // how long to wait after recieving a message before sending another
    public float writeCharacterTime; // how long it takes to "write" one character in seconds (0.5 would mean "hello" takes 2.5 seconds)
    public float readCharacterTime; // how long it takes to "read" one characters in seconds (0.5 would mean "hello" takes 2.5 seconds)

    public Transform messagePoint;

    private void Awake()
    {
        identity = gameObject.GetComponent<PedestrianIdentity>();
        ResetConversationTimer();
    }

    /// <summary>
    /// Schedules StartNewConversation after a freshly rolled random interval.
    /// </summary>
    protected void ResetConversationTimer()
    {
        conversationTimer.Run(conversationInterval.value, StartNewConversation, false);
    }

    // do they have a new conversation to be had?
    protected void StartNewConversation()
    {
        // A relation qualifies when at least one of its type's conversations can fill every
        // parameter and no running conversation already involves that partner. If none qualify,
        // the timer is rearmed so the check repeats later.
        if (identity.relations.Count > 0)
        {
            List<PedestrianIdentity.Relation> options = new List<PedestrianIdentity.Relation>();
            for (int i = 0; i < identity.relations.Count; i++)
            {
                PedestrianIdentity.Relation relation = identity.relations[i];

                if (HasConversationForRelation(relation))
                {
                    if (!HasConvoWithRelation(relation.other))
                    {
                        // we're free to talk to this guy!
                        options.Add(relation);
                    }
                }
            }

            if (options.Count > 0)
            {
                PedestrianIdentity.Relation selected = options[UnityEngine.Random.Range(0, options.Count)];
                StartConversationWithRelation(selected);
                return;
            }
        }

        ResetConversationTimer();
    }

    /// <summary>
    /// Outside a meeting, the candidates are the relation type's conversations. During a meeting,
    /// they are the level's meeting conversations instead.
    /// </summary>
    public void StartConversationWithRelation(PedestrianIdentity.Relation relation)
    {
        List<PedestrianConversation> options = new List<PedestrianConversation>();

        // is this a meeting?
        if (!identity.agenda.hasMeeting)
        {
            for (int i = 0; i < relation.type.relationConversations.Count; i++)
            {
                PedestrianConversation convo = relation.type.relationConversations[i];

                if (ConversationPossible(relation, convo))
                {
                    options.Add(convo);
                }
            }
        }
        else
        {
            for (int i = 0; i < identity.levelSettings.possibleMeetings.meetingConvos.Count; i++)
            {
                PedestrianConversation convo = identity.levelSettings.possibleMeetings.meetingConvos[i];

                // A conversation flagged sameMeeting is used only with the person being met, and
                // an unflagged one only with anyone else.
                if (convo.sameMeeting == (relation.other == identity.agenda.meetingWho.identity))
                {
                    if (ConversationPossible(relation, convo))
                    {
                        options.Add(convo);
                    }
                }
            }
        }

        // In the meeting branch no conversation may fit even though HasConversationForRelation
        // passed, since that check only looks at relation conversations; a later attempt is made.
        if (options.Count == 0)
        {
            ResetConversationTimer();
            return;
        }
        PedestrianConversation chosenConvo = options[UnityEngine.Random.Range(0, options.Count)];


        StartConversation(relation, chosenConvo);
    }

    public bool HasConversationForRelation(PedestrianIdentity.Relation relation)
    {
        for (int i = 0; i < relation.type.relationConversations.Count; i++)
        {
            PedestrianConversation convo = relation.type.relationConversations[i];

            if (ConversationPossible(relation, convo))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Usable only when no converted parameter came back as "ERROR".
    /// </summary>
    protected bool ConversationPossible(PedestrianIdentity.Relation relation, PedestrianConversation convo)
    {
        List<string> fullConvoParams = ConvertConvoParams(relation, convo.convoParams);

        for (int v = 0; v < fullConvoParams.Count; v++)
        {
            if (fullConvoParams[v] == "ERROR")
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Each parameter is a dotted path. A first segment of "a" starts at this pedestrian and "b" at
    /// the partner, and the other one is excluded when following relations. Parameters with any
    /// other first segment are dropped. Example: ["a.name", "b.friend.lastname"] gives this
    /// pedestrian's first name, then the last name of a random friend of the partner other than
    /// this pedestrian.
    /// </summary>
    protected List<string> ConvertConvoParams(PedestrianIdentity.Relation relation, List<string> convoParams)
    {
        List<string> result = new List<string>();

        for (int v = 0; v < convoParams.Count; v++)
        {
            // The segment list is consumed in place by GetParamFromTargetIdentity.
            List<string> bits = new List<string>(convoParams[v].Split(
                                    '.'
                                ));

            if (bits[0] == "a" || bits[0] == "b")
            {
                PedestrianIdentity from = (bits[0] == "a" ? identity : relation.other);
                PedestrianIdentity notFrom = (bits[0] == "b" ? identity : relation.other);

                result.Add(GetParamFromTargetIdentity(from, notFrom, bits));
            }
        }

        return result;
    }

    /// <summary>
    /// Removes the leading segment and reads the next one. name, lastname and fullname come
    /// straight from the target. Any other segment is tried as a relation name on the target,
    /// excluding notTarget, and the search recurses into that relative with the remaining segments.
    /// Relatives are picked at random on each call, so the relative found while checking can differ
    /// from the one used in the final text.
    /// </summary>
    protected string GetParamFromTargetIdentity(PedestrianIdentity target, PedestrianIdentity notTarget, List<string> bits)
    {
        bits.RemoveAt(0); // remove the "a", "b", etc bit.

        string field = bits[0].ToLower();

        if (field == "name")
        {
            return target.firstName;
        }
        else if (field == "lastname")
        {
            return target.lastName;
        }
        else if (field == "fullname")
        {
            return (target.firstName + " " + target.lastName);
        }

        PedestrianIdentity.Relation linkedRelation = target.GetRandomRelationOfName(notTarget, field);
        if (linkedRelation != null)
        {
            return GetParamFromTargetIdentity(linkedRelation.other, target, bits);
        }

        // Reached only when the segment is not a relation name the target holds.
        if (field == "meeting")
        {
            if (bits.Count > 1 && target.agenda.hasMeeting)
            {
                bits.RemoveAt(0); // remove the "meeting" part
                switch (bits[0].ToLower())
                {
                    case "time": return target.agenda.time;
                    case "place": return target.agenda.place;
                    case "reason": return target.agenda.reason;
                    // "who" recurses into the meeting partner. Example: "a.meeting.who.name"
                    // leaves ["who","name"] here, and the recursion returns the partner's first
                    // name.
                    case "who": return GetParamFromTargetIdentity(target.agenda.meetingWho.identity, target, bits);
                }
            }
        }

        // Any path that cannot be resolved becomes "ERROR", which ConversationPossible treats as
        // unusable.
        return "ERROR";
    }

    // dont worry about this big method, its just for writing conversations
    protected void StartConversation(PedestrianIdentity.Relation other, PedestrianConversation newConvo)
    {
        // remove / reset cooldowns

        conversationTimer.Stop();

        // convert conversation params to the converted versions
        List<string> convoParams_thisSide = ConvertConvoParams(other, newConvo.convoParams);

        // Placeholders are replaced by index. Example: "Hi <0>" with parameters ["Sam"] becomes
        // "Hi Sam". The text is built once on the starting side and shared with the partner, so
        // both sides show the same words.
        List<string> newConvoMessages = new List<string>();

        for (int i = 0; i < newConvo.messages.Count; i++)
        {
            string msg = newConvo.messages[i].message;

            for (int v = 0; v < convoParams_thisSide.Count; v++)
            {
                msg = msg.Replace("<" + v + ">", convoParams_thisSide[v]);
            }
            newConvoMessages.Add(msg);
        }

        // The starting side is the owner and the partner's side is not. Colours are set before
        // Play because Play may send the first message immediately.
        PedestrianRunningConvo thisSide = CreateNewConversation(newConvo, newConvoMessages, true);
        PedestrianRunningConvo otherSide = other.other.messenger.CreateNewConversation(newConvo, newConvoMessages, false);
        thisSide.convoColor = other.type.relationColor;
        otherSide.convoColor = other.type.relationColor;

        thisSide.Play(otherSide);
        otherSide.Play(thisSide);
    }

    protected PedestrianRunningConvo CreateNewConversation(PedestrianConversation newConvo, List<string> convoMessages, bool owner)
    {
        if (activeConvos == null)
        {
            activeConvos = new List<PedestrianRunningConvo>();
        }

        PedestrianRunningConvo runningConvo = new PedestrianRunningConvo();
        runningConvo.SetupConversation(this, newConvo, convoMessages, owner);
        activeConvos.Add(runningConvo);
        return runningConvo;
    }

    /// <summary>
    /// Matches against the partner identity reached through each conversation's other handler.
    /// </summary>
    public bool HasConvoWithRelation(PedestrianIdentity identity)
    {
        if (activeConvos == null) { return false; }

        for (int i = 0; i < activeConvos.Count; i++)
        {
            if (activeConvos[i].otherHandler.messenger.identity == identity)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Advances the timer and every running conversation. If the messenger is idle and the timer
    /// has stopped, the timer is restarted.
    /// </summary>
    private void Update()
    {
        conversationTimer.Update(Time.deltaTime);

        for (int i = 0; i < activeConvos.Count; i++)
        {
            activeConvos[i].Update(Time.deltaTime);
        }

        if (activeConvos.Count == 0)
        {
            if (!conversationTimer.isRunning)
            {
                ResetConversationTimer();
            }
        }
    }

    /// <summary>
    /// Called by a running conversation after its delete delay; the timer restarts only once no
    /// conversations remain.
    /// </summary>
    public void ConversationEnded(PedestrianRunningConvo convo)
    {
        if (activeConvos.Contains(convo))
        {
            activeConvos.Remove(convo);
        }

        if (activeConvos.Count == 0)
        {
            ResetConversationTimer();
        }
    }

    public void MessageWasSent(FlyingMessagePackage package)
    {
        onMessageReceived(package);
    }

    /// <summary>
    /// Only packages registered in a conversation's waiting list are handled, and only the first
    /// matching conversation receives each one; other packages are ignored.
    /// </summary>
    public void OnMessageReceived(FlyingMessagePackage package)
    {
        if (activeConvos.Count > 0)
        {
            for (int i = 0; i < activeConvos.Count; i++)
            {
                if (activeConvos[i].waitingForPackage.Contains(package))
                {
                    activeConvos[i].ReceiveConversationMessage(package);
                    onMessageReceived(package);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Arriving messages fly to messagePoint.
    /// </summary>
    public Vector3 GetTargetPosition()
    {
        return messagePoint.position;
    }
}
