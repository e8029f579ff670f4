/*
 * Sheet data that is tied to one assignment through AssignmentID.
 */
using System.Reflection;

namespace LORVAREL.Core.Materials.Assignments
{
	[Obfuscation( Exclude = true, ApplyToMembers = true )]
	public interface IAssignmentSheet : ISheetData, IDBObject
	{
		int AssignmentID { get; }
	}
}
