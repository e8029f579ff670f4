using System;

namespace LORVAREL.Core.Exceptions
{
    /// <summary>
    /// All three constructors pass the same server error code 1040001.
    /// </summary>
    public class AccessDeniedException: ServerException
    {
        public AccessDeniedException()
            : base(1040001)
        { }

        public AccessDeniedException(string message)
            : base(1040001, message)
        { }

        public AccessDeniedException(string message, Exception inner)
            : base(1040001, message, inner)
        { }
    }
}
