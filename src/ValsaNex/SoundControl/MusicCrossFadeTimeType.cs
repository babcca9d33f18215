/*
 * Chooses music crossfade timing: the default duration, a custom value, or instant.
 */
namespace ValsaNex.SoundControl
{
	public enum MusicCrossFadeTimeType { defaultValue, customValue, instant };
}
