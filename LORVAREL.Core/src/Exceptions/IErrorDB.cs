/*
 * Asynchronously logs an exception with a title; the description is optional and defaults to null.
 */
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Note;
using System;
using System.Threading.Tasks;

namespace LORVAREL.Core.Exceptions
{
	public interface IErrorDB
	{
		Task Log( Exception ex, string title, string description = null );
	}
}
