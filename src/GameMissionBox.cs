/*
 * Fills the mission text's {0} to {3} placeholders with the evil agenda's time, place, reason and
 * the meeting partner's full name. If the agenda is still null on enable, it subscribes to
 * onSetupComplete and fills the text then.
 */
using UnityEngine;
using TMPro;

public class GameMissionBox : MonoBehaviour
{
    public PedestrianSpawner spawner;
    public TextMeshProUGUI text;

    private void OnEnable()
    {
        if (spawner.evilAgenda == null)
        {
            spawner.onSetupComplete += SetMissionValues;
            return;
        }
        SetMissionValues();
    }

    protected void SetMissionValues()
    {
        // After the first fill no placeholders remain, so later calls leave the text unchanged.
        text.text = text.text.Replace("{0}", spawner.evilAgenda.time);
        text.text = text.text.Replace("{1}", spawner.evilAgenda.place);
        text.text = text.text.Replace("{2}", spawner.evilAgenda.reason);
        text.text = text.text.Replace("{3}", spawner.evilAgenda.meetingWho.identity.firstName + " " + spawner.evilAgenda.meetingWho.identity.lastName);
    }
}
