using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace ValsaNex.SoundControl
{
    /// <summary>
    /// Plays Sounds on pooled SoundPlayer children, and keeps each mixer volume parameter's 0-1
    /// volume in PlayerPrefs so it lasts to the next launch.
    /// </summary>
    public class SoundManager : Singleton<SoundManager>
    {
        private static Dictionary<string, string> keyParameters = new Dictionary<string, string>();

        protected List<SoundPlayer> soundPlayers;

        protected override void Setup()
        {
            soundPlayers = new List<SoundPlayer>();
        }

        public static SoundPlayer Play(Sound sound)
        {
            SoundPlayer player = instance.GetSoundPlayer();
            player.Play(sound, 1f, 1f);
            return player;
        }

        /// <summary>
        /// A player is free once SoundPlayer.Stop has deactivated it; one is made when none is.
        /// </summary>
        protected SoundPlayer GetSoundPlayer()
        {
            for (int i = 0; i < soundPlayers.Count; i++)
            {
                if (soundPlayers[i] == null)
                {
                    soundPlayers.RemoveAt(i);
                    i--;
                }
                else if (!soundPlayers[i].gameObject.activeSelf)
                {
                    soundPlayers[i].gameObject.SetActive(true);
                    return soundPlayers[i];
                }
            }

            GameObject go = new GameObject("SoundPlayer");
            go.transform.parent = transform;
            SoundPlayer player = go.AddComponent<SoundPlayer>();
            soundPlayers.Add(player);
            return player;
        }

        public static string GetKey(AudioMixer mixer, string parameter)
        {
            string key = "SoundVolume_" + mixer.name + "_" + parameter;
            keyParameters[key] = parameter;
            return key;
        }

        /// <summary>
        /// The kept volume (1 when none was set), also put on the mixer so the mixer matches it.
        /// </summary>
        public static float GetVolumeByKey(AudioMixer mixer, string key)
        {
            float volume = PlayerPrefs.GetFloat(key, 1f);
            mixer.SetVolumeParameter(keyParameters[key], volume);
            return volume;
        }

        public static void SetVolume(AudioMixer mixer, string parameter, float volume)
        {
            PlayerPrefs.SetFloat(GetKey(mixer, parameter), volume);
            PlayerPrefs.Save();
            mixer.SetVolumeParameter(parameter, volume);
        }
    }
}
