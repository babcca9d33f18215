/*
 * Flips layer 1 on or off. With a track set, it goes through the track, which starts it with its
 * default layers if it is not playing; with no track, it acts on the slot at depth.
 */
using UnityEngine;

namespace ValsaNex.SoundControl
{
    public class ToggleMusicLayer : MonoBehaviour
    {
        public MusicTrack track;
        public MusicCrossFadeTime crossFadeTime;
        public int depth;

        public void ToggleMusic()
        {
            if (track != null)
            {
                // A track that is not playing reads as inactive, so it is started and layer 1 is
                // turned on.
                track.SetMusicLayer(1, !track.GetMusicLayerActive(1), crossFadeTime);
            }
            else
            {
                // GetPlayerWithDepth returns an existing or a newly created player, never null.
                MusicTrackPlayer player = MusicManager.GetPlayerWithDepth(depth);
                if (player != null)
                {
                    player.SetMusicLayer(1, !player.GetMusicLayerActive(1), crossFadeTime);
                }
            }
        }
    }
}
