/*
 * Base exception carrying a numeric ErrorCode, taken from InternalErrors or ExternalErrors; its
 * three constructors match Exception's and add the code.
 */
using System;

namespace LORVAREL.Core.Exceptions {
	public class ServerException : Exception {
		public int ErrorCode { get; set; }

		public ServerException(int code) {
			ErrorCode = code;
		}

		public ServerException(int code, string message) : base(message) {
			ErrorCode = code;
		}

		public ServerException(int code, string message, Exception inner) : base(message, inner) {
			ErrorCode = code;
		}
	}
}
