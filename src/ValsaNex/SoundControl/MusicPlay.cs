/*
 * Starts a configured music track with a cross-fade time, automatically in Awake unless
 * playOnAwake is cleared.
 */
using UnityEngine;

namespace ValsaNex.SoundControl
{
    public class MusicPlay : MonoBehaviour
    {
        public MusicTrack track;
		public MusicCrossFadeTime crossFadeTime;
		
		public bool playOnAwake = true;
		
		void Awake()
		{
                if(playOnAwake == true){
					PlayMusic();
                }
		}
		
		public void PlayMusic()
		{
			// The track must be assigned before this runs, since it is dereferenced here.
			track.Play(crossFadeTime);
		}
    }
}
