/*
 * Reasons a call ended; none is 0 and the rest count upward from 1.
 */
using System.Reflection;

namespace LORVAREL.Core.Materials.Phone
{
	[Obfuscation( ApplyToMembers = true, Exclude = true, Feature = "MembersOnly" )]
	public enum HangupCause
	{
		none = 0,
		normalClearing,
		busy,
		cancel,
		noAnswer,
		congestion,
		chanunavail,
		notFound,
		forwarded
	}
}
