/*
 * String and StringBuilder helpers: character filtering, detection and removal of characters from
 * chosen Unicode ranges, counting and searching, balanced-delimiter scanning for a small format
 * syntax, conditional joining, and fixed-length in-place replacement. IsIllegalCharacter is the
 * core of the Unicode part. ContainsIllegalCharacters and RemoveIllegalCharacters call it at each
 * index, and its result tells them whether one or two UTF-16 units belong to the flagged
 * character. StringVonObjekt uses IndexVonKlammernpaar to find where a format segment introduced
 * by ':' ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LORVAREL.Core.Util
{

    public static class StringHelper
    {

        /// <summary>
        /// Keeps each character of input that is not in illegalCharacters; for example, "a-b_c"
        /// with "-_" gives "abc".
        /// </summary>
        public static string Filter(this string input, string illegalCharacters)
        {
            StringBuilder clean = new StringBuilder(input.Length);
            for (int i = 0; i < input.Length; i++)
            {
                if (!illegalCharacters.Contains(input[i]))
                {
                    clean.Append(input[i]);
                }
            }
            return clean.ToString();
        }

        /// <summary>
        /// https://unicode-table.com/de/blocks/
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool ContainsIllegalCharacters(string input)
        {

            for (int i = 0; i < input.Length; i++)
            {
                // Stops at the first index that IsIllegalCharacter flags.
                if (IsIllegalCharacter(input, i) != IllegalCharacterScope.None)
                    return true;
            }
            
            return false;
        }

        /// <summary>
        /// Tells callers how many UTF-16 units the flagged character spans: Single means one,
        /// Surrogate means two.
        /// </summary>
        public enum IllegalCharacterScope
        {
            None,
            Single,
            Surrogate
        }

        /// <summary>
        /// https://unicode-table.com/de/blocks/
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index">index at which the char starts</param>
        /// <returns></returns>
        public static IllegalCharacterScope IsIllegalCharacter(string input, int index)
        {
            // A high surrogate at the end of the string has no following char and is treated as
            // legal.
            char chr = input[index];
            if (Char.IsHighSurrogate(chr) && index + 1 >= input.Length)
                return IllegalCharacterScope.None;

            //Surrugate chars must be handled double
            if (0xD800 <= chr && chr <= 0xDBFF)
            {
                char nextChr = input[index + 1];

                int utf32 = (chr - 0xD800) * (1 << 10) + (nextChr - 0xDC00) + 0x10000;

                if (0x1D000 <= utf32 && utf32 <= 0x1F77F)
                    return IllegalCharacterScope.Surrogate;
            }
            else if (Char.IsHighSurrogate(chr))
            {
                //to test for \xD83C\xDFXX ending at \xA3F
                char nextChr = input[index + 1];
                if (nextChr == 8419)//11111100011
                    return IllegalCharacterScope.Surrogate;
            }
            else //not a surrogate
            {
                // BMP characters in these ranges, and the symbols listed below, are flagged one
                // unit at a time.
                if(0x2100 <= chr && chr <= 0x27FF)
                    return IllegalCharacterScope.Single;

                if(0x2B05 <= chr && chr <= 0x2B07 )
                    return IllegalCharacterScope.Single;
                
                if(0x2934 <= chr && chr <= 0x2935 )
                    return IllegalCharacterScope.Single;
                
                if(0x3297 <= chr && chr <= 0x3299 )
                    return IllegalCharacterScope.Single;

                if(chr == '©' || chr == '®' || chr == '〽' || chr == '〰' || chr == '⭕' || chr == '⬜' || chr == '⬛' || chr == '⭐')
                {
                    return IllegalCharacterScope.Single;
                }
            }

            return IllegalCharacterScope.None;
        }

        public static string RemoveIllegalCharacters(string input)
        {

            StringBuilder sb = new StringBuilder(input.Length);

            for (int i = 0; i < input.Length; i++)
            {
                switch (IsIllegalCharacter(input, i))
                {
                    case IllegalCharacterScope.None:
                        sb.Append(input[i]);
                        break;
                    case IllegalCharacterScope.Single:
                        //remove
                        break;
                    case IllegalCharacterScope.Surrogate:
                        //remove and skip next char because its a surrogate and part of this character
                        i++;
                        break;
                }

            }

            return sb.ToString();
        }

        public static int GetLineCount(this string str)
        {
            // Counts pieces, not breaks: "a\nb" gives 2, and text without \n gives 1.
            return HowManyOf(str,'\n');
        }

        public static int HowManyOf(this string str, char chr)
        {
            if(string.IsNullOrEmpty(str))return 0;
            // Split yields one more piece than there are occurrences, so "a,b,c" with ',' gives 3.
            // Null or empty input gives 0.
            return str.Split(chr).Length;
        }

        /// <summary>
        /// Yields non-overlapping matches, because the search resumes after each hit; "aaaa"
        /// searched for "aa" gives 0 and 2. As an iterator, it runs the empty-value check only when
        /// enumeration starts. IndexOf(string, int) compares using the current culture.
        /// </summary>
        public static IEnumerable<int> AllIndecesOf(string source, string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("the string to find may not be empty", "value");
            int index = 0;
            while (true)
            {
                index = source.IndexOf(value, index);
                if (index == -1)
                    break;
                yield return index;
                index += value.Length;
            }
        }

        public static bool StartsWithInvariant(this string str, string value)
        {
            // Despite the name, the comparison is ordinal and ignores case.
            return str.StartsWith(value,StringComparison.OrdinalIgnoreCase);
        }

        public static string[] SplitExceptEmpty(this string str, params char[] sep){
            if(string.IsNullOrEmpty(str))return new string[0];
            // Empty pieces between separators are kept, so "a,,b" gives three parts. Only null or
            // empty input gives an empty array.
            return str.Split(sep);
        }

        /// <summary>
        /// Expects str[startIndex] to be the opening character, because depth is checked after
        /// every character; any other first character returns startIndex at once. With ':', ';',
        /// '\' and ":0.0\;x;r", the escaped ';' at index 5 is skipped and 7 is returned. A result
        /// of -1 means the pair never closed.
        /// </summary>
        public static int IndexVonKlammernpaar(char öffnen, char schließen, char escapen, string str, int startIndex){
            int counter = 0;
            bool escape = false;
            for(int i=startIndex;i<str.Length;i++){
                char zeichen = str[i];

                if(escape){
                    escape=false;
                    continue;
                }

                if(zeichen == öffnen)
                    counter++;
                else if(zeichen == schließen)
                    counter--;
                else if(zeichen == escapen)
                    escape=true;

                if(counter == 0)
                    return i;
            }
            return -1;
            
        }

        public static string Initialien(string name)
        {
            // Null or blank names give an empty string. The trimmed name is what gets split below.
            if (name == null || (name = name.Trim()) == "")
            {
                return "";
            }
            var splits = name.Split(' ');
            name = "";
            foreach (var str in splits)
            {
                try
                {
                    // Consecutive spaces produce empty pieces whose Substring throws, and the
                    // catch skips them, so "anna  maria" gives "AM".
                    name += str.Substring(0, 1).ToUpper();
                }
                catch (Exception) { }
            }
            return name;
        }

        public static string StringVonObjekt(IFormattable obj, ref string format, int startIndex,IFormatProvider formatProvider){
            //Durch @ Objekten folgt start == format.Length
            //Wenn danach noch :... : folgt ist das kein Problem, weil Substring Ausnahmen für die Länge 0 macht und nicht für den start index
            string ret;
            // With format ":0.00;rest" and startIndex 0, endIndex is 5, the object is formatted
            // with "0.00", and format becomes "rest". Escape characters in the segment reach
            // ToString unchanged. Without a closing ';', endIndex is -1 and Substring throws
            // ArgumentOutOfRangeException.
            if(format.Length > startIndex && format[startIndex] == ':'){
                int endIndex = IndexVonKlammernpaar(':',';','\\',format,startIndex);

                ret = obj.ToString(format.Substring(startIndex+1,endIndex-startIndex-1),formatProvider);

                format = format.Substring(endIndex+1);
            }else{
                // Without a segment, the parameterless ToString is used, so formatProvider is
                // ignored.
                ret = obj.ToString();

                format = format.Substring(startIndex);
            }
            
            return ret;
        }

        /// <summary>
        /// An empty string returns true, since no character fails the test.
        /// </summary>
        public static bool OnlyContains(this string str,params char[] chars)
        {
            var list = new HashSet<char>(chars);

            foreach (char c in str)
            {
                if (!list.Contains(c))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Every key must have the length of the first one, and an empty dictionary makes First
        /// throw. Each window of that length is looked up and overwritten in place, so sb never
        /// changes length. Later windows see the replaced text: {"ab":"ba"} turns "abb" into "bab"
        /// and then "bba".
        /// </summary>
        public static StringBuilder FastReplaceConstLen(this StringBuilder sb, Dictionary<string, string> repl)
        {
            int l = repl.Keys.First().Length;

            for (int i = 0; i <= sb.Length - l; i++)
            {
                var replace = Substring(sb, i, l);

                if (repl.ContainsKey(replace))
                {
                    ReplaceInPlace(sb, i, repl[replace]);
                }
            }
            return sb;
        }

        /// <summary>
        /// Copies len characters starting at start into a new string; a range past the end throws.
        /// </summary>
        public static string Substring(this StringBuilder sb, int start, int len)
        {
            var chars = new char[len];
            for (int i = 0; i < len; i++)
                chars[i] = sb[start + i];
            return new string(chars);
        }

        public static StringBuilder ReplaceInPlace(this StringBuilder sb, int start, string neu)
        {
            // Overwrites characters without inserting, so neu must fit inside sb from start. A
            // shorter neu leaves the rest of the old window unchanged.
            for (int i = 0; i < neu.Length; i++)
                sb[start + i] = neu[i];

            return sb;
        }

        public static bool IsNotNullOrWhiteSpace(string value)=> !string.IsNullOrWhiteSpace(value);
        public static bool IsNotNullOrEmpty(string value)=> !string.IsNullOrEmpty(value);

        /// <summary>
        /// A null checker keeps every item, and a null item that passes is appended as empty text.
        /// For example, glue ", " with IsNotNullOrWhiteSpace over "a", " ", "b" gives "a, b".
        /// </summary>
        public static string JoinIf(string glue, Func<string,bool> checker,IEnumerable<string> args){
            if(glue == null) throw new ArgumentNullException();
            if(args == null) throw new ArgumentNullException();

            var sb = new StringBuilder();

            var isFirst = true;
            foreach(var item in args){
                if(checker == null || checker(item)){
                    // isFirst places glue only between kept items, never before the first one.
                    if(!isFirst)
                        sb.Append(glue);
                    
                    sb.Append(item ?? "");
                    
                    isFirst = false;
                } 
            }

            return sb.ToString();
        }
        public static string JoinIf(string glue, Func<string,bool> checker,params string[] args)=> JoinIf(glue,checker,args.AsEnumerable());

        public static string TakeString(this string str, int count)
        {
            // Returns the first count characters, or the whole string when it is shorter. A
            // negative count throws.
            return str.Substring(0,Math.Min(str.Length,count));
        }

        public static bool IsAsciiLetter(this char c)
        {
            // Only the 52 ASCII letters pass, so accented letters return false.
            return ('a' <= c && c <= 'z') || ('A' <= c && c <= 'Z');
        }

    }

}
