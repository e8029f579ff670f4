/*
 * Wraps a private copy of a customer list and exposes it by position, by regex name lookup and as
 * a sequence of either IKunde or IKundeEinfach.
 */
using LORVAREL.Core.Materials.Customer;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;


namespace LORVAREL.Core.Materials.Customer
{

    public class Kundenliste : IEnumerable<IKunde>, IEnumerable<IKundeEinfach>
    {
        List<IKunde> kunden;

        public IKunde this[int index]
        {
            get
            {
                return kunden[index];
            }
        }

        /// <summary>
        /// The name is used as a regular expression, so a partial match in the forename or the
        /// surname is enough, and characters such as '.' or '(' act as pattern syntax; the first
        /// hit in list order wins, and null is returned if none match.
        /// </summary>
        public IKunde this[string name]
        {
            get
            {
                return kunden.FirstOrDefault(x => Regex.IsMatch(x.Vorname, name) || Regex.IsMatch(x.Nachname, name));
            }
        }

        public IKunde this[string vorname, string nachname]
        {
            get
            {
                // A match in either part is enough; the forename and the surname are not required
                // to match together.
                return kunden.FirstOrDefault(x => Regex.IsMatch(x.Vorname, vorname) || Regex.IsMatch(x.Nachname, nachname));
            }
        }

        /// <summary>
        /// Returns the internal list itself, so changes made through it show up in this Kundenliste
        /// and its enumerators.
        /// </summary>
        public List<IKunde> Kunden
        {
            get
            {
                return kunden;
            }
        }


        /// <summary>
        /// Eine neue Liste
        /// </summary>
        /// <param name="kunden"></param>
        public Kundenliste(IKunde[] kunden)
        {
            // The constructors copy their input, so later changes to the caller's array or
            // sequence do not reach this list.
            this.kunden = new List<IKunde>(kunden);
        }

        /// <summary>
        /// Eine neue Liste
        /// </summary>
        /// <param name="kunden"></param>
        public Kundenliste(IEnumerable<IKunde> kunden)
        {
            this.kunden = kunden.ToList();
        }



        public IEnumerator<IKunde> GetEnumerator()
        {
            foreach (IKunde k in kunden)
            {
                yield return k;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (IKunde k in kunden)
            {
                yield return k;
            }
        }

        IEnumerator<IKundeEinfach> IEnumerable<IKundeEinfach>.GetEnumerator()
        {
            foreach (IKundeEinfach k in kunden)
            {
                yield return k;
            }
        }
    }

}
