/*
 * Holds German postal data in a static map from postal code to PostalInfo entries and in a trie
 * searched by telephone prefix, both created once by the static constructor through ladeListe. The
 * search methods scan every map entry with substring or prefix tests against the lowercased query.
 * The single-code lookups return the first entry for a code, or an empty or default value when the
 * code is unknown. OrteVonVorwahl reads the trie instead of the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORVAREL.Core.Values.CountryInfos;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Values.Address
{
    using SQLite;

    static class AddressInfo_DE
    {
        private static Dictionary<Postleitzahl, List<PostalInfo>> plzList;
        private static TrieNode<Tuple<Postleitzahl, PostalInfo>> _searchTree4Vorwahl;

        static AddressInfo_DE()
        {
            ladeListe();
        }

        /// <summary>
        /// Both structures start empty here; plzList is set as a side effect as well as returned.
        /// </summary>
        private static Dictionary<Postleitzahl, List<PostalInfo>> ladeListe()
        {
            _searchTree4Vorwahl = new TrieNode<Tuple<Postleitzahl, PostalInfo>>();


            var plzListe = new Dictionary<Postleitzahl, List<PostalInfo>>();

            plzList = plzListe;
            return plzList;
        }

        /// <summary>
        /// Tests the trimmed, lowercased query as a substring of each postal code's text; a
        /// matching code with several PostalInfo entries yields one tuple per entry.
        /// </summary>
        public static IEnumerable<Tuple<Postleitzahl, PostalInfo>> KnownPLZFromString(string plzPart)
        {
            plzPart = plzPart.Trim().ToLower();
            List<Tuple<Postleitzahl, PostalInfo>> ret = new List<Tuple<Postleitzahl, PostalInfo>>();

            foreach (var row in plzList)
            {
                if (row.Key.ToString().Contains(plzPart))
                {
                    foreach (var info in row.Value)
                    {
                        ret.Add(new Tuple<Postleitzahl, PostalInfo>(row.Key, info));
                    }
                }
            }
            return ret;
        }

        public static PostalInfo InfoFromPLZ(Postleitzahl plz)
        {
            if (plzList.ContainsKey(plz))
            {
                // A code can hold several entries; only the first is returned, and an unknown code
                // gives default(PostalInfo).
                return plzList[plz].First();
            }
            return default(PostalInfo);
        }
        /// <summary>
        /// Splits the query on spaces and keeps an entry only when every word matches, so "+ber
        /// -nord" keeps entries where some field starts with "ber" and no field contains "nord".
        /// </summary>
        public static IEnumerable<Tuple<Postleitzahl, PostalInfo>> KnownPLZorOrtFromString(string plzPart)
        {
            plzPart = plzPart.Trim().ToLower();
            var plzParts = plzPart.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
            var ret = new List<Tuple<Postleitzahl, PostalInfo>>();

            foreach (var info in plzList)
            {
                foreach (var row in info.Value)
                {
                    if (plzParts.All(s => isMatch(info.Key, row, s)))
                    {
                        ret.Add(new Tuple<Postleitzahl, PostalInfo>(info.Key, row));
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// A leading "-" inverts the result and a following "+" switches from contains to
        /// starts-with; the order matters, since "+-x" searches for the prefix "-x". A lone "-"
        /// leaves an empty string, which every field contains, so that word matches nothing.
        /// </summary>
        private static bool isMatch(Postleitzahl plz, PostalInfo info, string s)
        {
            var f = new Func<string, string, bool>((x, y) => x.ToLower().Contains(y));
            bool not = false;
            if (s.StartsWith("-"))
            {
                not = true;
                s = s.Substring(1);
            }
            if (s.StartsWith("+"))
            {
                f = (x, y) => x.ToLower().StartsWith(y);
                s = s.Substring(1);
            }
            // Only the field side is lowered here; the word is already lowercase because
            // KnownPLZorOrtFromString lowers the whole query first.
            return not ^ (f(plz.ToString(), s) || f(info.adminArea, s) || f(info.location, s));
        }

        public static IEnumerable<string> LocationsFromPostalCode(Postleitzahl postalCode)
        {
            if (plzList.ContainsKey(postalCode))
            {
                return plzList[postalCode].Select(x => x.location);
            }
            return Enumerable.Empty<string>();
        }

        public static string OrtVonPLZ(Postleitzahl plz)
        {
            if (plzList.ContainsKey(plz))
            {
                return plzList[plz].First().location;
            } else
            {
                // Unknown codes give an empty string rather than null, as in VorwahlVonPLZ below.
                return "";
            }
        }
        public static string VorwahlVonPLZ(Postleitzahl plz)
        {
            if (plzList.ContainsKey(plz))
            {
                return plzList[plz].First().telephonePrefix;
            }
            else
            {
                return "";
            }
        }

        public static IEnumerable<string> OrteVonVorwahl(string vorwahl)
        {
            // Whitespace and leading zeros are removed before the trie lookup, so "030" and "30"
            // query the same key.
            var result = _searchTree4Vorwahl.GetItemsWhichPrefixesKeyString((vorwahl.Trim()).TrimStart('0'));
            if (result != null)
            {
                // Locations are grouped by trimmed name and ordered by how many entries share each
                // name, most frequent first; the LINQ query runs only when it is enumerated.
                var ret = result.GroupBy(r => r.Item2.location.Trim()).OrderByDescending(grp => grp.Count()).Select(grp => grp.Key);
                return ret;
            }

            return Enumerable.Empty<string>();
        }
    }
}
