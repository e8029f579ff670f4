/*
 * Value kinds a tag can hold, including decimal and geolocation.
 */
namespace LORVAREL.Core.Materials.Phone
{
	public enum TagType
	{
		None,
		String,
		Bool,
		Int,
		Decimal,
		Geolocation
	}
}
