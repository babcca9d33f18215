/*
 * Enabling this object starts the spawner's gradual reveal of pedestrians.
 */
using UnityEngine;

public class StartPeopleSpawning : MonoBehaviour
{
    public PedestrianSpawner spawner;

    private void OnEnable()
    {
        spawner.startShowing = true;
    }
}
