using System;
using System.Collections;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Office
{
    /// <summary>
    /// Sorted map read as a step function: each key starts an interval that lasts until the next
    /// key, and DefaultValue applies before the first key. Example: {1 Jan: 10, 1 Mar: 12} gives 10
    /// for 15 Feb and 12 for 1 Apr.
    /// </summary>
    public class IntervallListe<TKey, TValue> : SortedDictionary<TKey, TValue> where TKey : IComparable
    {
        public TValue DefaultValue { get; private set; }

        public IntervallListe(TValue defaultValue) : base()
        {
            this.DefaultValue = defaultValue;
        }

        public IntervallListe(TValue defaultValue, IDictionary<TKey, TValue> content)
            : base(content, Comparer<TKey>.Default)
        {
            this.DefaultValue = defaultValue;
        }
        /// <summary>
        /// Copies the entries and comparer into a new dictionary. Keys and values themselves are
        /// not cloned, which is what makes Copy shallow.
        /// </summary>
        private IntervallListe(IntervallListe<TKey, TValue> obj)
            : base(obj, obj.Comparer)
        {
            this.DefaultValue = obj.DefaultValue;
        }


        /// <summary>
        /// Liefert eine flacht kopie der Intervall Liste.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static IntervallListe<TKey, TValue> Copy(IntervallListe<TKey, TValue> obj) { return new IntervallListe<TKey, TValue>(obj); }

        /// <summary>
        /// Gibt den Wert zum Schlüssel zurück aus dieser Intervall Liste zurück
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TValue FromKey(TKey key)
        {
            // The loop walks keys in ascending order and keeps the last key not greater than key.
            // An exact match counts, so a price takes effect on its own date.
            if (key is null)
                throw new ArgumentNullException(nameof(key));
            TValue val = DefaultValue;
            foreach (var pair in this)
            {
                if (key.CompareTo(pair.Key) < 0)
                    break; // Wenn der gegebene Zeitpunkt älter als das Datum des KeyValuePairs ist, dann den vorigen benutzen und schließen
                val = pair.Value;
            }
            return val;
        }

        /// <summary>
        /// The bool is true when no key is at or below key. In that case TKey is default and the
        /// value is DefaultValue.
        /// </summary>
        public Tuple<TKey, TValue, bool> FromKeyWithKey(TKey key)
        {
            if (key is null)
                throw new ArgumentNullException(nameof(key));
            TKey kkey = default;
            bool isDefault = true;
            TValue val = DefaultValue;
            foreach (var pair in this)
            {
                if (key.CompareTo(pair.Key) < 0)
                    break; // Wenn der gegebene Zeitpunkt älter als das Datum des KeyValuePairs ist, dann den vorigen benutzen und schließen
                val = pair.Value;
                isDefault = false;
                kkey = pair.Key;
            }
            return new Tuple<TKey, TValue, bool>(kkey, val, isDefault);
        }

        /// <summary>
        /// Returns values whose keys lie in [a, b], both ends included. The value still in force at
        /// a is not returned unless a key equals a.
        /// </summary>
        public IEnumerable<TValue> BetweenKeys(TKey a, TKey b)
        {
            if (a is null) throw new ArgumentNullException("key a");
            if (b is null) throw new ArgumentNullException("key b");
            if (a.CompareTo(b) > 0) throw new ArgumentException("A muss kleiner als B sein");
            foreach (var pair in this)
            {
                if (a.CompareTo(pair.Key) > 0) continue; // Wenn a >= keypair überspringen
                if (b.CompareTo(pair.Key) < 0) break; // Wenn b < keypair mache Schleife kaputt
                yield return pair.Value; // Ansonsten Wert weitergeben
            }
        }

        /// <summary>
        /// Like BetweenKeys, but when no key equals a, the value in force at a (possibly
        /// DefaultValue) is yielded first. Example: keys 1 and 5, a=3, b=6 gives value(1), then
        /// value(5).
        /// </summary>
        public IEnumerable<TValue> BetweenKeysIncludePreviousOne(TKey a, TKey b)
        {
            if (a is null) throw new ArgumentNullException("key a");
            if (b is null) throw new ArgumentNullException("key b");
            if (a.CompareTo(b) > 0) throw new ArgumentException("A muss kleiner als B sein");
            TValue last = DefaultValue;
            bool first = true; int cmp;
            foreach (var pair in this)
            {
                cmp = a.CompareTo(pair.Key);
                // A key equal to a will be yielded by the normal path below, so no extra value is
                // needed.
                if (cmp == 0) first = false; // Der letzte relevante Wert kam direkt bei a
                if (first && cmp < 0) // Der letzte relevante Wert ist nicht bei a, enthält also den Wert an dem a sich befindet
                {
                    first = false; // nicht noch einmal zurückgeben bei negativem cmp
                    yield return last; // Ersten Wert weitergeben bevor irgendwelche anderen Werte kommen
                }
                last = pair.Value; // den letzten Wert für evtl. später benutzen
                if (cmp > 0) continue; // Wenn a >= keypair überspringen
                if (b.CompareTo(pair.Key) < 0) break; // Wenn b < keypair mache Schleife kaputt
                yield return pair.Value; // Ansonsten Wert weitergeben
            }
            // Reached when every key is below a, or the list is empty: yields the last value, or
            // DefaultValue for an empty list.
            if (first) yield return last; // Wenn der Wert noch nicht zurückgegeben wurde, wird er jetzt einfach zurückgegeben, da dies kein anderer als der direkt bei key ist
        }

    }
}
