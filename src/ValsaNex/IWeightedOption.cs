/*
 * Option that decides its availability per caller and supplies a float weight.
 */
namespace ValsaNex
{
	public interface IWeightedOption
	{
		bool IsAnOption(object caller);
		float GetWeight();
	}
}
