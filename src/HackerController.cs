/*
 * Receives flying messages and prints each one to the hack console, prefixed with the sender's
 * first name in the message's color. It also reports its own position as the target.
 */
using UnityEngine;

public class HackerController : ValsaNex.SingletonBehaviour<HackerController>, IFlyingMessageReceiver
{
    public FlyingMessagePackage package;

    public void OnMessageReceived(FlyingMessagePackage message)
    {
        Color32 display = message.messageColor;
        // Builds a hex color from red, green and blue only, dropping alpha; for example, (255,
        // 128, 0) gives #FF8000.
        string colCode = "#" + display.r.ToString("X2") + display.g.ToString("X2") + display.b.ToString("X2");

        string start = message.originIdentity.firstName + ":";
        // An arrow marks a sender who differs from the console's last identity.
        if (message.originIdentity != HackInterface.instance.lastIdentity)
        {
            start = "->" + start;
        }
        start = "<color=" + colCode + ">" + start + "</color>";

        // append message
        HackInterface.instance.ConsolePrint(
            start + " "
            + message.message
            + "\n\n"
        );
    }

    public Vector3 GetTargetPosition()
    {
        return transform.position;
    }

    private void OnDestroy()
    {
        // Clears the shared instance field when this object is destroyed.
        _instance = null;
    }
}
