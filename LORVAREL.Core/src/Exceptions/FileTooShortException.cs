/*
 * Holds a byte payload judged too short to be the expected file, together with its converted text,
 * so a handler can read what was received instead.
 */
using LORVAREL.Core.Connection;

namespace LORVAREL.Core.Exceptions {
	public class FileTooShortException : ServerException {
		public byte[] File { get; }
		public string ConvertedMessage { get; }

		public FileTooShortException(byte[] file, string convertedMessage) : base(InternalErrors.FileTooShort,
			"File is too short, it's probably an error message") {
			File = file;
			ConvertedMessage = convertedMessage;
		}
	}
}
