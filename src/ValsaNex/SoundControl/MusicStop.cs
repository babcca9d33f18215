/*
 * Stops whatever plays at its depth, using its fade setting, either on Awake when stopOnAwake is
 * set or whenever StopMusic is called.
 */
using UnityEngine;

namespace ValsaNex.SoundControl
{
    public class MusicStop : MonoBehaviour
    {
        public int depth;
        public MusicCrossFadeTime crossFadeTime;

        public bool stopOnAwake = true;

        private void Awake()
        {
            if (stopOnAwake)
            {
                StopMusic();
            }
        }

        public void StopMusic()
        {
            MusicManager.StopMusic(depth, crossFadeTime);
        }
    }
}
