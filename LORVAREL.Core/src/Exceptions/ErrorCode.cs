namespace LORVAREL.Core.Exceptions {
	/// <summary>
	/// Codes named after the operation that failed; they reuse the numbers of <see cref="InternalErrors"/>.
	/// </summary>
	public class ErrorCode {
		public const int Upload_FailedToUploadOrUnknownResult = InternalErrors.FileUploadUnsuccessful;
	}
}
