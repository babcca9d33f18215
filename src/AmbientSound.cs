/*
 * Each frame eases the audio source's volume toward desiredVolume, changing it by at most
 * volumeSpeed per second.
 */
using UnityEngine;

public class AmbientSound : MonoBehaviour
{
    public AudioSource source;
    public float desiredVolume;

    public float volumeSpeed;

    void Update()
    {
        if (source.volume != desiredVolume)
            source.volume = Mathf.MoveTowards(source.volume, desiredVolume, volumeSpeed * Time.deltaTime);
    }
}
