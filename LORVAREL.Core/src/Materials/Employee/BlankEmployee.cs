using LORVAREL.Core.Values.Employee;
using System;

namespace LORVAREL.Core.Materials.Employee
{
    public class BlankEmployee : IMitarbeiterEinfach
    {
        public Mitarbeiternummer Mitarbeiternummer => Mitarbeiternummer.DummiNummer;
        public string MitarbeiternummerFormat { get; set; }
        public bool Inaktiv { get; set; }
        public string Vorname => "";
        public string Nachname => Name;
        public string Name { get; set; }
        public string Name_Getrennt => Nachname;
        public Personentyp Typ { get; set; }
        public string Personeninformation { get; set; }
        /// <summary>
        /// This class declares no == operator, so the check only holds when other is this very
        /// instance. A second BlankEmployee with the same Name is not equal.
        /// </summary>
        public bool Equals(IPerson other)
        {
            return other != null && this == other;
        }
        public bool Equals(IMitarbeiterEinfach other)
        {
            return other != null && this == other;
        }
        public string ToInfoString()
        {
            return Name;
        }
        /// <summary>
        /// The format and provider are ignored, so every format gives Name.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return ToInfoString();
        }
    }
}
