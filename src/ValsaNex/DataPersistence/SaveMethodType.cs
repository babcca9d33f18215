/*
 * Picks the save format, either JSON or binary, as an enumeration.
 */
namespace ValsaNex.DataPersistence
{
	public enum SaveMethodType { JSON, binary };
}
