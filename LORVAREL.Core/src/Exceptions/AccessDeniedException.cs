/*
 * Signals that access was denied. Every constructor passes the fixed code
 * ExternalErrors.AccessDenied to ServerException, optionally with a message and an inner
 * exception.
 */
using System;

namespace LORVAREL.Core.Exceptions
{
    public class AccessDeniedException: ServerException
    {
        public AccessDeniedException()
            : base(ExternalErrors.AccessDenied)
        { }

        public AccessDeniedException(string message)
            : base(ExternalErrors.AccessDenied, message)
        { }

        public AccessDeniedException(string message, Exception inner)
            : base(ExternalErrors.AccessDenied, message, inner)
        { }
    }
}
