/*
 * Holds one side of a two-person conversation and paces its messages. Each message is marked
 * byOwner, and each side sends only the messages whose mark matches its isOwner. A side chains its
 * own consecutive messages after a write delay, and after receiving the other side's package it
 * waits read time plus write time before replying. Once the step index passes the last message,
 * both sides end, and after trueConvoDeleteTime each side removes itself from its messenger.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ValsaNex;

[Serializable]
public class PedestrianRunningConvo
{
    public PedestrianConversation activeConversation;
    public List<string> activeConvoMessages;
    public List<FlyingMessagePackage> waitingForPackage { get; protected set; }
    public PedestrianRunningConvo otherHandler;
    public PedestrianMessenger messenger { get; set; }
    public bool isOwner;
    protected int convoStepIndex;
    public TimerValue convoNextMessageTimer;
    public TimerValue convoTrueDeleteTimer;
    public Color convoColor;
    protected bool isDone;

    public void SetupConversation(PedestrianMessenger pedestrianMessenger, PedestrianConversation newConvo, List<string> convoMessages, bool owner)
    {
        messenger = pedestrianMessenger;
        activeConversation = newConvo;
        activeConvoMessages = convoMessages;
        isOwner = owner;

        waitingForPackage = new List<FlyingMessagePackage>();
        convoNextMessageTimer = (new TimerValue());
        convoTrueDeleteTimer = (new TimerValue());
    }

    public void Play(PedestrianRunningConvo otherConvo)
    {
        otherHandler = otherConvo;

        convoStepIndex = 0;

        // Only the side whose role matches the first message starts sending; the other side waits
        // for a package.
        if (activeConversation.messages[0].byOwner == isOwner)
        {
            SendNextConversationMessage();
        }
    }

    public void Update(float deltaTime)
    {
        convoNextMessageTimer.Update(Time.deltaTime);
        convoTrueDeleteTimer.Update(Time.deltaTime);
    }

    protected void SendNextConversationMessage()
    {
        SendActualMessage();

        convoStepIndex++;
        // The next message is queued only when it also belongs to this side; otherwise this side
        // waits for a reply. Example: a random wait of 1 plus 20 characters at 0.1 gives a delay
        // of 3 seconds.
        if (convoStepIndex < activeConvoMessages.Count && activeConversation.messages[convoStepIndex].byOwner == isOwner)
        {
            float timeToWait = messenger.messageRandomWaitTime.value + (activeConvoMessages[convoStepIndex].Length * messenger.writeCharacterTime);
            convoNextMessageTimer.Run(timeToWait, SendNextConversationMessage, false);
        }
        else if (convoStepIndex >= activeConvoMessages.Count)
        {
            EndConversation();
        }
    }

    protected void SendActualMessage()
    {
        FlyingMessagePackage message = (UnityEngine.Object.Instantiate(messenger.messagePrefab, messenger.transform.position, Quaternion.identity));
        message.packageColor = convoColor;
        message.messageColor = convoColor;
        message.StartPackage(messenger.messagePoint, messenger.identity, otherHandler.messenger, activeConvoMessages[convoStepIndex]);
        // Registered on the other side so its messenger can route the package to that side's
        // conversation.
        otherHandler.waitingForPackage.Add(message);
        messenger.MessageWasSent(message);
    }

    public void ReceiveConversationMessage(FlyingMessagePackage packet)
    {
        if (waitingForPackage.Contains(packet))
        {
            waitingForPackage.Remove(packet);
            convoStepIndex++;

            if (convoStepIndex < activeConvoMessages.Count && activeConversation.messages[convoStepIndex].byOwner == isOwner)
            {
                // Example: reading a 10-character message at 0.05 takes 0.5, then comes the random
                // wait, then writing a 20-character reply at 0.1 takes 2.
                float timeToWait = (activeConvoMessages[convoStepIndex - 1].Length * messenger.readCharacterTime);
                timeToWait += messenger.messageRandomWaitTime.value;
                timeToWait += (activeConvoMessages[convoStepIndex].Length * messenger.writeCharacterTime);

                convoNextMessageTimer.Run(timeToWait, SendNextConversationMessage, false);
            }
            else if (convoStepIndex >= activeConvoMessages.Count)
            {
                EndConversation();
            }
        }
    }

    protected void EndConversation()
    {
        // The isDone flag stops the two sides from calling each other's EndConversation without
        // end.
        if (!isDone)
        {
            convoTrueDeleteTimer.Run(messenger.trueConvoDeleteTime, TrueDeleteConvo, false);
            isDone = true;
            otherHandler.EndConversation();
        }
    }

    protected void TrueDeleteConvo()
    {
        messenger.ConversationEnded(this);
    }
}
