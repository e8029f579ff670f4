/*
 * Extension helpers for sequences, strings and nested dictionaries and lists. They cover edit
 * distance, fuzzy substring search, keyed and path lookups with fallbacks, add-or-create for
 * dictionaries of lists or dictionaries, and sorted insertion. They also cover three-valued
 * any/all tests, lazy concatenation, folds, sums, variance and counting. The members share no
 * state. FuzzyContains slides a window over a string and calls the threshold overload of
 * LevenshteinDistance, which in turn calls the generic edit distance. The sorted dictionary
 * helpers and MergeSorted all put items in place through AddSorted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LORVAREL.Core.Values;

namespace LORVAREL.Core.Util
{

    public static class IEnumerableHelper
    {
        /// <summary>
        /// Zeigt ähnlichkeit zweier Sequenzen
        /// höher die Zahl desto verschiedener sind die Sequenzen
        /// </summary>
        public static int LevenshteinDistance<T>(this IEnumerable<T> first, IEnumerable<T> second)
            where T : IEquatable<T>
        {
            // Computes the edit distance using two rolling rows instead of a full matrix, so
            // memory grows with the length of the second sequence only. For example, "ab" against
            // "ac" gives 1. The first sequence may be enumerated more than once (Any, then Count
            // or foreach), so it must yield the same items each time.
            if (first == null)
                throw new ArgumentNullException(nameof(first));
            if (second == null)
                throw new ArgumentNullException(nameof(second));

            // LINQ uses ICollection to optimize operation such as Count()
            // to avoid using Linq.Count() which enumerates the whole collection
            // we do the optimization manually
            IEnumerable<T> secondasenumerable;
            int secondCount;

            // The second sequence is walked once per item of the first, so it needs a cheap count
            // and must enumerate repeatably. Collections and strings are used as they are, and
            // anything else is copied to an array once.
            if (second is ICollection<T>)
            {
                ICollection<T> asCollection = (ICollection<T>)second;
                secondasenumerable = asCollection;
                secondCount = asCollection.Count;
            }
            // fast path for string, .Length is O(1)
            else if (typeof(T) == typeof(char) && second is string)
            {
                string asStr = second as string;
                secondasenumerable=second;
                secondCount = asStr.Length;
            }
            // now just use LINQ
            else
            {
                // we need random access to calculate the distance
                T[] asArray = second.ToArray();
                secondasenumerable = asArray;
                secondCount = asArray.Length;
            }

            // An empty first sequence costs one insertion per item of the second, so the distance
            // is its count. For example, "" against "abc" gives 3.
            if (!first.Any())
                return secondCount;
            else if (secondCount == 0)
                return first.Count();

            // our iterators
            int row1Iterator;

            // row0 holds the distances for the prefix of first handled so far, and row1 is filled
            // for the current item. Both have one extra slot for the empty prefix of second.
            var row0 = new int[secondCount + 1];
            var row1 = new int[secondCount + 1];

            // Base row: turning an empty prefix of first into the first i items of second costs i.
            for (int i = 0; i <= secondCount; i++)
                row0[i] = i;

            row1Iterator = 0;
            // Trace for "ab" against "ac": row0 starts as [0,1,2]. Item 'a' gives row1 = [1,0,1].
            // After the swap, item 'b' gives [2,1,1], and the result is 1.
            foreach (var item in first)
            {
                row1Iterator++;
                // Column 0 means matching the current prefix of first against nothing, which costs
                // its length.
                row1[0] = row1Iterator;
                int columnIterator = 0;

                foreach (var item2 in secondasenumerable)
                {
                    columnIterator++;
                    // Cost taken from the cell above, in the previous row at the same column, plus
                    // one.
                    int insertions = row0[columnIterator] + 1;
                    // Cost taken from the cell to the left in the current row, plus one. This is
                    // why the row is filled left to right.
                    int deletions = row1[columnIterator - 1] + 1;
                    // Cost taken from the diagonal cell, free when the two items are equal and one
                    // otherwise.
                    int substitutions = row0[columnIterator - 1] + (item.Equals(item2) ? 0 : 1);

                    row1[columnIterator] = Math.Min(insertions, Math.Min(deletions, substitutions));
                }

                // swap
                var swap = row0;
                // The swap makes the finished row the previous row for the next item. The old
                // array is reused and overwritten, so no allocation happens per item.
                row0 = row1;
                row1 = swap;
            }
            // After the last swap, the final row sits in row0, and its last cell is the distance
            // between the whole sequences.
            return row0[secondCount];
        }
        /// <summary>
        /// Checks whether some window of haystack is close enough to needle, testing each window
        /// with the threshold overload of LevenshteinDistance. The windows are longer than needle
        /// by the threshold fraction, so a match can absorb extra characters.
        /// </summary>
        public static bool FuzzyContains(this string haystack, string needle, double threshold)
        {
            int hl = haystack.Length;
            int nl = needle.Length;

            // A haystack shorter than needle can never contain it, so the search stops early.
            if (hl < nl)
                return false; // is shorter than

            // Window length: needle length scaled by 1 + threshold, truncated toward zero. For
            // example, needle length 4 and threshold 0.5 give (int)6.0 = 6.
            int lengthreq = (int)((1 + threshold) * nl);

            // The window is capped at the haystack length, so Substring never runs past the end.
            if (lengthreq > hl)
                lengthreq = hl;

            // Last valid start index. With haystack length 10 and a window of 6, starts 0 to 4
            // give five windows.
            int itend = hl - lengthreq;
            for (int i = 0; i <= itend; i++)
            {
                var substr = haystack.Substring(i, lengthreq);
                // Returns at the first window that passes. Later windows are not examined.
                if (substr.LevenshteinDistance(needle, threshold))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Edit distance minus the plain length difference (the edits any pair of these lengths
        /// needs), divided by the length of second and compared with threshold. For example,
        /// "abcdef" against "abcd" has distance 2 and difference 2, so (2 - 2) / 4 = 0 &lt; 0.5
        /// gives true.
        /// </summary>
        public static bool LevenshteinDistance(this string first, string second, double threshold)
        {
            int lf = first.Length;
            int ls = second.Length;
            double correctcount = Math.Abs(lf - ls);
            // Calls the generic overload. A string is not an ICollection<char>, so it takes the
            // string branch there.
            var distance = LevenshteinDistance(first, second);
            return (((double)distance - correctcount) / ls < threshold);
        }
        /// <summary>
        /// Single-key lookup that gives fallback instead of throwing when the key is absent. A
        /// stored default value is still returned as it is.
        /// </summary>
        public static E FromKeyOrDefault<T, E>(this IDictionary<T, E> dic, T key, E fallback)
        {
            if (!dic.TryGetValue(key, out var result))
            {
                result = fallback;
            }
            return result;
        }
        /// <summary>
        /// returns fallback if key not found, null is valid value
        /// <para/> input : dic[a][b][c][..]
        /// <para/> keys: a,b,c,...
        /// </summary>
        public static T FromSubKeyOrDefault<T>(this System.Collections.IDictionary dic, T fallback, params object[] keys)
        {
            // keys must hold at least one entry, because the walk reads keys[0] before any check.
            return FromSubKeyOrDefault_internal(dic, fallback, keys, 0);
        }
        /// <summary>
        /// Walks one dictionary level per key. For example, keys ("a","b") on {a:{b:5}} returns 5.
        /// A missing key, or a non-dictionary value before the last key, gives fallback.
        /// </summary>
        private static T FromSubKeyOrDefault_internal<T>(System.Collections.IDictionary dic, T fallback, object[] keys, int index)
        {
            if (dic.Contains(keys[index]))
            {
                if (index == keys.Length - 1)
                {
                    // The last key reached: the raw value is cast to T, so a stored value of
                    // another type throws InvalidCastException instead of giving fallback.
                    return (T)dic[keys[index]];
                }
                else
                {
                    if (dic[keys[index]] is System.Collections.IDictionary nextlayer)
                    {
                        return FromSubKeyOrDefault_internal(nextlayer, fallback, keys, index + 1);
                    }
                    else
                    {
                        return fallback;
                    }
                }
            }
            else
            {
                return fallback;
            }
        }
        /// <summary>
        /// returns fallback if key not found, null is valid value
        /// <para/> input : lst[a][b][c][..]
        /// <para/> keys: a,b,c,...
        /// </summary>
        public static T FromSubKeyOrDefaultAllowList<T>(this System.Collections.IDictionary dic, T fallback, params object[] keys)
        {
            // Same path walk, but each level may be a dictionary or a list, so indexed lists can
            // appear inside the nesting.
            return FromSubKeyOrDefault_internal_dictOrList(dic, fallback, keys, 0);
        }
        /// <summary>
        /// returns fallback if key not found, null is valid value
        /// <para/> input : lst[a][b][c][..]
        /// <para/> keys: a,b,c,...
        /// </summary>
        public static T FromSubKeyOrDefault<T>(this System.Collections.IList lst, T fallback, params object[] keys)
        {
            return FromSubKeyOrDefault_internal_dictOrList(lst, fallback, keys, 0);
        }
        /// <summary>
        /// Recursion over mixed levels. For example, keys ("items", 1, "name") on {items:[x,
        /// {name:"n"}]} returns "n". An object that is neither a dictionary nor a list, reached
        /// with keys still left, falls through to fallback.
        /// </summary>
        private static T FromSubKeyOrDefault_internal_dictOrList<T>(object obj, T fallback, object[] keys, int index)
        {
            if (obj is System.Collections.IDictionary)
            {
                var lst = obj as System.Collections.IDictionary;
                if (lst.Contains(keys[index]))
                {
                    if (index == keys.Length - 1)
                    {
                        return (T)lst[keys[index]];
                    }
                    else
                    {
                        var argument = lst[keys[index]];
                        // A null value in the middle of the path cannot be descended into, so the
                        // walk gives fallback.
                        if (argument != null)
                        {
                            return FromSubKeyOrDefault_internal_dictOrList(argument, fallback, keys, index + 1);
                        }
                        else
                        {
                            return fallback;
                        }
                    }
                }
                else
                {
                    return fallback;
                }
            }
            else if (obj is System.Collections.IList)
            {
                var lst = obj as System.Collections.IList;
                // List keys go through Convert.ToInt32, so both a boxed 1 and the string "1"
                // select index 1. A key that cannot be converted throws instead of giving
                // fallback.
                int argument = Convert.ToInt32(keys[index]);
                // An index outside 0..Count-1 gives fallback instead of an out-of-range exception.
                if (argument >= 0 && argument < lst.Count)
                {
                    if (index == keys.Length - 1)
                    {
                        return (T)lst[argument];
                    }
                    else
                    {
                        var argumentobj = lst[argument];
                        if (argumentobj != null)
                        {
                            return FromSubKeyOrDefault_internal_dictOrList(argumentobj, fallback, keys, index + 1);
                        }
                        else
                        {
                            return fallback;
                        }
                    }
                }
                else
                {
                    return fallback;
                }
            }
            return fallback;
        }
        /// <summary>
        /// Creates and stores an empty list the first time a key is seen, then appends. Returns the
        /// list that now holds the item.
        /// </summary>
        public static List<E> AddToList<T, E>(this IDictionary<T, List<E>> dic, T key, E item)
        {
            if (!dic.TryGetValue(key, out List<E> list))
            {
                dic.Add(key, list = new List<E>());
            }
            list.Add(item);
            return list;
        }
        /// <summary>
        /// Same create-on-first-use as AddToList, but appends every item of the sequence.
        /// </summary>
        public static List<E> AddToListRange<T, E>(this IDictionary<T, List<E>> dic, T key, IEnumerable<E> items)
        {
            if (!dic.TryGetValue(key, out List<E> list))
            {
                dic.Add(key, list = new List<E>());
            }
            list.AddRange(items);
            return list;
        }
        /// <summary>
        /// Inserts into the key's list at its sorted position through AddSorted. The list must
        /// already be ordered by cmp for the binary search to find the right place.
        /// </summary>
        public static List<E> AddToListSorted<T, E>(this IDictionary<T, List<E>> dic, T key, E item, IComparer<E> cmp)
        {
            List<E> list;
            if (!dic.ContainsKey(key))
            {
                dic.Add(key, list = new List<E>());
            }
            else
            {
                list = dic[key];
            }
            list.AddSorted(item, cmp);
            return list;
        }
        public static List<E> AddToListSorted<T, E, K>(this IDictionary<T, List<E>> dic, T key, E item, Func<E, K> keySelector) where K : IComparable
        {
            // Builds a comparer that orders items by their selected key. keySelector runs twice
            // per comparison.
            var cmp = Comparer<E>.Create((x, y) => keySelector(x).CompareTo(keySelector(y)));

            List<E> list;
            if (!dic.ContainsKey(key))
            {
                dic.Add(key, list = new List<E>());
            }
            else
            {
                list = dic[key];
            }
            list.AddSorted(item, cmp);
            return list;
        }
        /// <summary>
        /// Creates the inner dictionary on first use of the outer key. The inner Add throws
        /// ArgumentException if innerkey is already present.
        /// </summary>
        public static Dictionary<E, F> AddToSubDict<T, E, F>(this IDictionary<T, Dictionary<E, F>> dic, T key, E innerkey, F item)
        {
            Dictionary<E, F> dict;
            if (!dic.ContainsKey(key))
            {
                dic.Add(key, dict = new Dictionary<E, F>());
            }
            else
            {
                dict = dic[key];
            }
            dict.Add(innerkey, item);
            return dict;
        }
        /// <summary>
        /// Two-level add-or-create: the outer key gets a dictionary, and the inner key gets a list
        /// through AddToList.
        /// </summary>
        public static Dictionary<E, List<F>> AddToSubDictList<T, E, F>(this IDictionary<T, Dictionary<E, List<F>>> dic, T key, E innerkey, F item)
        {
            Dictionary<E, List<F>> dict;
            if (!dic.ContainsKey(key))
            {
                dic.Add(key, dict = new Dictionary<E, List<F>>());
            }
            else
            {
                dict = dic[key];
            }
            dict.AddToList(innerkey, item);
            return dict;
        }
        /// <summary>
        /// Like AddToSubDictList, but the item lands at its sorted position in the inner list
        /// according to cmp.
        /// </summary>
        public static Dictionary<E, List<F>> AddToSubDictListSorted<T, E, F>(this IDictionary<T, Dictionary<E, List<F>>> dic, T key, E innerkey, F item, IComparer<F> cmp)
        {
            Dictionary<E, List<F>> dict;
            if (!dic.ContainsKey(key))
            {
                dic.Add(key, dict = new Dictionary<E, List<F>>());
            }
            else
            {
                dict = dic[key];
            }
            dict.AddToListSorted(innerkey, item, cmp);
            return dict;
        }
        /// <summary>
        /// Index-based projection into an array sized from src.Count. The source must not change
        /// size while this runs.
        /// </summary>
        public static E[] SelectArray<T, E>(this IList<T> src, Func<T, E> selector)
        {
            var list = new E[src.Count];
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = selector(src[i]);
            }
            return list;
        }
        /// <summary>
        /// Index-based projection into a list whose capacity is preset to the source count.
        /// </summary>
        public static List<E> SelectList<T, E>(this IList<T> src, Func<T, E> selector)
        {
            var list = new List<E>(src.Count);
            for (int i = 0; i < src.Count; i++)
            {
                list.Add(selector(src[i]));
            }
            return list;
        }
        public static List<E> MergeSorted<E>(this IList<E> list_a, IList<E> list_b, IComparer<E> cmp)
        {
            // Starts from a copy of list_a, which AddSorted assumes is already ordered by cmp.
            // Each item of list_b is then inserted at its sorted position.
            List<E> result = new List<E>(list_a);
            foreach (var item in list_b)
            {
                result.AddSorted(item, cmp);
            }
            // Distinct uses default equality, not cmp, and keeps the first occurrence of each
            // value in the merged order.
            return result.Distinct().ToList();
        }
        /// <summary>
        /// Returns the index where the item was placed. An empty list takes it at 0 without
        /// searching.
        /// </summary>
        public static int AddSorted<E>(this List<E> result, E item, IComparer<E> cmp)
        {
            int index = 0;
            if (result.Count == 0)
            {
                result.Add(item);
            }
            else
            {
                // BinarySearch returns a negative complement when no equal item exists. For
                // example, inserting 4 into [1,3,5] gives ~2, so the item goes in at index 2. When
                // an equal item is found, the new item goes in before that match.
                index = result.BinarySearch(item, cmp);
                if (index < 0)
                {
                    index = ~index;
                }
                result.Insert(index, item);
            }
            return index;
        }
        public static void AddSorted<E>(this LinkedList<E> result, E item, IComparer<E> cmp)
        {
            if (result.Count == 0)
            {
                result.AddFirst(item);
            }
            else
            {
                // Fast paths: an item not smaller than the last goes at the end, and one not
                // larger than the first goes at the front. This spares the walk for appends in
                // order.
                if (cmp.Compare(result.Last.Value, item) <= 0)
                {
                    result.AddLast(item);
                }
                else
                {
                    if (cmp.Compare(result.First.Value, item) >= 0)
                    {
                        result.AddFirst(item);
                    }
                    else
                    {
                        // At this point the first node is smaller than the item and the last is
                        // larger, so the walk from the second node always finds a larger node and
                        // inserts before it.
                        LinkedListNode<E> current = result.First;
                        while ((current = current.Next) != null)
                        {
                            if (cmp.Compare(current.Value, item) > 0)
                            {
                                result.AddBefore(current, item);
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// macht logisches ODER. Gibt true zurück wenn mindestens einer der angegeben Booleans <see cref="TrileanK3.True"/> ist.
        /// Gibt false zurück wenn alle Booleans <see cref="TrileanK3.False"/> sind
        /// In allen weiteren Fällen wird <see cref="TrileanK3.Intermediate"/> zurückgegeben
        /// </summary>
        public static TrileanK3 AnyTri<T>(this IEnumerable<T> lst, Func<T,TrileanK3> pred)
        {
            // Scans left to right and stops at the first True. An empty sequence gives False.
            bool found_one_intermediate = false;
            foreach (var item in lst)
            {
                TrileanK3 result = pred(item);

                // Returns as soon as a result passes the boolean test. Otherwise it only remembers
                // whether an Intermediate was seen.
                if (result)
                {
                    return TrileanK3.True;
                }
                else if(result== TrileanK3.Intermediate)
                {
                    found_one_intermediate = true;
                }
            }

            return found_one_intermediate ? TrileanK3.Intermediate : TrileanK3.False;
        }
        /// <summary>
        /// macht logisches UND. Gibt true zurück wenn mindestens alle angegeben Booleans <see cref="TrileanK3.True"/> sind.
        /// Gibt false zurück wenn mindestens eine der Booleans <see cref="TrileanK3.False"/> sind
        /// In allen weiteren Fällen wird <see cref="TrileanK3.Intermediate"/> zurückgegeben
        /// </summary>
        public static TrileanK3 AllTri<T>(this IEnumerable<T> lst, Func<T, TrileanK3> pred)
        {
            // Mirror of AnyTri: stops at the first result that fails the boolean test and returns
            // False. An empty sequence gives True.
            bool found_one_intermediate = false;
            foreach (var item in lst)
            {
                TrileanK3 result = pred(item);

                if (!result)
                {
                    return TrileanK3.False;
                }
                else if (result == TrileanK3.Intermediate)
                {
                    found_one_intermediate = true;
                }
            }
            return found_one_intermediate ? TrileanK3.Intermediate : TrileanK3.True;
        }
        /// <summary>
        /// Gibt <see cref="TrileanK3.True"/> zurück wenn keines der Elemente false ergibt,
        /// <see cref="TrileanK3.False"/> wenn alle Elemente false ergeben.
        /// Wenn sowohl true als auch false vorkommen, wird <see cref="TrileanK3.Intermediate"/> zurückgegeben
        /// </summary>
        public static TrileanK3 NoneAllIntermediate<T>(this IEnumerable<T> lst, Func<T, bool> pred)
        {
            // Each flag records whether pred has returned that value at least once.
            bool foundAtLeastOneTrue = false;
            bool foundAtLeastOneFalse = false;
            foreach (var item in lst)
            {
                bool res = pred(item);
                foundAtLeastOneTrue |= res;
                foundAtLeastOneFalse |= !res;
                // Once both values have appeared, no later item can change the answer, so the scan
                // stops. For example, [true, false, ...] returns Intermediate after two items.
                if (foundAtLeastOneTrue && foundAtLeastOneFalse)
                {
                    return TrileanK3.Intermediate;
                }
            }
            // Only false values seen gives False. Only true values, or an empty sequence, gives
            // True.
            if (foundAtLeastOneFalse)
            {
                return TrileanK3.False;
            }
            return TrileanK3.True;
        }

        public static T MethodeAufEnumerable<T, E>(IEnumerable<E> lst, Func<E, T> methode)
        {
            return default(T);
        }

        /// <summary>
        /// Lazy flattening: methode runs for an item only when enumeration reaches that item, and
        /// again on every fresh enumeration.
        /// </summary>
        public static IEnumerable<E> ConcatSubsequence<T, E>(this IEnumerable<T> lst, Func<T, IEnumerable<E>> methode)
        {
            foreach (var item in lst)
            {
                foreach (var item2 in methode(item))
                {
                    yield return item2;
                }
            }
            yield break;
        }

        /// <summary>
        /// Lazily yields first, then each inner sequence in order. Nothing is enumerated until the
        /// result is.
        /// </summary>
        public static IEnumerable<T> ConcatMultisequences<T>(this IEnumerable<T> first, IEnumerable<IEnumerable<T>> multi)
        {
            foreach (var item in first)
            {
                yield return item;
            }

            foreach (var seq in multi)
            {
                foreach (var item in seq)
                {
                    yield return item;
                }
            }
        }
        public static IEnumerable<T> ConcatMultisequences<T>(this IEnumerable<T> first, params IEnumerable<T>[] multi)
        {
            // The cast makes the call bind to the sequence-of-sequences overload. Without it, the
            // call would resolve to this params overload and call itself again.
            return ConcatMultisequences(first, (IEnumerable<IEnumerable<T>>)multi);
        }
        /// <summary>
        /// Verbindet mehrere Enumerables(welche wiederrum selber enumerables enhalten), und erzeugt daraus einen Set(also eindeutige Elemente)
        /// </summary>
        /// <typeparam name="T">Typ des Elements einer Ebene(also eines enumerables, welches loc und co zugehörig ist)</typeparam>
        /// <param name="lst">Sequenz von Sequenzen</param>
        public static ISet<E> UnionSubsequence<T, E>(this IEnumerable<T> lst, Func<T, IEnumerable<E>> methode)
        {
            // Uses the default equality comparer for E, so an item repeated in several inner
            // sequences appears once.
            var result = new HashSet<E>();
            foreach (var item in lst)
            {
                result.UnionWith(methode(item));
            }
            return result;
        }

        /// <summary>
        /// erstellt einen String aus einer Liste of Objekten
        /// </summary>
        public static string StringAusEnumerable(this System.Collections.IEnumerable lst, Func<Object, string> methode)
        {
            // Appends each mapped string with no separator. An empty sequence gives an empty
            // string.
            StringBuilder cache = new StringBuilder();
            foreach (var item in lst)
            {
                cache.Append(methode(item));
            }
            return cache.ToString();
        }
        /// <summary>
        /// erstellt einen String aus einer Liste von T
        /// </summary>
        public static string StringAusEnumerable<T>(this IEnumerable<T> lst, Func<T, string> methode)
        {
            // Generic form of the method above: each item is passed to methode as T, and the
            // results are concatenated with no separator.
            StringBuilder cache = new StringBuilder();
            foreach (var item in lst)
            {
                cache.Append(methode(item));
            }
            return cache.ToString();
        }
        /// <summary>
        /// Like StringAusEnumerable, but with separator between the mapped items. Nothing is placed
        /// before the first or after the last.
        /// </summary>
        public static string StringJoin<T>(this IEnumerable<T> lst, string separator, Func<T, string> methode)
        {
            return String.Join(separator, (from e in lst select methode(e)));
        }
  
        /// <summary>
        /// faltet eine Liste(enumerable)
        /// </summary>
        /// <typeparam name="E">typ where</typeparam>
        /// <param name="lst">Enumerable</param>
        /// <param name="methode">Funktion</param>
        /// <param name="initval">intialvalue</param>
        /// <returns>Ergebnis</returns>
        public static E Reduce<E>(this System.Collections.IEnumerable lst, Func<E, Object, E> methode, E initval)
        {
            // Left fold: the accumulator passes through methode item by item. For example, adding
            // over [1,2,3] from 0 gives 6, and an empty sequence returns initval as it is.
            foreach (var item in lst)
            {
                initval = methode(initval, item);
            }
            return initval;
        }
        public static E Reduce<T, E>(this IEnumerable<T> lst, Func<E, T, E> methode, E initval)
        {
            // Generic form of the fold above: the accumulator starts at initval and each item is
            // passed to methode as T.
            foreach (var item in lst)
            {
                initval = methode(initval, item);
            }
            return initval;
        }

        /// <summary>
        /// Berechnet die summe mit einer divisionsanweisung, die das ergebnis in <see cref="TimeSpan"/> ausgibt
        /// </summary>
        public static TimeSpan Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, TimeSpan> selector)
        {
            // Starts at TimeSpan.Zero, so an empty source gives zero. A total beyond the TimeSpan
            // range throws OverflowException.
            var result = TimeSpan.Zero;
            foreach (var element in source)
            {
                result += selector(element);
            }
            return result;
        }
        /// <summary>
        /// Berechnet die summe mit einer divisionsanweisung, die das ergebnis in <see cref="Money"/> ausgibt
        /// </summary>
        public static Money Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, Money> selector)
        {
            // Starts at Money.Zero and adds each selected value, so an empty source gives
            // Money.Zero.
            var result = Money.Zero;
            foreach (var element in source)
            {
                result += selector(element);
            }
            return result;
        }
        public static Money Sum(this IEnumerable<Money> source)
        {
            // Same total as the selector overload, but it adds the elements directly.
            var result = Money.Zero;
            foreach (var element in source)
            {
                result += element;
            }
            return result;
        }
        public static decimal Variance(this IEnumerable<decimal> source)
        {
            // Population variance as the mean of squares minus the square of the mean. For
            // example, {1,3} gives 5 - 4 = 1. The source is enumerated twice, and Average throws
            // on an empty sequence.
            var avg = source.Average();
            return source.Average(x => x * x) - (avg * avg);
        }
        public static double Variance(this IEnumerable<double> source)
        {
            // Same formula for doubles. When values are large and close together, subtracting two
            // nearly equal numbers can lose precision.
            var avg = source.Average();
            return source.Average(x => x * x) - (avg * avg);
        }
        public static decimal Variance<T>(this IEnumerable<T> source,Func<T,decimal> selector)
        {
            // The selector runs twice per element, once for each Average pass.
            var avg = source.Average( selector);
            return source.Average(x => { var result= selector(x); return result * result; }) - (avg * avg);
        }
        public static double Variance<T>(this IEnumerable<T> source, Func<T, double> selector)
        {
            // Double version of the selector overload: the selector runs twice per element, once
            // for each Average pass.
            var avg = source.Average(selector);
            return source.Average(x => { var result = selector(x); return result * result; }) - (avg * avg);
        }
        public static IDictionary<TKey, int> GroupCount<TSource, TKey>(this IEnumerable<TSource> src, Func<TSource, TKey> generateKey)
        {
            // Counts occurrences per generated key. The first sighting inserts 1, and later ones
            // increment it. A null key throws from Dictionary.
            IDictionary<TKey, int> dict = new Dictionary<TKey, int>();

            foreach (var item in src)
            {
                TKey key = generateKey(item);
                if (dict.ContainsKey(key))
                {
                    dict[key]++;
                }
                else
                {
                    dict.Add(key, 1);
                }
            }
            return dict;
        }
        public static IDictionary<TSource, int> GroupCount<TSource>(this IEnumerable<TSource> src)
        {
            // Same counting as the keyed overload, but with each element used as its own key.
            IDictionary<TSource, int> dict = new Dictionary<TSource, int>();

            foreach (var item in src)
            {
                var key = item;
                if (dict.ContainsKey(key))
                {
                    dict[key]++;
                }
                else
                {
                    dict.Add(key, 1);
                }
            }
            return dict;
        }
        public static IDictionary<TKey, TAccumulate> GroupAggregate<TSource, TKey, TAccumulate>(this IEnumerable<TSource> src, Func<TSource, TKey> keyselector, TAccumulate seed, Func<TAccumulate, TSource, TAccumulate> func_aggregate)
        {
            // Each key starts from seed and folds its items in source order. For example, summing
            // [a:1, b:2, a:3] from 0 gives {a:4, b:2}. A reference-type seed is shared by every
            // key.
            IDictionary<TKey, TAccumulate> dict = new Dictionary<TKey, TAccumulate>();

            foreach (var item in src)
            {
                TKey key = keyselector(item);
                if (!dict.TryGetValue(key, out var curvalue))
                {
                    curvalue = seed;
                }
                dict[key] = func_aggregate(curvalue, item);
            }
            return dict;
        }
        public static TSource MinElement<TSource>(this IEnumerable<TSource> src, Comparison<TSource> compareFunc) 
        {
            // isFirst lets the first item be taken without a comparison. An empty source returns
            // default.
            bool isFirst = true;
            TSource curminelement = default;

            foreach (var item in src)
            {
                // The strict less-than keeps the earliest of equal minimum elements.
                if (isFirst || compareFunc(item, curminelement) < 0)
                {
                    curminelement = item;
                    isFirst = false;
                }
            }
            return curminelement;
        }
        public static bool HasDuplicates<T>(this IEnumerable<T> src)
        {
            // HashSet.Add returns false for an item already present, so the scan stops at the
            // first repeat. For example, [1,2,1] returns true on the third item.
            var hs = new HashSet<T>();
            foreach (var item in src)
            {
                if (!hs.Add(item))
                {
                    return true;
                }
            }
            return false;
        }
        public static bool HasDuplicates<T>(this IEnumerable<T> src, IEqualityComparer<T> comparer)
        {
            // Same early-exit check, with equality decided by the given comparer.
            var hs = new HashSet<T>(comparer);
            foreach (var item in src)
            {
                if (!hs.Add(item))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
