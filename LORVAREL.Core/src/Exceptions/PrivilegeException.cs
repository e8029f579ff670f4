/*
 * Exception subclass adding no state; its constructors only pass any message and inner exception
 * to System.Exception.
 */
using System;

namespace LORVAREL.Core.Exceptions
{
	public class PrivilegeException : Exception
	{
		public PrivilegeException() { }

		public PrivilegeException(string message) : base(message) { }

		public PrivilegeException(string message, Exception inner) : base(message, inner) { }

	}
}
