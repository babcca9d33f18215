/*
 * Singleton entry point for music. Static methods forward to instance methods that find or create
 * the MusicTrackPlayer for a track's depth and send play, stop and layer calls to it. Two reusable
 * sets are kept: MusicTrackPlayers, reused once no longer in use, and MusicPlayer GameObjects
 * under the manager, reused once inactive. Layer calls on a track that is not playing start the
 * track first. Setup has to have run before any static call, because every call reads the lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace ValsaNex.SoundControl
{
    public class MusicManager : Singleton<MusicManager, MusicConfig>
    {
        protected List<MusicTrackPlayer> musicTrackPlayers;
        protected List<MusicPlayer> musicPlayers;

        protected override void Setup()
        {
            musicTrackPlayers = new List<MusicTrackPlayer>();
            musicPlayers = new List<MusicPlayer>();

            base.Setup();
        }

        public static MusicTrackPlayer PlayMusic(MusicTrack track, List<bool> activeLayers, MusicCrossFadeTime crossFadeTime = null)
        {
            return instance.PlayMusicInternal(track, activeLayers, crossFadeTime);
        }

        protected MusicTrackPlayer PlayMusicInternal(MusicTrack track, List<bool> activeLayers, MusicCrossFadeTime crossFadeTime = null)
        {
            // The slot for the track's depth replaces whatever it plays, crossfading the old track
            // out.
            MusicTrackPlayer player = GetPlayerWithDepth(track.depth);
            player.PlayMusic(track, activeLayers, crossFadeTime);
            return player;
        }

        /// <summary>
        /// Every slot whose active track matches is stopped, not only the first.
        /// </summary>
        public static void StopMusic(MusicTrack track, MusicCrossFadeTime crossFadeTime = null)
        {
            //Stop all players with this track
            for (int i = 0; i < instance.musicTrackPlayers.Count; i++)
            {
                if (instance.musicTrackPlayers[i].activeTrack == track)
                {
                    instance.musicTrackPlayers[i].StopMusic(crossFadeTime);
                }
            }
        }

        public static void StopMusic(int depth, MusicCrossFadeTime crossFadeTime = null)
        {
            // If no slot has this depth, a free one or a new one is returned. It has no players,
            // so stopping it changes nothing audible.
            MusicTrackPlayer player = GetPlayerWithDepth(depth);
            player.StopMusic(crossFadeTime);
        }

        public static bool GetMusicLayerActive(MusicTrack track, int layer)
        {
            return instance.GetMusicLayerActiveInternal(track, layer);
        }

        protected bool GetMusicLayerActiveInternal(MusicTrack track, int layer)
        {
            MusicTrackPlayer player = GetPlayerWithTrack(track);
            if (player == null)
            {
                // A track that is not playing reports every layer as inactive.
                return false;
            }
            return player.GetMusicLayerActive(layer);
        }

        public static void SetMusicLayer(MusicTrack track, int layer, bool active, MusicCrossFadeTime crossFadeTime = null)
        {
            instance.SetMusicLayerInternal(track, layer, active, crossFadeTime);
        }

        protected void SetMusicLayerInternal(MusicTrack track, int layer, bool active, MusicCrossFadeTime crossFadeTime = null)
        {
            MusicTrackPlayer player = GetPlayerWithTrack(track);

            //If no music player exists with this track, create one
            if (player == null)
            {
                // The track starts with its default layers before the requested layer is set on
                // top.
                player = PlayMusicInternal(track, track.defaultActiveLayers, crossFadeTime);
            }

            player.SetMusicLayer(layer, active, crossFadeTime);
        }

        public static void SetMusicLayerFill(MusicTrack track, int layer, MusicCrossFadeTime crossFadeTime = null)
        {
            instance.SetMusicLayerFillInternal(track, layer, crossFadeTime);
        }

        protected void SetMusicLayerFillInternal(MusicTrack track, int layer, MusicCrossFadeTime crossFadeTime = null)
        {
            MusicTrackPlayer player = GetPlayerWithTrack(track);

            //If no music player exists with this track, create one
            if (player == null)
            {
                // Builds a list with layers 0 to layer on, e.g. layer 1 of 4 gives [true, true,
                // false, false]. A single-layer track gets an empty list, which MusicTrackPlayer
                // never indexes for such tracks.
                List<bool> activeLayers = new List<bool>();
                if (!track.singleLayer)
                {
                    for (int i = 0; i < track.musicLayers.Count; i++)
                    {
                        activeLayers.Add(i <= layer);
                    }
                }
                player = PlayMusicInternal(track, activeLayers, crossFadeTime);
                // The starting list already matches the fill, so no further call is needed.
                return;
            }

            player.SetMusicLayerFill(layer, crossFadeTime);
        }

        public static MusicTrackPlayer GetPlayerWithDepth(int depth)
        {
            return instance.GetPlayerWithDepthInternal(depth);
        }

        /// <summary>
        /// An exact depth match wins, even if a free slot came earlier in the list. Otherwise the
        /// last free slot seen is returned, keeping its old depth until PlayMusic sets it. E.g.
        /// slots at depth 0 (busy) and 2 (free), asked for 1, return the depth-2 slot.
        /// </summary>
        protected MusicTrackPlayer GetPlayerWithDepthInternal(int depth)
        {
            MusicTrackPlayer freePlayer = null;
            for (int i = 0; i < musicTrackPlayers.Count; i++)
            {
                if (musicTrackPlayers[i].depth == depth)
                {
                    return musicTrackPlayers[i];
                }
                if (!musicTrackPlayers[i].inUse)
                {
                    freePlayer = musicTrackPlayers[i];
                }
            }

            if (freePlayer == null)
            {
                freePlayer = new MusicTrackPlayer(depth, this);
                musicTrackPlayers.Add(freePlayer);
            }

            return freePlayer;
        }

        public static MusicTrackPlayer GetPlayerWithTrack(MusicTrack track)
        {
            return instance.GetPlayerWithTrackInternal(track);
        }

        /// <summary>
        /// After StopMusic a slot's active track is null, so a track still fading out is not found
        /// here.
        /// </summary>
        protected MusicTrackPlayer GetPlayerWithTrackInternal(MusicTrack track)
        {
            for (int i = 0; i < musicTrackPlayers.Count; i++)
            {
                if (musicTrackPlayers[i].activeTrack == track)
                {
                    return musicTrackPlayers[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Reuses the first inactive player; MusicPlayer deactivates itself when its stop
        /// completes, which makes it available again.
        /// </summary>
        public MusicPlayer GetMusicPlayer()
        {
            for (int i = 0; i < musicPlayers.Count; i++)
            {
                if (!musicPlayers[i].gameObject.activeSelf)
                {
                    musicPlayers[i].gameObject.SetActive(true);
                    return musicPlayers[i];
                }
            }

            //Create if not exists
            GameObject go = new GameObject("MusicPlayer");
            // New players are children of the manager's object.
            go.transform.parent = transform;
            MusicPlayer p = go.AddComponent<MusicPlayer>();
            musicPlayers.Add(p);
            return p;
        }
    }
}
