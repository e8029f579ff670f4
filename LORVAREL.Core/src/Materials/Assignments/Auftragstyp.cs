using System.Reflection;

namespace LORVAREL.Core.Materials.Assignments
{
	[Obfuscation( Exclude = true, ApplyToMembers = true, Feature = "MembersOnly" )]
	public enum Auftragstyp
	{
		/// <summary>
		/// Values are explicit, so they stay stable when members are reordered.
		/// </summary>
		Arbeit = 0,
		Besichtigung = 1,
		Travel = 2,
		Disposal = 3,
		/// <summary>
		/// A work assignment as created by CreateAssignment, which the server stores as "Arbeit".
		/// </summary>
		Einsatz = Arbeit,
	}
}
