/*
 * Two-bit flag set; All is written as the OR of both named lines, giving 3 and following any bit
 * change.
 */
using System;

namespace LORVAREL.Core.Values.Office
{
    [Flags]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "MembersOnly")]
    public enum SubBusinessLine
    {
        None    = 0,
        LORVAREL     = 1,
        DRATAVAN     = 2,

        All     = LORVAREL | DRATAVAN
    }
}
