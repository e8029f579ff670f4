/*
 * Declared in this namespace, so inside it ICloneable names this type rather than
 * System.ICloneable.
 */
using System;

namespace LORVAREL.Core.Materials
{
	public interface ICloneable
	{
		object Clone();
	}
}
