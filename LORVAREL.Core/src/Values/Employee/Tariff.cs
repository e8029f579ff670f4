/*
 * Flag set of tariff levels; All = 7 is Junior | Senior | Profi, i.e. 1 + 2 + 4.
 */
using System;

namespace LORVAREL.Core.Values.Employee
{
    [Flags]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "MembersOnly")]
    public enum Tariff
    {
        None        = 0,
        Junior      = 1,
        Senior      = 2,
        Profi       = 4,
         
        All         = 7
    }
}
