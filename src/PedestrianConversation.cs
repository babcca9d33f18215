/*
 * Asset holding a scripted conversation. It has an ordered list of lines, each flagged by whether
 * the owner speaks it, plus convoParams strings and a sameMeeting flag.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Pedestrians/Conversation")]
public class PedestrianConversation : ScriptableObject
{
    [System.Serializable]
    public class Message
    {
        public bool byOwner;
        [TextArea]
        public string message;
    }

    public List<string> convoParams;
    public bool sameMeeting;
    public List<Message> messages;
}
