/*
 * Says whether a chain of tweens runs sequentially or in parallel.
 */
namespace ValsaNex.TweenChains
{
	public enum TweenChainType { sequential, parallel };
}
