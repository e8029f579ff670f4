/*
 * Error codes used with ServerException that the client assigns itself, with generic codes in one
 * block and the assignment code in another.
 */
namespace LORVAREL.Core.Exceptions {
	public class InternalErrors {
		//Generic errors
		public const int WrongInput = 999;
		public const int InternalServerConnectionError = 1000;
		public const int UnknownError = 1001;
		public const int BadServerResponse = 1002;
		public const int ServerResponseIncomplete = 1003;
		public const int ArrayCtorCountMismatch = 1004;
		public const int FileNotFound = 1005;
		public const int FileTooShort = 1006;
		public const int ContentTooLong = 1007;
		public const int FileUploadUnsuccessful = 1008;

		//Assignment error
		public const int AssignmentObstacle = 2000;
	}
}
