/*
 * Flag set where All = 3 combines Mitarbeiter (1) and Rechnung (2), and None = 0 is empty.
 */
using System;

namespace LORVAREL.Core.Values.Office
{
    [Flags]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "MembersOnly")]
    public enum ArtikelKategorie
    {
        None = 0,
        Mitarbeiter = 1,
        Rechnung    = 2,

        All         = 3
    }
}
