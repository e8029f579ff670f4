/*
 * Reports that a parsed data set had a different number of entries than a constructor expects,
 * putting both counts and the data text in the message; a null data argument formats as empty
 * text.
 */
using LORVAREL.Core.Connection;

namespace LORVAREL.Core.Exceptions {
	public class ArrayMismatchException : ServerException {
		public ArrayMismatchException(int ctorCount, int dataLength, string data = null)
			: base(InternalErrors.ArrayCtorCountMismatch, string.Format(
				"Expected constructor of length {0} but got data set with {1} entries.\nData (cutoff after 150 characters):\n{2}",
				ctorCount, dataLength, data)) { }
	}
}
