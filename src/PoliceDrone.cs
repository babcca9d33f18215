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
    /// While the target stays in range, another disconnect is scheduled every frame, so several can
    /// fire in a row.
    /// </summary>
    private void ScanForTarget()
    {
        if(Vector3.Distance(transform.position, currentConnectedPedestrian.position) < scanRadius)
        {
            alertEffect.SetActive(true);
            // Gives the player one second of warning before the connection is cut.
            Invoke("DisconnectConnection", 1);
        }
    }

    public void  DisconnectConnection()
    {
        alertEffect.SetActive(false);
        HackInterface.instance.Disconnect();
    }
}
