/*
 * Gives German public holidays per year and per state, using bit-flag enums for holidays and
 * states. A static constructor builds lookup tables: one maps each holiday to its states, and that
 * table is inverted so each state maps to its holidays. FeiertageFürBundesland reads the inverted
 * table. All, Fixed and Moving create dated instances for a year, placing the movable feasts by
 * day offsets from Easter Sunday, which Lichtenberg computes. Hollidays filters All by a holiday
 * mask and sorts the result by date. Each instance carries one holiday flag, its date and the mask
 * of states where it applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORVAREL.Core.Util.Holiday
{
    public class GermanHoliday
    {
        /// <summary>
        /// Maps each holiday to the OR of the states where it is a full public holiday; the static
        /// constructor inverts this table into inState.
        /// </summary>
        static Dictionary<GermanHolidayEnum, GermanStateEnum> isHoliday;
        /// <summary>
        /// Maps each holiday to the states where it applies only in part; the static constructor
        /// starts every holiday at None and then sets two entries.
        /// </summary>
        static Dictionary<GermanHolidayEnum, GermanStateEnum> isPartlyHoliday;
        /// <summary>
        /// For each single state, the OR of the holidays that are free there, built from isHoliday.
        /// </summary>
        static Dictionary<GermanStateEnum, GermanHolidayEnum> inState;
        /// <summary>
        /// For each single state, the OR of the holidays that apply in part of it, built from
        /// isPartlyHoliday.
        /// </summary>
        static Dictionary<GermanStateEnum, GermanHolidayEnum> inPartOfState;
        /// <summary>
        /// Display names keyed by holiday; the Name property reads from this.
        /// </summary>
        static Dictionary<GermanHolidayEnum, string> holidayNames;

        /// <summary>
        /// The only keys are the 16 single-bit values from GermanUtil.AllStates, so passing a mask
        /// of two or more states throws KeyNotFoundException. Passing Hessen, for example, returns
        /// a mask that includes Fronleichnam.
        /// </summary>
        public static GermanHolidayEnum FeiertageFürBundesland(GermanStateEnum bundesland)
        {
            return inState[bundesland];
        }
        
        /// <summary>
        /// Runs once before the class is first used; the two inversion passes read isHoliday and
        /// isPartlyHoliday, so those tables must be filled first.
        /// </summary>
        static GermanHoliday()
        {
            holidayNames = new Dictionary<GermanHolidayEnum, string>(GermanUtil.HolidayCount)
            {
                [GermanHolidayEnum.Neujahr] = "Neujahr",
                [GermanHolidayEnum.Erscheinungsfest] = "Erscheinungsfest/Heilige 3 Könige",
                [GermanHolidayEnum.Karfreitag] = "Karfreitag",
                [GermanHolidayEnum.Ostersonntag] = "Ostersonntag",
                [GermanHolidayEnum.Ostermontag] = "Ostermontag",
                [GermanHolidayEnum.ChristiHimmelfahrt] = "Christi Himmelfahrt",
                [GermanHolidayEnum.Pfingstmontag] = "Pfingstmonatag",
                [GermanHolidayEnum.Fronleichnam] = "Fronleichnam",
                [GermanHolidayEnum.Maifeiertag] = "Maifeiertag",
                [GermanHolidayEnum.MariaeHimmelfahrt] = "Mariä Himmelfahrt",
                [GermanHolidayEnum.TagDerEinheit] = "Tag der Deutschen Einheit",
                [GermanHolidayEnum.Reformationstag] = "Reformationstag",
                [GermanHolidayEnum.Allerheiligen] = "Allerheiligen",
                [GermanHolidayEnum.BussUndBettag] = "Buß- und Bettag",
                [GermanHolidayEnum.Weihnachtsfeiertag1] = "1. Weihnachtsfeiertag",
                [GermanHolidayEnum.Weihnachtsfeiertag2] = "2. Weihnachtsfeiertag",
                [GermanHolidayEnum.FrauenTag] = "Frauentag"
            };
            
            isHoliday = new Dictionary<GermanHolidayEnum, GermanStateEnum>(GermanUtil.HolidayCount)
            {
                [GermanHolidayEnum.Neujahr] = GermanStateEnum.All,
                [GermanHolidayEnum.Erscheinungsfest] = GermanStateEnum.BadenWuerttemberg | GermanStateEnum.Bayern | GermanStateEnum.SachsenAnhalt,
                [GermanHolidayEnum.Karfreitag] = GermanStateEnum.All,
                [GermanHolidayEnum.Ostersonntag] = GermanStateEnum.All,
                [GermanHolidayEnum.Ostermontag] = GermanStateEnum.All,
                [GermanHolidayEnum.ChristiHimmelfahrt] = GermanStateEnum.All,
                [GermanHolidayEnum.Pfingstmontag] = GermanStateEnum.All,
                [GermanHolidayEnum.Fronleichnam] = GermanStateEnum.BadenWuerttemberg | GermanStateEnum.Bayern | GermanStateEnum.Hessen | GermanStateEnum.NordrheinWestfalen | GermanStateEnum.RheinlandPfalz | GermanStateEnum.Saarland,
                [GermanHolidayEnum.Maifeiertag] = GermanStateEnum.All,
                [GermanHolidayEnum.MariaeHimmelfahrt] = GermanStateEnum.Saarland,
                [GermanHolidayEnum.TagDerEinheit] = GermanStateEnum.All,
                [GermanHolidayEnum.Reformationstag] = GermanStateEnum.Brandenburg | GermanStateEnum.Bremen | GermanStateEnum.Hamburg | GermanStateEnum.MecklenburgVorpommern | GermanStateEnum.Niedersachsen | GermanStateEnum.Sachsen | GermanStateEnum.SachsenAnhalt | GermanStateEnum.SchleswigHolstein | GermanStateEnum.Thueringen,
                [GermanHolidayEnum.Allerheiligen] = GermanStateEnum.BadenWuerttemberg | GermanStateEnum.Bayern | GermanStateEnum.NordrheinWestfalen | GermanStateEnum.RheinlandPfalz | GermanStateEnum.Saarland,
                [GermanHolidayEnum.BussUndBettag] = GermanStateEnum.Sachsen,
                [GermanHolidayEnum.Weihnachtsfeiertag1] = GermanStateEnum.All,
                [GermanHolidayEnum.Weihnachtsfeiertag2] = GermanStateEnum.All,
                [GermanHolidayEnum.FrauenTag] = GermanStateEnum.Berlin
            };
            
            isPartlyHoliday = new Dictionary<GermanHolidayEnum, GermanStateEnum>(GermanUtil.HolidayCount);
            // alle Feiertage standardmäßig ohne teilweise Freigabe
            foreach (var ghe in GermanUtil.AllHolidays())
            { 
                // Gives every holiday a key, so the inversion loop below reads a value for all of
                // them, including holidays without a partial rule.
                isPartlyHoliday[ghe] = GermanStateEnum.None;
            }
            
            // Extraklausel der beiden Feiertage [Fronleichnam] und [MariaeHimmelfahrt]
            isPartlyHoliday[GermanHolidayEnum.Fronleichnam] = GermanStateEnum.Sachsen | GermanStateEnum.Thueringen;
            isPartlyHoliday[GermanHolidayEnum.MariaeHimmelfahrt] = GermanStateEnum.Bayern;
            
            GermanStateEnum[] stateArray = GermanUtil.AllStates();
            inState = new Dictionary<GermanStateEnum, GermanHolidayEnum>(GermanUtil.StateCount);
            // Für jedes Bundesland: Feiertage, die für das Bundesland frei sind
            foreach (var state in stateArray)
            {
                // Each state starts at None because the |= below first reads the entry, and a
                // missing key would throw.
                inState[state] = GermanHolidayEnum.None;
            }

            foreach (var kv in isHoliday)
            {
                foreach (var state in stateArray)
                {
                    // Tests the single state bit against the holiday's mask. Fronleichnam's mask
                    // contains Hessen, so inState[Hessen] gains the Fronleichnam bit.
                    if (kv.Value.HasFlag(state))
                    {
                        inState[state] |= kv.Key;
                    }
                }
            }
            
            // Für jedes Bundesland: Feiertage, die für das Bundesland teilweise gelten
            inPartOfState = new Dictionary<GermanStateEnum, GermanHolidayEnum>(GermanUtil.StateCount);
            foreach (var state in stateArray)
            {
                inPartOfState[state] = GermanHolidayEnum.None;
            }
            
            foreach (var kv in isPartlyHoliday)
            {
                foreach (var state in stateArray)
                {
                    if (kv.Value.HasFlag(state))
                    {
                        inPartOfState[state] |= kv.Key;
                    }
                }
            }
        }
        
        /// <summary>
        /// The holiday flag of this instance; Name looks it up in holidayNames, which throws if Def
        /// is not one of its 17 keys.
        /// </summary>
        public GermanHolidayEnum Def { get; private set; }
        public string Name => holidayNames[Def];
        public DateTime Date { get; private set; }
        public GermanStateEnum States { get; private set; }
        
        /// <summary>
        /// HasFlag is true only if every bit of the argument is in States, so a mask of several
        /// states returns true only when the holiday applies in all of them.
        /// </summary>
        public bool IsHoliday(GermanStateEnum bundesland)
        {
            return States.HasFlag(bundesland);
        }

        /// <summary>
        /// Stores the values as given; nothing checks the state mask against the isHoliday table.
        /// </summary>
        public GermanHoliday(GermanHolidayEnum def, DateTime datum, GermanStateEnum bundesländer)
        {
            Def = def;
            Date = datum;
            States = bundesländer;
        }

        /// <summary>
        /// Builds all 17 holidays for the year and computes Easter only once. The state masks here
        /// are separate copies of the ones in isHoliday, Fixed and Moving, so changing one does not
        /// change the others.
        /// </summary>
        public static IEnumerable<GermanHoliday> All(int year)
        {
            var ostern = Ostersonntag(year);

            var neujahr = new GermanHoliday(GermanHolidayEnum.Neujahr, new DateTime(year, 1, 1), GermanStateEnum.All);

            var erscheinungsfest = new GermanHoliday(GermanHolidayEnum.Erscheinungsfest, new DateTime(year, 1, 6), 
                GermanStateEnum.BadenWuerttemberg | GermanStateEnum.Bayern | GermanStateEnum.SachsenAnhalt);

            // With Easter Sunday 2024 on March 31, the offsets give Karfreitag March 29, Christi
            // Himmelfahrt May 9, Pfingstmontag May 20 and Fronleichnam May 30.
            var karfreitag = new GermanHoliday(GermanHolidayEnum.Karfreitag, ostern.AddDays(-2), GermanStateEnum.All);

            var ostersonntag = new GermanHoliday(GermanHolidayEnum.Ostersonntag, ostern, GermanStateEnum.All);

            var ostermontag = new GermanHoliday(GermanHolidayEnum.Ostermontag, ostern.AddDays(1), GermanStateEnum.All);

            var christiHimmelfahrt = new GermanHoliday(GermanHolidayEnum.ChristiHimmelfahrt, ostern.AddDays(39), GermanStateEnum.All);

            var pfingstmontag = new GermanHoliday(GermanHolidayEnum.Pfingstmontag, ostern.AddDays(50), GermanStateEnum.All);

            var fronleichnam = new GermanHoliday(GermanHolidayEnum.Fronleichnam, ostern.AddDays(60),
                GermanStateEnum.BadenWuerttemberg | GermanStateEnum.Bayern | GermanStateEnum.Hessen | GermanStateEnum.NordrheinWestfalen | GermanStateEnum.RheinlandPfalz | GermanStateEnum.Saarland);

            var maifeiertag = new GermanHoliday(GermanHolidayEnum.Maifeiertag, new DateTime(year, 5, 1), GermanStateEnum.All);

            var mariaeHimmelfahrt = new GermanHoliday(GermanHolidayEnum.MariaeHimmelfahrt, new DateTime(year, 8, 15), GermanStateEnum.Saarland);
            
            var tagDerEinheit = new GermanHoliday(GermanHolidayEnum.TagDerEinheit, new DateTime(year, 10, 3), GermanStateEnum.All);
            
            var reformationstag = new GermanHoliday(GermanHolidayEnum.Reformationstag, new DateTime(year, 10, 31), GermanStateEnum.Brandenburg | GermanStateEnum.Bremen | GermanStateEnum.Hamburg | GermanStateEnum.MecklenburgVorpommern | GermanStateEnum.Niedersachsen | GermanStateEnum.Sachsen | GermanStateEnum.SachsenAnhalt | GermanStateEnum.SchleswigHolstein | GermanStateEnum.Thueringen);

            var allerheiligen = new GermanHoliday(GermanHolidayEnum.Allerheiligen, new DateTime(year, 11, 1), GermanStateEnum.BadenWuerttemberg | GermanStateEnum.Bayern | GermanStateEnum.NordrheinWestfalen | GermanStateEnum.RheinlandPfalz | GermanStateEnum.Saarland);

            // Buß- und Bettag is counted back from December 24, not from Easter.
            var bußundBettagSn = new GermanHoliday(GermanHolidayEnum.BussUndBettag, BußUndBettag(year), GermanStateEnum.Sachsen);

            var erstenTagZuWeihnachten = new GermanHoliday(GermanHolidayEnum.Weihnachtsfeiertag1, new DateTime(year, 12, 25), GermanStateEnum.All);
            
            var zweitenTagZuWeihnachten = new GermanHoliday(GermanHolidayEnum.Weihnachtsfeiertag2, new DateTime(year, 12, 26), GermanStateEnum.All);

            var frauenTag = new GermanHoliday(GermanHolidayEnum.FrauenTag, new DateTime(year, 3, 8), GermanStateEnum.Berlin);

            // The array is not in date order; for example, Maifeiertag comes after Fronleichnam.
            // Hollidays sorts by date.
            var alleFeiertage = new GermanHoliday[] {neujahr, erscheinungsfest, frauenTag,karfreitag, ostersonntag, ostermontag, christiHimmelfahrt, pfingstmontag, fronleichnam, maifeiertag, mariaeHimmelfahrt, tagDerEinheit, reformationstag, allerheiligen, bußundBettagSn, erstenTagZuWeihnachten, zweitenTagZuWeihnachten};
            return alleFeiertage;
        }

        // Feiertage fest am gleichen Tag
        public static IEnumerable<GermanHoliday> Fixed(int year)
        {
            var neujahr = new GermanHoliday(GermanHolidayEnum.Neujahr, new DateTime(year, 1, 1), GermanStateEnum.All);

            var erscheinungsfest = new GermanHoliday(GermanHolidayEnum.Erscheinungsfest, new DateTime(year, 1, 6), 
                GermanStateEnum.BadenWuerttemberg | GermanStateEnum.Bayern | GermanStateEnum.SachsenAnhalt);

            var maifeiertag = new GermanHoliday(GermanHolidayEnum.Maifeiertag, new DateTime(year, 5, 1), GermanStateEnum.All);

            var mariaeHimmelfahrt = new GermanHoliday(GermanHolidayEnum.MariaeHimmelfahrt, new DateTime(year, 8, 15), GermanStateEnum.Saarland);
            
            var tagDerEinheit = new GermanHoliday(GermanHolidayEnum.TagDerEinheit, new DateTime(year, 10, 3), GermanStateEnum.All);
            
            var reformationstag = new GermanHoliday(GermanHolidayEnum.Reformationstag, new DateTime(year, 10, 31), GermanStateEnum.Brandenburg | GermanStateEnum.Bremen | GermanStateEnum.Hamburg | GermanStateEnum.MecklenburgVorpommern | GermanStateEnum.Niedersachsen | GermanStateEnum.Sachsen | GermanStateEnum.SachsenAnhalt | GermanStateEnum.SchleswigHolstein | GermanStateEnum.Thueringen);

            var allerheiligen = new GermanHoliday(GermanHolidayEnum.Allerheiligen, new DateTime(year, 11, 1), GermanStateEnum.BadenWuerttemberg | GermanStateEnum.Bayern | GermanStateEnum.NordrheinWestfalen | GermanStateEnum.RheinlandPfalz | GermanStateEnum.Saarland);

            var erstenTagZuWeihnachten = new GermanHoliday(GermanHolidayEnum.Weihnachtsfeiertag1, new DateTime(year, 12, 25), GermanStateEnum.All);
            
            var zweitenTagZuWeihnachten = new GermanHoliday(GermanHolidayEnum.Weihnachtsfeiertag2, new DateTime(year, 12, 26), GermanStateEnum.All);

            var frauenTag = new GermanHoliday(GermanHolidayEnum.FrauenTag, new DateTime(year, 3, 8), GermanStateEnum.Berlin);

            var specificFeiertage  = new GermanHoliday[] {neujahr, erscheinungsfest, frauenTag, maifeiertag, mariaeHimmelfahrt, tagDerEinheit, reformationstag, allerheiligen, erstenTagZuWeihnachten, zweitenTagZuWeihnachten};
            return specificFeiertage;
        }
        
        // Feiertage beweglich um Ostern
        public static IEnumerable<GermanHoliday> Moving(int year)
        {
            var ostern = Ostersonntag(year);

            var karfreitag = new GermanHoliday(GermanHolidayEnum.Karfreitag, ostern.AddDays(-2), GermanStateEnum.All);

            var ostersonntag = new GermanHoliday(GermanHolidayEnum.Ostersonntag, ostern, GermanStateEnum.All);

            var ostermontag = new GermanHoliday(GermanHolidayEnum.Ostermontag, ostern.AddDays(1), GermanStateEnum.All);

            var christiHimmelfahrt = new GermanHoliday(GermanHolidayEnum.ChristiHimmelfahrt, ostern.AddDays(39), GermanStateEnum.All);

            var pfingstmontag = new GermanHoliday(GermanHolidayEnum.Pfingstmontag, ostern.AddDays(50), GermanStateEnum.All);

            var fronleichnam = new GermanHoliday(GermanHolidayEnum.Fronleichnam, ostern.AddDays(60),
                GermanStateEnum.BadenWuerttemberg | GermanStateEnum.Bayern | GermanStateEnum.Hessen | GermanStateEnum.NordrheinWestfalen | GermanStateEnum.RheinlandPfalz | GermanStateEnum.Saarland);

            var bußundBettagSn = new GermanHoliday(GermanHolidayEnum.BussUndBettag, BußUndBettag(year), GermanStateEnum.Sachsen);

            var moveableDays = new GermanHoliday[] {karfreitag, ostersonntag, ostermontag, christiHimmelfahrt, pfingstmontag, fronleichnam, bußundBettagSn};
            return moveableDays;
        }
        
        /// <summary>
        /// Every Def holds one bit, so HasFlag tests whether that holiday is in chosenHolidays. For
        /// example, Neujahr | Karfreitag gives two items, January 1 first.
        /// </summary>
        public static IEnumerable<GermanHoliday> Hollidays(int year, GermanHolidayEnum chosenHolidays)
        {
            return All(year).Where(x => chosenHolidays.HasFlag(x.Def)).OrderBy(x=>x.Date);
        }

        /// <summary>
        /// Takes the Sunday on or before December 24, then goes back 32 days, which is five weeks
        /// back and three days forward, so the result always falls on a Wednesday.
        /// </summary>
        public static DateTime BußUndBettag(int year)
        {
            DateTime date = new DateTime(year, 12, 24);
            // DayOfWeek counts Sunday as 0. For 2024, December 24 is a Tuesday (2), so the Sunday
            // is December 22, and 32 days earlier is Wednesday, November 20.
            return date.AddDays(-(int)date.DayOfWeek).AddDays(-32); //7*5-3=32
        }

        /// <summary>
        /// Easter comes from Lichtenberg; for 2024, Gauß gives the same date.
        /// </summary>
        public static DateTime Ostersonntag(int year)
        {
            return Lichtenberg(year);
        }
        
        /// <summary>
        /// All divisions here are integer divisions. For 2024: a=10, b=0, c=1, kk=20, p=6, q=5,
        /// m=24, d=4, n=5, e=5, so z=31.
        /// </summary>
        public static DateTime Gauß(int year)
        {
            var a = year % 19;
            var b = year % 4;
            var c = year % 7;
            var kk = year / 100;
            var p = (8*kk + 13) / 25;
            var q = kk / 4;
            var m = (15 + kk-p-q) % 30;
            var d = (19*a + m) % 30;
            var n = (4 + kk - q) % 7;
            var e = (2 * b + 4*c + 6*d+n) % 7;
            var z = 22 + d + e;
            
            // z counts days from March 1 as day 1, so z=31 is March 31, and values above 31 roll
            // over into April through AddDays.
            return new DateTime(year, 3, 1).AddDays(z-1);
        }

        /// <summary>
        /// Integer arithmetic throughout. For 2024: k=20, M=24, S=-13, a=10, d=4, R=0, OG=25, sZ=3,
        /// OE=6, so OS=31, which is March 31.
        /// </summary>
        public static DateTime Lichtenberg(int year)
        {
            var y = year;
            
            var k = y/100;
            var M = 15 + (3*k + 3)/4 - (8*k + 13)/25;
            var S = 2 - (3*k + 3)/4;
            
            var a = y % 19;
            var d = (19*a + M)%30;
            var R = (d+a/11)/29;
            
            var OG = 21 + d - R;
            // sZ falls between 1 and 7; for 2024, (2024+506-13)%7 is 4, so sZ is 3.
            var sZ = 7 - (y + y/4 + S)%7;
            // (OG - sZ)%7 is between 0 and 6, so OE is 1 to 7. OS is then strictly after OG and a
            // multiple of seven days from sZ.
            var OE = 7 - (OG - sZ)%7;
            
            var OS = OG + OE;
            
            // OS is a day counted from March 1, so OS=31 gives March 31.
            return new DateTime(year, 3, 1).AddDays(OS-1);
        }

    }
}
