/*
 * Serializable fade setting turned into seconds by value: -1 means use the default, the stored
 * number when custom, and 0 when instant.
 */
using System;
using UnityEngine;

namespace ValsaNex.SoundControl
{
    [Serializable]
    public class MusicCrossFadeTime
    {
        public MusicCrossFadeTimeType type;

        /// <summary>
        /// MusicPlayer also treats a negative custom value as the default, because it only accepts
        /// values of 0 or more.
        /// </summary>
        [SerializeField] protected float _value = 1f;

        public float value
        {
            get
            {
                switch (type)
                {
                    case MusicCrossFadeTimeType.defaultValue:
                        return -1f;
                    case MusicCrossFadeTimeType.customValue:
                        return _value;
                    case MusicCrossFadeTimeType.instant:
                        return 0f;
                }
                // An enum value outside the three cases also falls back to the default.
                return -1f;
            }
        }
    }
}
