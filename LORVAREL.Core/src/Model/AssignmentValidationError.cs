/*
 * Result codes of assignment validation, with None as the zero value, followed by name, break,
 * work, disposal and tool codes.
 */
namespace LORVAREL.Core.Model
{
	public enum AssignmentValidationError
	{
		None,
		CustomerNoName,
		EmployeeNoName,
		TooMuchWorkAndBreaks,
		BreakOutOfBounds,
		WorkTooLong,
		BreakCollision,
		BreakNotLongEnough9,
		BreakNotLongEnough6,
		WorkNotCompletelyListed,
		NoDisposalLocation,
		NoBagsButDisposalLocation,
		NegativeDisposalBags,
		ToolsNotConfirmed
	};
}
