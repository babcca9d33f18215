/*
 * Enumerates two follow modes, instant and smooth, using lowercase member names.
 */
namespace DorsaNix
{
	public enum follow { instant, smooth }
}
