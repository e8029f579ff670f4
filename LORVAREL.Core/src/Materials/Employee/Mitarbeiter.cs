/*
 * Mitarbeiter extends the number, names and inactive flag of MitarbeiterEinfach with the full
 * employee record. That record holds the rank, rights, job title, wage history, points account,
 * addresses and contacts, employment data, and tax and insurance data. One constructor takes every
 * value from the database. The other creates a recruiting candidate with a null number, a zero ID
 * and defaults for the rest. MitarbeiterInfoAktualisieren later sets the ID and number, and within
 * this class no other method changes a field after construction. Equality and the hash code go by
 * the employee number, and ToStringFormat adds the codes 'i' and 'W' to those of the base classes.
 */
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Tax;
using System;

namespace LORVAREL.Core.Materials.Employee
{
    /// <summary>
    /// Repräsentiert einen einzelnen Mitarbeiter.
    /// </summary>
    public class Mitarbeiter : MitarbeiterEinfach, IMitarbeiter, IEquatable<Mitarbeiter>
    {
        /// <summary>
        /// The nine job titles on offer, with DefaultJobbezeichnung as the first of them. Neither
        /// constructor checks a given title against this list.
        /// </summary>
        public static readonly string[] Jobbezeichnungen = new string[]
        {
            "Gartenzauberer" , "Flyerverteiler", "Repräsentant" , "Probearbeiter" , "Areamanager" , "Sekretär" , "Praktikant" , "Geschäftsführer" , "Sonstiges" };
        public static readonly string DefaultJobbezeichnung = "Gartenzauberer";
        /// <summary>
        /// The database ID, kept apart from the employee number. It stays 0 for a recruiting
        /// candidate until MitarbeiterInfoAktualisieren sets it.
        /// </summary>
        private int id;
        private UserRank rang;
        private string jobbezeichnung;
        private BenutzerRechte rechte;
        private LohndatenListe lkzl;
        private Punktekonto punktekonto;
        private Adresse wohnadresse;
        private Standort standort;
        private string telefon;
        private string mobil;
        private string email;
        private string _etin;
        private DateTime _geburtstag;
        private DateTime _arbeitsbeginn;
        private ErledigterAuftragListe eal;
        private Beschäftigungsform _beschäftigungsform;
        private Tariff _abrechnungstarif;
        private Kontodaten _konto;
        private DateTime? _rvBefreit;
        private string _steuerID;
        private decimal _steuersatz;
        private string _rvNummer;
        private string _kvNummer;
        private string _kvName;
        private bool _kvPrivat;
        private Steuerklasse _steuerklasse;
        private int _childCount;
        private bool _wohnadresseFreigeben;
        private string _telefon2;
        private string _mobil_sms;
        private string _email2;
        private string _emailEltern;
        private string _benutzername;
        private AnredeEnum _anrede;
        private string _status;
        /// <summary>
        /// Only the constructors assign this field. The recruiting constructor leaves it null.
        /// </summary>
        private readonly int? _atlasID;
        #region Auf Infos von außen zugreifen
        public int ID => id;
        public AnredeEnum Anrede => _anrede;
        public UserRank Rang => rang;
        public BenutzerRechte Rechte => rechte;
        /// <summary>
        /// These getters return the stored objects themselves, so a caller that adds wage records
        /// or points changes this employee's data.
        /// </summary>
        public LohndatenListe LohnklassenZeiträume => lkzl;
        public Punktekonto PunkteKonto => punktekonto;
        public Adresse Wohnadresse => wohnadresse;
        public bool WohnadresseFreigeben => _wohnadresseFreigeben;
        public Standort Standort => standort;
        public string Telefon => telefon;
        public string Telefon2 => _telefon2;
        public string Mobil => mobil;
        public string Mobil_SMS => _mobil_sms;
        public string EMail => email;
        public string EMail2 => _email2;
        public string EMail_Eltern => _emailEltern;
        public string Etin => _etin;
        public DateTime Geburtstag => _geburtstag;
        public DateTime Arbeitsbeginn => _arbeitsbeginn;
        public ErledigterAuftragListe Aufträge => eal;
        public Beschäftigungsform Beschäftigungsform => _beschäftigungsform;
        public string Status => _status;
        public Tariff Abrechnungstarif => _abrechnungstarif;
        public Kontodaten Konto => _konto;
        public DateTime? RVBefreit => _rvBefreit;
        public string SteuerID => _steuerID;
        public decimal Steuersatz => _steuersatz;
        public string Rentenversicherungsnummer => _rvNummer;
        public string Krankenkassennummer => _kvNummer;
        public string Krankenkasse => _kvName;
        public bool PrivatKrankenversichtert => _kvPrivat;
        public Steuerklasse Steuerklasse => _steuerklasse;
        public int ChildCount => _childCount;
        #endregion
        public string Jobbezeichnung => jobbezeichnung;
        public string Benutzername => _benutzername;
        public int? AtlasID => _atlasID;
        /// <summary>
        /// Erstelle ein Mitarbeiter-Objekt, wie es aus der Datenbank kommt.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="vorname"></param>
        /// <param name="nachname"></param>
        /// <param name="mitarbeiternummer"></param>
        /// <param name="rang"></param>
        /// <param name="rechteString"></param>
        /// <param name="jobbezeichnung"></param>
        /// <param name="geburtstag"></param>
        /// <param name="lkzl"></param>
        /// <param name="standort"></param>
        /// <param name="adresse"></param>
        /// <param name="telefon"></param>
        /// <param name="mobil"></param>
        /// <param name="email"></param>
        /// <param name="punktekonto"></param>
        /// <param name="arbeitsbeginn"></param>
        /// <param name="etin"></param>
        /// <param name="beschäftigungsform"></param>
        /// <param name="abrechnungstarif"></param>
        /// <param name="konto"></param>
        /// <param name="rvBefreit"></param>
        /// <param name="steuerID"></param>
        /// <param name="steuersatz"></param>
        /// <param name="rvNummer"></param>
        /// <param name="kvNummer"></param>
        /// <param name="kvName"></param>
        /// <param name="kvPrivat"></param>
        /// <param name="steuerklasse"></param>
        /// <param name="childCount"></param>
        /// <param name="atlasID"></param>
        public Mitarbeiter(/* Info */int id, string vorname, string nachname, Mitarbeiternummer mitarbeiternummer, bool inaktiv, UserRank rang, BenutzerRechte rechte, string jobbezeichnung,
            DateTime geburtstag, LohndatenListe lkzl,
            /* Ort */ Standort standort, Adresse adresse, bool wohnadresseFreigeben, string telefon, string telefon2, string mobil, string mobilSMS, string email, string email2, string emailEltern,
            /* Punktekonto */ Punktekonto punktekonto, DateTime arbeitsbeginn, string etin, Beschäftigungsform beschäftigungsform, Tariff abrechnungstarif, string status, Kontodaten konto,
            /* Steuer */ string rvNummer, DateTime? rvBefreit, string steuerID, decimal steuersatz, string kvNummer, string kvName, bool kvPrivat, Steuerklasse steuerklasse, int childCount, string benutzername
            /* Sonstiges */, AnredeEnum anrede, int? atlasID)
            : base(mitarbeiternummer, inaktiv, vorname, nachname)
        {
            // Info
            this.id = id;
            this.rang = rang;
            this.rechte = rechte;
            this.jobbezeichnung = jobbezeichnung;
            // No argument of this constructor is checked, so a null wage list, points account or
            // address is stored as it is and read back as null.
            this.lkzl = lkzl;
            // Ort
            this.standort = standort;
            this.wohnadresse = adresse;
            this._wohnadresseFreigeben = wohnadresseFreigeben;
            this.telefon = telefon;
            this._telefon2 = telefon2;
            this.mobil = mobil;
            this._mobil_sms = mobilSMS;
            this.email = email;
            this._email2 = email2;
            this._emailEltern = emailEltern;
            // Punktekonto
            this.punktekonto = punktekonto;
            this._arbeitsbeginn = arbeitsbeginn;
            this._geburtstag = geburtstag;
            this._etin = etin;
            this._beschäftigungsform = beschäftigungsform;
            this._abrechnungstarif = abrechnungstarif;
            this._status = status;
            // Steuer
            this._konto = konto;
            this._rvBefreit = rvBefreit;
            this._steuerID = steuerID;
            this._steuersatz = steuersatz;
            this._rvNummer = rvNummer;
            this._kvNummer = kvNummer;
            this._kvName = kvName;
            this._kvPrivat = kvPrivat;
            this._steuerklasse = steuerklasse;
            this._childCount = childCount;
            this._benutzername = benutzername;
            this._anrede = anrede;
            this._atlasID = atlasID;
        }
        /// <summary>
        /// Erstelle einen Mitarbeiter zur Rekrutierung.
        /// </summary>
        /// <param name="vorname"></param>
        /// <param name="nachname"></param>
        /// <param name="wohnort"></param>
        /// <param name="email"></param>
        /// <param name="standort"></param>
        /// <exception cref="ArgumentNullException">Ist der Wohnort oder der Standort null?</exception>
        public Mitarbeiter(string vorname, string nachname,
            Adresse wohnort, string email, Standort standort, string benutzername)
            : base(null, false, vorname, nachname)
        {
            // These checks run after the base constructor has already stored the names and the
            // null number. The email and the user name are not checked.
            if (wohnort == null)
            {
                throw new ArgumentNullException(nameof(wohnort), "Der Wohnort darf nicht null sein");
            }
            if (standort == null)
            {
                throw new ArgumentNullException(nameof(standort), "Der Standort darf nicht null sein");
            }
            // Info
            rang = UserRank.Gartenpfleger;
            // A candidate starts with rank Gartenpfleger, rights VOID, the default job title and
            // no wage history.
            rechte = BenutzerRechte.VOID;
            jobbezeichnung = DefaultJobbezeichnung;
            // An empty list, so every wage lookup falls back to Lohndaten.Default.
            lkzl = new LohndatenListe();
            // Ort
            this.standort = standort;
            this.wohnadresse = wohnort;
            this.telefon = "";
            this.mobil = "";
            this.email = email;
            // Steuer
            this._steuerklasse = Steuerklasse.I;
            this._childCount = 0;
            // Punktekonto
            this.punktekonto = new Punktekonto();
            // interaktives
            this.jobbezeichnung = DefaultJobbezeichnung;
            this._wohnadresseFreigeben = false;
            this._telefon2 = "";
            this._mobil_sms = "";
            this._email2 = "";
            this._emailEltern = "";
            // The creation moment, time of day included, not just the date.
            this._arbeitsbeginn = DateTime.Now;
            this._geburtstag = new DateTime(1970, 1, 1, 1, 0, 0);
            this._etin = "";
            this._beschäftigungsform = Beschäftigungsform.Kurzfristig;
            this._abrechnungstarif = Tariff.Junior;
            this._status = "";
            this._konto = new Kontodaten("", "", "");
            this._rvBefreit = null;
            this._steuerID = "";
            this._steuersatz = 0;
            this._rvNummer = "";
            this._kvNummer = "";
            this._kvName = "";
            this._kvPrivat = false;
            this._benutzername = benutzername;
            this._anrede = AnredeEnum.Keine;
            this._atlasID = null;
        }
        /// <summary>
        /// The only method in this class that replaces the ID and number after construction. Hash
        /// and equality depend on the number, so an object kept in a hash-based collection must be
        /// taken out before this call and put back after it. Until it runs for a candidate,
        /// GetHashCode calls GetHashCode on a null number and throws NullReferenceException.
        /// </summary>
        public void MitarbeiterInfoAktualisieren(int id, Mitarbeiternummer mitarbeiternummer)
        {
            this.id = id;
            this.mitarbeiternummer = mitarbeiternummer;
        }
        /// <summary>
        /// Gives e.g. "A B (Gartenpfleger)", since Name is first name, space, surname.
        /// </summary>
        public override string ToString()
        {
            return $"{Name} ({Rang})";
        }
        /// <summary>
        /// The base classes get the format first, so a code they handle takes precedence. Here 'i'
        /// writes the ID and removes one character, so "iX" gives the ID text, leaves "X" and
        /// returns true. An unknown code yields null and false, and an empty format yields "" and
        /// false.
        /// </summary>
        protected override bool ToStringFormat(ref string format, out string str, IFormatProvider formatProvider)
        {
            if (base.ToStringFormat(ref format, out str, formatProvider))
            {
                return true;
            }
            else if (string.IsNullOrEmpty(format))
            {
                str = "";
                return false;
            }
            else
            {
                string s = "";
                switch (format[0])
                {
                    case 'i':
                        s = ID.ToString();
                        break;
                    case 'W':
                        // The helper receives the format by reference and returns at once, so it
                        // decides how many characters are consumed.
                        str = StringHelper.StringVonObjekt(this.wohnadresse, ref format, 1, formatProvider);
                        return true;
                    default:
                        str = null;
                        return false;
                }
                format = format.Substring(1);
                str = s;
                return true;
            }
        }

        /// <summary>
        /// Matches the Equals overloads below, which all compare only the employee number.
        /// </summary>
        public override int GetHashCode()
        {
            return mitarbeiternummer.GetHashCode();
        }

        /// <summary>
        /// Goes through the base's Equals(IMitarbeiterEinfach), so any implementation whose number
        /// compares equal counts as equal, not only a Mitarbeiter.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj as IMitarbeiterEinfach);
        }
        public bool Equals(Mitarbeiter other)
        {
            if (other == null)
            {
                return false;
            }
            return mitarbeiternummer == other.mitarbeiternummer;
        }
        public bool Equals(IMitarbeiter other)
        {
            if (other == null)
            {
                return false;
            }
            return mitarbeiternummer == other.Mitarbeiternummer;
        }

        /// <summary>
        /// The text is trimmed, then parsed case-sensitively by Enum.Parse, so " Gartenpfleger "
        /// becomes UserRank.Gartenpfleger. A numeric string parses to that integer even without a
        /// matching member. Null, empty or unknown input gives UserRank.VOID, unless fehler is
        /// true, in which case the caught exception is thrown again.
        /// </summary>
        public static UserRank RangVonString(string rang, bool fehler = false)
        {
            try
            {
                return (UserRank)Enum.Parse(typeof(UserRank), rang.Trim());
            }
            catch (Exception e)
            {
                if (fehler)
                {
                    throw e;
                }
                return UserRank.VOID;
            }
        }
    }
}
