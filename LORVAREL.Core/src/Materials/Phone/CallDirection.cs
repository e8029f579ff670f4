/*
 * Call direction; in_ is an alias that shares IN's value, 0.
 */
using System.Reflection;

namespace LORVAREL.Core.Materials.Phone
{
	[Obfuscation( ApplyToMembers = true, Exclude = true, Feature = "MembersOnly" )]
	public enum CallDirection
	{
		IN = 0,
		OUT = 1,
		in_ = IN,
	}
}
