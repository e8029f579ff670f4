/*
 * Helpers for exceptions: one turns an exception into the JSON record used for error reports, the
 * other decides whether an exception came from a failed or lost connection. IsConnectionFailure
 * checks exception types first and falls back to matching message text with the private string
 * test.
 */
using System;
using System.Linq;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Exceptions {
	public static class Extensions {

		/// <summary>
		/// data holds HTML: an ErrorCode line for a ServerException, then the additional info with
		/// newlines turned into &lt;br /&gt;, then the stack trace, which is null for an exception
		/// that was never thrown. The time is the current UTC time, not the moment ex occurred.
		/// </summary>
		public static JSONObject ToJson(this Exception ex, string title, string version, string additionalInfo = null,
			bool utcTimestamp = true) {
			var stackTrace = new System.Text.StringBuilder();
			switch (ex) {
				case ServerException sex:
					stackTrace.Append("ErrorCode: ").Append(sex.ErrorCode).Append("<br /><br />");
					break;
			}

			if (additionalInfo != null) {
				stackTrace.Append("Info: <br />").Append(additionalInfo.Replace("\n", "<br />")).Append("<br /><br />");
			}

			stackTrace.Append("Stacktrace: <br />").Append(ex.StackTrace);

			return JSON.Map(
				("time", DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm")),
				("appVersion", version),
				("title", title),
				("type", ex.GetType().Name),
				("data", stackTrace.ToString())
			);
		}
		
		public static bool IsConnectionFailure(this Exception ex) {
            if (ex == null) {
                return false;
            }
			
			// An AggregateException counts as a connection failure if any inner exception does,
			// checked recursively; its own message is not tested.
			if (ex is AggregateException ag && ag.InnerExceptions != null) {
				return ag.InnerExceptions.Any(x => IsConnectionFailure(x));
			}

            // OperationCanceledException also matches its subclass TaskCanceledException, so
            // cancellations and timeouts count as connection failures. A null message gives false
            // through GetValueOrDefault.
            return ex is System.Net.WebException || 
                   ex is System.Net.Sockets.SocketException || 
                   ex is OperationCanceledException ||
                   (ex?.Message?.IsConnectionFailureString()).GetValueOrDefault(false);
        }

        /// <summary>
        /// Case-insensitive substring match against known network error texts; only "Send failed"
        /// must equal the whole message.
        /// </summary>
        private static bool IsConnectionFailureString(this string message) {
            return message.Contains("Unable to resolve host", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("operation was canceled", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("failed to connect", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("Connection closed", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("connection abort", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("Connection reset", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("Handshake failed", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("unexpected end of stream", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("No address associated with hostname", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("error during system call, Broken pipe", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("Connection timed out", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("Socket closed", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("Failure in SSL library", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("Broken pipe", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("No such host is known", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("Network is unreachable", StringComparison.OrdinalIgnoreCase) ||
                   message.Contains("SSL connection could not be established", StringComparison.OrdinalIgnoreCase) ||
                   message.Equals("Send failed", StringComparison.OrdinalIgnoreCase);
        }
		
	}
}
