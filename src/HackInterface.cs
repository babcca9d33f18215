/*
 * Runs the hacking terminal as a singleton. Selecting a pedestrian subscribes to its messenger,
 * marks it and shows its name. Each message that pedestrian then receives is relayed as a new
 * flying package to HackerController. Console text is typed out one character at a time by a
 * coroutine, and a new print first completes any print in progress. Disconnect and the terminate
 * button unsubscribe and unmark the target and stop printing. The attack button reveals one of two
 * result objects based on the target's agenda.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using ValsaNex;
using UnityEngine.UI;

public class HackInterface : SingletonBehaviour<HackInterface>
{
    public TextMeshProUGUI targetNameTxt;
    public TextMeshProUGUI consoleTxt;
    public ScrollRect scrollview;
    public float printDelay;
    public AudioSource terminateAudioSource;

    public FlyingMessagePackage flyingMessagePrefab;

    private bool isPrinting;

    private bool allowPrinting = false;

    /// <summary>
    /// consoleSnapshot holds the console text from before the current print, and textToPrint holds
    /// the full message. Together they let an interrupted print be finished instantly.
    /// </summary>
    private string consoleSnapshot;
    private string textToPrint;
    private int printCounter = 0;

    public PedestrianIdentity lastIdentity { get; private set; }

    public GameObject attackObj;
    public GameObject goodObj;
    public GameObject badObj;

    private PedestrianMessenger lastMessenger;

    private bool targetSelected;

    private void Start()
    {
        lastMessenger = null;
    }

    private void OnDestroy()
    {
        StopAllCoroutines();

        // Resets the inherited _instance when this object is destroyed.
        _instance = null;
    }


    public void ConnectTarget(string targetName)
    {
        ClearConsole();

        targetNameTxt.text = targetName;
        // Printing is enabled only here, which TargetSelected reaches, and Disconnect turns it off
        // again.
        allowPrinting = true;
    }

    public void ConsolePrintTest()
    {
        ConsolePrint("I pooped in my pants...\n");
    }

    public void ConsolePrint(string newMessage)
    {
        if (!allowPrinting) return;
        if (isPrinting)
        {
            // The interrupted print is completed at once from the snapshot plus its whole message.
            // The coroutine is then stopped before the next print starts.
            consoleTxt.text = consoleSnapshot + textToPrint;
            StopAllCoroutines();
        }
        consoleSnapshot = consoleTxt.text;
        textToPrint = newMessage;
        StartCoroutine(PrintConsoleText(newMessage));
    }

    private IEnumerator PrintConsoleText(string text)
    {
        isPrinting = true;
        printCounter = 0;
        // Each character waits printDelay seconds, so 20 characters take about 20 × printDelay.
        // The scroll view is pinned to the bottom after every character.
        while (printCounter < text.Length)
        {
            consoleTxt.text += text[printCounter];
            scrollview.verticalNormalizedPosition = 0.0f;
            printCounter++;
            yield return new WaitForSeconds(printDelay);
        }

        isPrinting = false;
        printCounter = 0;
        yield return null;
    }

    public void Disconnect()
    {
        // targetSelected is set only after TargetSelected assigns lastMessenger, so the lines
        // below run with a messenger.
        if (!targetSelected) return;
        targetSelected = false;
        targetNameTxt.text = string.Empty;
        allowPrinting = false;
        lastMessenger.onMessageReceived -= LastMessenger_onMessageReceived;
        lastMessenger.transform.GetComponent<PedestrianSelectable>().SetMark(false);
        // Stops any print in progress, leaving the characters typed so far in the console.
        StopAllCoroutines();
    }

    public void ClearConsole()
    {
        consoleTxt.text = string.Empty;
        consoleSnapshot = string.Empty;
        textToPrint = string.Empty;
    }

    public void OnTerminateButtonClick()
    {
        Disconnect();
        // The sound plays even when Disconnect returned early because no target was selected.
        terminateAudioSource.PlayOneShot(terminateAudioSource.clip);
    }

    public void OnAttackButtonClick()
    {
        // Has no effect while no target is connected.
        if (!targetSelected || lastMessenger == null || lastMessenger.identity == null) return;
        bool isEvil = lastMessenger.identity.agenda.isEvil;
        attackObj.SetActive(true);
        // goodObj is shown for an evil target and badObj otherwise, both alongside attackObj.
        goodObj.SetActive(isEvil);
        badObj.SetActive(!isEvil);
    }

    public void TargetSelected(PedestrianIdentity identity)
    {
        // The implicit bool check updates lastIdentity only for a non-null, non-destroyed
        // identity.
        if (identity)
            lastIdentity = identity;

        // Unsubscribes and unmarks the previous target first, so at most one messenger relays to
        // this interface.
        if (lastMessenger != null)
        {
            lastMessenger.onMessageReceived -= LastMessenger_onMessageReceived;
            lastMessenger.transform.GetComponent<PedestrianSelectable>().SetMark(false);
        }

        lastMessenger = identity.transform.GetComponent<PedestrianMessenger>();
        lastMessenger.onMessageReceived += LastMessenger_onMessageReceived;
        lastMessenger.transform.GetComponent<PedestrianSelectable>().SetMark(true);
        // ConnectTarget clears the console and re-enables printing before targetSelected is set.
        ConnectTarget(identity.firstName + " " + identity.lastName);
        targetSelected = true;
    }

    private void LastMessenger_onMessageReceived(FlyingMessagePackage package)
    {
        // The relay spawns at the selected pedestrian and flies from its messagePoint to
        // HackerController. It keeps the original sender identity, message and messageColor.
        FlyingMessagePackage newPackage = Instantiate<FlyingMessagePackage>(flyingMessagePrefab, lastMessenger.transform.position, Quaternion.identity);
        newPackage.messageColor = package.messageColor;
        newPackage.StartPackage(lastMessenger.messagePoint, package.originIdentity, HackerController.instance, package.message);
    }

    public Transform GetCurrentTargetTransform()
    {
        if (targetSelected && lastMessenger != null)
        {
            return lastMessenger.gameObject.transform;
        }
        return null;
    }
}
