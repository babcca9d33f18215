/*
 * Watches the hacker's current target. While a target is connected and closer than scanRadius, the
 * drone shows an alert and disconnects it after one second, unless the target leaves range first.
 */
using UnityEngine;

public class PoliceDrone : MonoBehaviour
{
    public Transform playerLocation;
    private Transform currentConnectedPedestrian;
    public float scanRadius;

    public GameObject alertEffect;

    private void Update()
    {
        currentConnectedPedestrian = HackInterface.instance.GetCurrentTargetTransform();

        if(currentConnectedPedestrian != null)
        {
            ScanForTarget();
        }
    }
    /// <summary>
    /// The alert shows while a disconnect is pending, so one is scheduled per alert, and leaving
    /// range calls it off.
    /// </summary>
    private void ScanForTarget()
    {
        // The comparison is strict, so a target exactly at the radius counts as out of range.
        if(Vector3.Distance(transform.position, currentConnectedPedestrian.position) < scanRadius)
        {
            if (!alertEffect.activeSelf)
            {
                alertEffect.SetActive(true);
                Invoke("DisconnectConnection", 1);
            }
        }
        else if (alertEffect.activeSelf)
        {
            alertEffect.SetActive(false);
            CancelInvoke("DisconnectConnection");
        }
    }

    /// <summary>
    /// Hiding the alert means a target still in range gets a fresh alert and a new one-second
    /// countdown on the next frame.
    /// </summary>
    public void  DisconnectConnection()
    {
        alertEffect.SetActive(false);
        HackInterface.instance.Disconnect();
    }
}
