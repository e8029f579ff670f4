using System;
using System.Globalization;
using System.Text;
using System.Linq;
using LORVAREL.Core.Connection;

namespace LORVAREL.Core.Materials.Employee
{
    /// <summary>
    /// Verwaltet Punktegutschriften für einen Mitarbeiter
    /// </summary>
    public class Punktekonto
    {
        /// <summary>
        /// The calendar comes from the culture current when the account is created, so week numbers
        /// follow that calendar.
        /// </summary>
        private global::System.Globalization.Calendar calendar = CultureInfo.CurrentCulture.Calendar;
        private int[] punkte;
        /// <summary>
        /// Punkte in der Kalenderwoche des entsprechenden Datums
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public int this[DateTime dt]
        {
            get { return punkte[Kalenderwoche(dt)]; }
            set { punkte[Kalenderwoche(dt)] = value; }
        }
        /// <summary>
        /// Punkte in einer Kalenderwoche abrufen
        /// </summary>
        /// <param name="kw"></param>
        /// <returns></returns>
        public int this[int kw]
        {
            get { return punkte[kw]; }
            set { punkte[kw] = value; }
        }

        /// <summary>
        /// Anzahl der Kalenderwochen in diesem Konto - mit 1 indiziert
        /// </summary>
        public int Kalenderwochen => punkte.Length - 1;

        /// <summary>
        /// Writes all slots, slot 0 first, separated by single spaces, in the form the string
        /// constructor reads.
        /// </summary>
        public string Datenbankstring
        {
            get
            {
                StringBuilder sb = new StringBuilder(punkte[0].ToString());
                for (int i = 1; i < punkte.Length; i++)
                {
                    sb.Append(' ');
                    sb.Append(punkte[i]);
                }
                return sb.ToString();
            }
        }
        /// <summary>
        /// Erstellt ein neues Punktekonto
        /// </summary>
        public Punktekonto()
        {
            // There are 54 slots because GetWeekOfYear yields weeks 1 to 53. Slot 0 is never
            // reached through a date, but it is still summed and stored.
            this.punkte = new int[54];
        }
        /// <summary>
        /// neu erstellen mit Vorgabepunkten
        /// </summary>
        /// <param name="datenbankString"></param>
        public Punktekonto(string datenbankString)
        {
            this.punkte = new int[54];
            // Blank input leaves all 54 slots at zero. More than 54 numbers, a leading or doubled
            // space, or a null string throws.
            if (datenbankString.Trim() == "")
                       return;
            string[] kws = datenbankString.Split(' ');
            for (int i = 0; i < kws.Length; i++)
            {
                this.punkte[i] = int.Parse(kws[i]);
            }
        }
        /// <summary>
        /// Konto mit Punkten
        /// </summary>
        /// <param name="punkte"></param>
        public Punktekonto(int[] punkte)
        {
            // The given array is kept, not copied. Its length sets Kalenderwochen and the valid
            // indexes.
            this.punkte = punkte;
        }
        /// <summary>
        /// Bestimme die Kalenderwoche zu einem Datum
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private int Kalenderwoche(DateTime dt)
        {
            // Days in early January that fall before the year's first four-day week get week 52 or
            // 53. Their points therefore go into the year's last slots.
            return calendar.GetWeekOfYear(dt, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }
        /// <summary>
        /// Bestimme die Gesamtzahl aller Punkt bis zum aktuellen Datum
        /// </summary>
        /// <returns></returns>
        public int PunkteBisHeute()
        {
            return PunkteBisDatum(DateTime.Today);
        }
        /// <summary>
        /// Summe der jemals alle eintragenen Punkte
        /// </summary>
        /// <returns></returns>
        public int PunkteGesamt()
        {
            return punkte.Sum();
        }
        /// <summary>
        /// Bestimme die Gesamtzahl aller Punkte bis zu einem angegebenen Datum
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public int PunkteBisDatum(DateTime dt)
        {
            return PunkteBisKW(Kalenderwoche(dt));
        }
        /// <summary>
        /// Bestimmt die Gesamtzahl aller Punkte bis zu einer Kalenderwoche
        /// </summary>
        /// <param name="kw"></param>
        /// <returns></returns>
        public int PunkteBisKW(int kw)
        {
            // Sums slots 0 through kw inclusive. For example, 5 points in week 1 and 3 in week 2
            // give 8 for kw 2. A kw above the last slot throws.
            int sum = 0;
            for (int i = 0; i <= kw; i++)
            {
                sum += this.punkte[i];
            }
            return sum;
        }
        public void Zurücksetzen(Punktekonto konto)
        {
            // Values are copied into the existing array, so references to this account stay valid.
            // konto must have at least as many slots as this account.
            for (int i = 0; i < punkte.Length; i++)
            {
                this.punkte[i] = konto.punkte[i];
            }
        }
    }
}
