/*
 * Each frame, writes the local time as hours and minutes into one text and the seconds into the
 * other.
 */
using TMPro;
using UnityEngine;
using System;

public class MonolithClock : MonoBehaviour
{
    public TextMeshProUGUI hourMinutesText;
    public TextMeshProUGUI secondsText;

    public void Update()
    {
        hourMinutesText.text =
            DateTime.Now.ToString("HH:mm");

        secondsText.text =
            DateTime.Now.Second.ToString();
    }
}
