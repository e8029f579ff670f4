/*
 * Two flag enums give each German public holiday and each federal state its own bit, so a set of
 * holidays or states fits in one int and is built with bitwise OR and tested with AND. The two
 * enums do not refer to each other; a value from one can only be matched to the other by outside
 * code.
 */
using System;
using LORVAREL.Core.Values;

namespace LORVAREL.Core.Util.Holiday
{
    [Flags]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "MembersOnly")]
    public enum GermanHolidayEnum
    {
        /// <summary>
        /// None is the empty set, and HasFlag(None) is true for every value, so test for no flags
        /// with == None or (x &amp; y) != 0 instead.
        /// </summary>
        None                    = 0x00000,
        Neujahr                 = 0x00001,
        Erscheinungsfest        = 0x00002,
        Karfreitag              = 0x00004,
        Ostersonntag            = 0x00008,
        Ostermontag             = 0x00010,
        Maifeiertag             = 0x00020,
        ChristiHimmelfahrt      = 0x00040,
        Pfingstmontag           = 0x00080,
        Fronleichnam            = 0x00100,
        MariaeHimmelfahrt       = 0x00200,
        TagDerEinheit           = 0x00400,
        Reformationstag         = 0x00800,
        Allerheiligen           = 0x01000,
        BussUndBettag           = 0x02000,
        Weihnachtsfeiertag1     = 0x04000,
        Weihnachtsfeiertag2     = 0x08000,
        FrauenTag               = 0x10000,

        /// <summary>
        /// Alle is the OR of the seventeen single bits 0x00001 through 0x10000; a new holiday needs
        /// the next bit, 0x20000, and Alle widened to 0x3FFFF.
        /// </summary>
        Alle                    = 0x1FFFF
    }

    [Flags]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "MembersOnly")]
    public enum GermanStateEnum
    {
        None                    = 0,
        BadenWuerttemberg       = (1 << 0),
        Bayern                  = (1 << 1),
        Berlin                  = (1 << 2),
        Brandenburg             = (1 << 3),
        Bremen                  = (1 << 4),
        Hamburg                 = (1 << 5),
        Hessen                  = (1 << 6),
        MecklenburgVorpommern   = (1 << 7),
        Niedersachsen           = (1 << 8),
        NordrheinWestfalen      = (1 << 9),
        RheinlandPfalz          = (1 << 10),
        Saarland                = (1 << 11),
        Sachsen                 = (1 << 12),
        SachsenAnhalt           = (1 << 13),
        SchleswigHolstein       = (1 << 14),
        Thueringen              = (1 << 15),

        /// <summary>
        /// (1 &lt;&lt; 16) - 1 = 0xFFFF sets bits 0 to 15, exactly the sixteen states above.
        /// </summary>
        All                     = (1 << 16) - 1
    }
}
