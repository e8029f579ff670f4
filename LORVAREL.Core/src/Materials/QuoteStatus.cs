/*
 * Quote states, stored with implicit values from Pending as 0 to Declined as 5.
 */
using System.Reflection;

namespace LORVAREL.Core.Materials
{
	[Obfuscation( ApplyToMembers = true, Exclude = true, Feature = "MembersOnly" )]
	public enum QuoteStatus
	{
		Pending,
		Send,
		Accepted,
		Accepted_Execution,
		Accepted_Done,
		Declined
	}
}
