namespace LORVAREL.Core.Util
{
	/// <summary>
	/// Represents a directory in the file system.
	/// Used to identify a directory in which the prgram shall do file operations.
	/// </summary>
	public enum StorageDirectory
	{
		/// <summary>
		/// Values are implicit, starting at Temp = 0.
		/// </summary>
		Temp,
		OfficeRoot,
		UserData,

		AbsenceRoot,
		AssignmentRoot,
		Backup,
		BlankAssignment,
		Blueprint,
		Claire,
		Newsfeed,
		Receipt
	}
}
