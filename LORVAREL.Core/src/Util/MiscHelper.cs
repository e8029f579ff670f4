/*
 * Collects static helpers used across the core library: timestamp-based and random short strings,
 * a token for picture types, checklist conversion between stored text, plain multi-line input and
 * numbered outline form, word wrapping, interval overlap tests and small numeric utilities. The
 * checklist helpers use two separator conventions. Stored checklists put a bell character between
 * entries and a form feed between text and state. User checklists put vertical tabs between lines
 * and use leading tabs for nesting. WordWrap relies on BreakLine to choose break points, and the
 * class keeps no mutable state, sharing only constants and one read-only seed.
 */
using LORVAREL.Core.Materials;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Media;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace LORVAREL.Core.Util
{

    public static class MiscHelper
    {

        /// <summary>
        /// Reference point for the parameterless GenerateTimestampRandom, whose result is the
        /// number of ticks elapsed since this moment.
        /// </summary>
        public static readonly DateTime TimeSeed = new DateTime(2018,1,1);

        /// <summary>
        /// Generates a partially random string that is unique due to timestamp
        /// </summary>
        /// <returns>timestamp based string</returns>
        public static string GenerateTimestampRandom()
        {
            var ticks = TimeSeed.Ticks;
            var now = DateTime.Now.Ticks;
            var diff = now - ticks;
            // Ticks are 100-nanosecond units, printed as lowercase hexadecimal without padding.
            // DateTime.Now is local time, so the value follows the machine clock and time zone,
            // and two calls within the same tick return the same string.
            var output = diff.ToString("x");
            return output;
        }

        /// <summary>
        /// Generates a partially random string that is unique due to timestamp and seeddate
        /// </summary>
        /// <param name="seed">The seed date from which to start. Will also account for negative values.</param>
        /// <returns>timestamp based string</returns>
        public static string GenerateTimestampRandom(DateTime seed)
        {
            var ticks = seed.Ticks;
            var now = DateTime.Now.Ticks;
            var diff = now - ticks;
            // If seed lies after the current time the difference is negative, and the "x" format
            // prints its 64-bit two's complement: sixteen hex digits starting with f.
            var output = diff.ToString("x");
            return output;
        }

        public const string AlphaNumChars = "ABCDEFGHKLMNPQRTUVWXYZ1234567890";

        public static string GenerateShortRandom(string characters, int count)
        {
            var st = new char[count];
            for (int i = 0; i < count; i++)
            {
                // Each character is drawn independently and uniformly from characters by the
                // cryptographic RandomNumberGenerator, so repeats are possible. An empty
                // characters string makes GetInt32 throw, while count 0 gives an empty string.
                // With AlphaNumChars (22 letters and 10 digits) and count 6 there are 32^6, about
                // 1.07 billion, possible results.
                st[i] = characters[RandomNumberGenerator.GetInt32(0, characters.Length)];
            }
            return new string(st);
        }



        public static string GetPictureTypeToken(PictureType type)
        {
            switch (type)
            {
                case PictureType.Early: return "EP";
                case PictureType.Later: return "LP";
                // Any value other than Early or Later, including undefined enum values, maps to
                // "NOTE".
                default: return "NOTE";
            }
        }



        /// <summary>
        /// Used by WordWrap both to find line ends in the input and to end every output line.
        /// </summary>
        private const string _newline = "\n";


        public static string CheckListToDBString(System.Collections.Generic.List<Materials.Assignments.ChecklistEntry> checklist)
        {

            // Each entry becomes its text, a form feed and the numeric state, with entries joined
            // by a bell character. For example, ("Buy", 1) and ("Call", 0) give "Buy\f1\aCall\f0".
            // An empty list gives an empty string, which CheckListFromDBString reads back as an
            // empty list.
            return string.Join('\a', checklist.Select(x => x.Text + '\f' + ((int)x.State).ToString()));
        }

        public static System.Collections.Generic.List<Materials.Assignments.ChecklistEntry> CheckListFromDBString(string dbChecklist)
        {
            var ret = new System.Collections.Generic.List<Materials.Assignments.ChecklistEntry>();
            if (!string.IsNullOrWhiteSpace(dbChecklist))
            {
                // Null, empty or whitespace-only input skips this block and returns an empty list.
                var splitten = dbChecklist.Split('\a');
                foreach (var entry in splitten)
                {
                    var parts = entry.Split('\f');
                    if (parts.Length != 2)
                    {
                        // Every entry must split into exactly text and state, so text that itself
                        // contains a form feed yields three parts and ends up here.
                        throw new FormatException("Checklist entry not formatted as (text|value) pair");
                    }
                    // int.Parse throws FormatException for a non-numeric state, and the cast does
                    // not check that the number is a defined TriState.
                    ret.Add(new Materials.Assignments.ChecklistEntry(parts[0], (TriState)int.Parse(parts[1])));
                }
            }
            return ret;
        }

        public static System.Collections.Generic.List<Materials.Assignments.ChecklistEntry> CheckListFromString(string checklist)
        {
            var list = new System.Collections.Generic.List<Materials.Assignments.ChecklistEntry>();
            if (!string.IsNullOrWhiteSpace(checklist))
            {
                // With addNumbers false the array holds the raw split pieces, leading tabs and
                // line breaks included, because the cleaned line is only written back when
                // numbering. Every entry starts as INTERMEDIATE.
                var splitten = SplitChecklistIntoArray(checklist, false);
                foreach (var part in splitten)
                {
                    list.Add(new Materials.Assignments.ChecklistEntry(part, TriState.INTERMEDIATE));
                }
            }
            return list;
        }



        public static string SplitIntoLinesChecklistWithNumbers(string checklist, bool addNumbers = true)
        {
            if (string.IsNullOrEmpty(checklist))
            {
                // Rejecting null here matters because SplitChecklistIntoArray would otherwise fail
                // on checklist.Split.
                throw new ArgumentException("Checklist cannot be null or empty");
            }
            return string.Join(Environment.NewLine, SplitChecklistIntoArray(checklist, addNumbers));
        }

        public static string[] SplitChecklistIntoArray(string checklist, bool addNumbers = true)
        {
            //'\v' == vertical tab
            const int maxIndentDepth = 3;
            var delimiter = '\v';
            // numbering[d] counts the items seen so far at depth d under the current parent.
            var numbering = new int[maxIndentDepth];
            var checklistLines = checklist.Split(delimiter);
            for (int i = 0; i < checklistLines.Length; i++)
            {
                string line = checklistLines[i];
                // Leading tabs give the depth, capped at 2 so that it always indexes inside
                // numbering.
                int indentDepth = CountIndent(line, maxIndentDepth);
                line = ClearNewLines(line);
                numbering[indentDepth]++;
                if (addNumbers)
                {
                    // Example: lines "A", "\tB", "\tC", "D", "\tE" give counters [1,0,0], [1,1,0],
                    // [1,2,0], [2,0,0], [2,1,0] and so the labels "1. A", "1.1. B", "1.2. C", "2.
                    // D", "2.1. E".
                    var numberX = string.Join(".", numbering.Take(indentDepth + 1));
                    checklistLines[i] = numberX + ". " + line;
                }

                //hierarchy
                for (int j = indentDepth + 1; j < numbering.Length; j++)
                {
                    // Clearing deeper counters makes the next child of a new parent start at 1.
                    // Skipping a level, as in "A" followed by "\t\tB", yields "1.0.1".
                    numbering[j] = 0;
                }
            }
            return checklistLines;
        }


        /// <summary>
        /// Example: "\tFoo\r\nBar " becomes "Foo Bar".
        /// </summary>
        public static string ClearNewLines(string str) => str.Trim().Replace("\r", "").Replace("\n", " ");

        public static int CountIndent(string text, int maxIndentDepth)
        {
            var indentLevel = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (!char.IsWhiteSpace(text[i])) break;
                // Only tabs raise the level; leading spaces are passed over without counting, and
                // the first non-whitespace character ends the scan.
                if (text[i] == '\t') indentLevel++;
            }
            // Example: four leading tabs with maxIndentDepth 3 give 2.
            return Math.Min(maxIndentDepth - 1, indentLevel);
        }

        //https://www.codeproject.com/Articles/42718/A-Simple-Word-Wrapping-Algorithm
        public static string WordWrap(string the_string, int width)
        {

            // A width below 1 returns the input unchanged, and empty input gives an empty string.
            // Every produced line, including empty input lines, is followed by "\n", so non-empty
            // output always ends with a newline.
            int pos, next;
            StringBuilder sb = new StringBuilder();
            
            // Lucidity check
            if (width < 1)
                return the_string;
            
            // Parse each line of text
            for (pos = 0; pos < the_string.Length; pos = next)
            {
                // Find end of line
                int eol = the_string.IndexOf(_newline, pos);
                
                // A last line without "\n" runs to the end of the string, and setting next to the
                // length ends the outer loop.
                if (eol == -1)
                    next = eol = the_string.Length;
                else
                    next = eol + _newline.Length;
                
                // Copy this line of text, breaking into smaller lines as needed
                if (eol > pos)
                {
                    do
                    {
                        int len = eol - pos;
                        
                        // Example: "hello world" with width 7 has length 11, so BreakLine returns
                        // 5. "hello" is written, the space is skipped and "world" fits, giving
                        // "hello\nworld\n".
                        if (len > width)
                            len = BreakLine(the_string, pos, width);
                        
                        sb.Append(the_string, pos, len);
                        sb.Append(_newline);
                        
                        // Trim whitespace following break
                        pos += len;
                        
                        // Skipping whitespace after a break keeps the next piece from starting
                        // with spaces. Whitespace at the end of a line lets the inner loop finish
                        // without an empty piece.
                        while (pos < eol && Char.IsWhiteSpace(the_string[pos]))
                            pos++;
                        
                    } while (eol > pos);
                }
                else sb.Append(_newline); // Empty line
            }
            return sb.ToString();
        }

        
        static int BreakLine(string text, int pos, int max)
        {
            // Find last whitespace in line
            int i = max - 1;
        
            // The caller only asks for a break when the remaining line is longer than max, so pos
            // + max - 1 stays inside the string. The scan runs backwards from the last character
            // that fits.
            while (i >= 0 && !Char.IsWhiteSpace(text[pos + i]))
                i--;
            
            // A word longer than max is cut hard at max characters.
            if (i < 0)
                return max; // No whitespace found; break at maximum length
            
            // Find start of whitespace
            while (i >= 0 && Char.IsWhiteSpace(text[pos + i]))
                i--;
            
            // Return length of text before whitespace
            return i + 1;
        }

        #region TimeInterval Overlap Helper
        public static bool Overlaps(this TimeInterval a, System.Collections.Generic.ICollection<TimeInterval> b, bool isOpenInterval = true)
        {
            // An empty collection gives false, and the openness flag is passed unchanged to each
            // TimeInterval comparison.
            return b.Any(c => a.Overlaps(c,isOpenInterval));
        }
        public static bool Overlaps(this DateTimeInterval a, DateTimeInterval b)
        {
            // Intervals are treated as half-open [Start, End): a starts inside b, a ends inside b,
            // or b starts inside a. Touching intervals such as [1,3) and [3,5) fail every test and
            // do not overlap.
            if ((a.Start >= b.Start && a.Start < b.End) || (a.End > b.Start && a.End <= b.End)
                || (b.Start >= a.Start && b.Start < a.End))
            {
                return true;
            }
            else return false;
        }

        public static bool Overlaps(this DateTimeInterval a, System.Collections.Generic.ICollection<DateTimeInterval> b)
        {
            // An empty collection gives false.
            return b.Any(c => Overlaps(a, c));
        }

        #endregion

        public static T Min<T>(T v1,T v2) where T : IComparable<T>
        {
            var comp = v1.CompareTo(v2);
            // On a tie v1 is returned.
            if (comp <= 0)
                return v1;
            return v2;
        }

        public static T Max<T>(T v1, T v2) where T : IComparable<T>
        {
            var comp = v1.CompareTo(v2);
            // On a tie v1 is returned.
            if (comp >= 0)
                return v1;
            return v2;
        }

        /// <summary>
        /// http://stackoverflow.com/a/3407966/7026312
        /// <remarks>
        /// (N + K - 1) / K * K
        /// </remarks>
        /// </summary>
        /// <param name="n"></param>
        /// <param name="bound"></param>
        /// <returns></returns>
        public static int Ceiling(this int n, int bound)
        {
            // Example: Ceiling(13, 5) computes 17 / 5 = 3, times 5, which gives 15, and
            // Ceiling(15, 5) stays 15. A bound of 0 throws DivideByZeroException. These results
            // assume non-negative n and positive bound.
            return (n + bound - 1) / bound * bound;
        }

        /// <summary>
        /// http://stackoverflow.com/a/8001200
        /// <remarks>
        /// (N / K) * K;
        /// </remarks>
        /// </summary>
        /// <param name="n"></param>
        /// <param name="bound"></param>
        /// <returns></returns>
        public static int Floor(this int n, int bound)
        {
            // Integer division truncates, so Floor(13, 5) is 10 and Floor(15, 5) is 15. A bound of
            // 0 throws DivideByZeroException.
            return (n / bound) * bound;
        }

        /// <summary>
        /// http://stackoverflow.com/a/600306 
        /// <remarks>
        /// Determines if the given value is an power of two. <para />
        /// If <paramref name="x" /> is zero, the result will be <c>true</c> even thought it is not strictly speaking a power of two.
        /// </remarks>
        /// </summary>
        /// <param name="x">Value to test.</param>
        /// <returns>Is the given value an exact power of two.</returns>
        public static bool IsPowerOfTwo( this ulong x )
        {
            // A power of two has one set bit, so x & (x - 1) clears it to 0. For 8, 8 & 7 is 0,
            // giving true; for 6, 6 & 5 is 4, giving false. Zero gives false through the first
            // test.
            return x != 0 && ( x & ( x - 1 ) ) == 0;
        }
    }
}
