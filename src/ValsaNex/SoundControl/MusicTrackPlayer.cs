/*
 * Manages one depth slot: which track is active, and the MusicPlayers, one per layer, sounding it
 * or still fading out from earlier tracks. PlayMusic reuses players already on the new track, gets
 * more from MusicManager as needed, plays each with its layer flag and stops all others. A stopped
 * player removes itself through RemovePlayer when its fade ends. inUse stays true while any player
 * remains, so MusicManager does not hand out a slot whose old track is still fading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValsaNex.SoundControl
{
    [Serializable]
    public class MusicTrackPlayer
    {
        protected MusicManager musicManager;

        public int depth { get; protected set; }
        public MusicTrack activeTrack { get; protected set; }

        public List<MusicPlayer> players { get; protected set; }

        public bool inUse
        {
            get
            {
                if(activeTrack != null)
                {
                    return true;
                }
                return players.Count > 0;
            }
        }

        public MusicTrackPlayer (int depth, MusicManager musicManager)
        {
            this.depth = depth;
            this.musicManager = musicManager;
            players = new List<MusicPlayer>();
        }

        public void PlayMusic(MusicTrack track, List<bool> activeLayers, MusicCrossFadeTime crossFadeTime = null)
        {
            // A reused free slot takes the new track's depth here.
            depth = track.depth;

            // Replaying the active track without layer flags leaves it playing untouched.
            if (activeTrack == track && activeLayers == null)
            {
                return;
            }

            if(activeLayers == null)
            {
                activeLayers = track.defaultActiveLayers;
            }

            activeTrack = track;

            //Collect existing players, that are playing this track
            List<MusicPlayer> activePlayers = new List<MusicPlayer>();
            // Players stopped but still fading out keep their track. Replaying that track gathers
            // them again and fades them back up.
            for(int i = 0; i < players.Count; i++)
            {
                if(players[i].track == activeTrack)
                {
                    activePlayers.Add(players[i]);
                }
            }

            //Create missing players
            int layerCount = activeTrack.singleLayer ? 1 : activeTrack.musicLayers.Count;
            while(activePlayers.Count < layerCount)
            {
                MusicPlayer p = musicManager.GetMusicPlayer();
                activePlayers.Add(p);
                players.Add(p);
            }

            //Play on players
            for(int i = 0; i < activePlayers.Count; i++)
            {
                bool active = activeTrack.singleLayer ? true : activeLayers[i];
                activePlayers[i].Play(activeTrack, i, active, crossFadeTime);
            }

            //Stop all other players
            for(int i = players.Count - 1; i >= 0; i--)
            {
                if(players[i].track != activeTrack)
                {
                    players[i].Stop(RemovePlayer, crossFadeTime);
                }
            }
        }

        public bool GetMusicLayerActive(int layer)
        {
            if (activeTrack.singleLayer)
            {
                // A single-layer track ignores the layer index and reports whether the slot is in
                // use.
                return inUse;
            }

            //Locate active layer
            for(int i = 0; i < players.Count; i++)
            {
                if(players[i].track == activeTrack && players[i].musicLayer == layer)
                {
                    return players[i].layerActive;
                }
            }
            return false;
        }

        public void SetMusicLayer(int layer, bool active, MusicCrossFadeTime crossFadeTime = null)
        {
            if (activeTrack.singleLayer)
            {
                return;
            }

            //Locate layer to set active
            for (int i = 0; i < players.Count; i++)
            {
                // Only the first matching player is changed; an index no player has does nothing.
                if (players[i].track == activeTrack && players[i].musicLayer == layer)
                {
                    players[i].SetLayerActive(active, crossFadeTime);
                    return;
                }
            }
        }

        public void SetMusicLayerFill(int layer, MusicCrossFadeTime crossFadeTime = null)
        {
            if(activeTrack.singleLayer)
            {
                return;
            }

            for(int i = 0; i < players.Count; i++)
            {
                if(players[i].track == activeTrack)
                {
                    // E.g. layer 1 on 4 layers turns 0 and 1 on, and 2 and 3 off.
                    players[i].SetLayerActive(players[i].musicLayer <= layer, crossFadeTime);
                }
            }
        }

        public void StopMusic(MusicCrossFadeTime crossFadeTime = null)
        {
            // Cleared first, so GetPlayerWithTrack no longer finds this slot while its players
            // fade out.
            activeTrack = null;
            for(int i = players.Count - 1; i >= 0; i--)
            {
                players[i].Stop(RemovePlayer, crossFadeTime);
            }
        }

        protected void RemovePlayer(MusicPlayer player)
        {
            players.Remove(player);
        }
    }
}
