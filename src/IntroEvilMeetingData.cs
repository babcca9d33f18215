/*
 * Fills four labels with the evil agenda's time, place, reason and partner's full name each time
 * the object is enabled. evilAgenda must already be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroEvilMeetingData : MonoBehaviour
{
    public PedestrianSpawner spawner;
    public Text timeText;
    public Text placeText;
    public Text reasonText;
    public Text withWhoText;

    void OnEnable()
    {
        timeText.text = "Time: " + spawner.evilAgenda.time;
        placeText.text = "Place: " + spawner.evilAgenda.place;
        reasonText.text = "Reason: " + spawner.evilAgenda.reason;
        withWhoText.text = "With who: " + spawner.evilAgenda.meetingWho.identity.firstName + " " + spawner.evilAgenda.meetingWho.identity.lastName;
    }
}
