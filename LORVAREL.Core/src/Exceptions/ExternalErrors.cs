namespace LORVAREL.Core.Exceptions {
	/// <summary>
	/// Server-side codes; the groups follow their leading digits and must match the codes the
	/// server returns.
	/// </summary>
	public class ExternalErrors {
		//Generic error codes
		//Argument exception
		public const int GenericArgumentException = 1040000;

		//Access denied exception
		public const int AccessDenied = 1040001;

		//Assignments errors
		//AssignmentTooOldException
		public const int AssignmentTooOld = 1040321;

		//Office not found exception
		public const int OfficeNotFound = 1040401;

		//Assignment not found exception
		public const int AssignmentNotFound = 1040421;

		//TeamAssignmentNotFoundException
		public const int TeamAssignmentNotFound = 1040422;

		//AssignmentCollisionException
		public const int AssignmentCollision = 1040423;

		//AssignmentSheetAlreadyUploadedException
		public const int AssignmentSheetAlreadyUploaded = 1040921;

		//Server errors
		public const int InvalidCouponCode = 1041021;

		//NoFileAttachedException
		public const int NoFileAttached = 1040091;

		//MySQL Error / DatabaseException
		public const int MySqlError = 1050022;

		//Generic server error / ServerFileSystemException
		public const int ServerFileSystemError = 1050099;

		//Analytics
		public const int ClaireError = 3050000;
		/// <summary>
		/// Analytics codes start with 3; the other external codes start with 1.
		/// </summary>
		public const int NoClaireForOffice = 3050001;
	}
}
