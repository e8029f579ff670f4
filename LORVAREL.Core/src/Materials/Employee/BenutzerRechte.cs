/*
 * User rights values: VOID is zero and AlleStandorte is 0x01.
 */
using System.Reflection;

namespace LORVAREL.Core.Materials.Employee
{
	[Obfuscation( ApplyToMembers = true, Exclude = true, Feature = "MembersOnly" )]
	public enum BenutzerRechte
	{
		VOID = 0x00,
		AlleStandorte = 0x01,
	}
}
