using System;
using System.Linq;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values.Office;
using LORVAREL.Core.Util;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Values.CountryInfos;
using LORVAREL.Core.Values;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace LORVAREL.Core.Materials.Office
{
    /// <summary>
    /// Ein Standort des Clients.
    /// </summary>
    public class Standort : APerson, IEquatable<Standort>
    {
        private int                    standortnummer;
        private string                 standortname;
        private Standortkürzel         standortkürzel;
        private AdresseGPS             adresse;
        protected string _firmenname;
        protected string _brand;
        protected string _tel1;
        protected string _tel2;
        protected string _mobil;
        protected string _email;
        /// <summary>
        /// The name fields are kept separately from the employee object so that a site can be
        /// loaded before the employees are, and matched up later through LeiterZuweisen.
        /// </summary>
        private string?               leiterName,
                                       leiterName2,
                                       leiterName3;
        private IMitarbeiter?           leiter;

        /// <summary>
        /// Gibt die ersten beiden Buchstaben des Standortnamen in Großbuchstaben zurück. Teilt der Standort mit einem anderen Standort diese Buchstaben, so werden die letzten 2-4 Buchstaben noch zur Identifikation verwendet
        /// </summary>
        public override string Personeninformation => standortkürzel.AlsString();

        /// <summary>
        /// Der Index des Standorts
        /// </summary>
        public int Standortnummer => standortnummer;
        /// <summary>
        /// Der Name des Standorts, den die Identifikation des Standorts errechnet
        /// </summary>
        public string Standortname => standortname;
        /// <summary>
        /// Die Kürzel des Standorts, also die identifizierenden Buchstaben
        /// </summary>
        public Standortkürzel Standortkürzel => standortkürzel;
        /// <summary>
        /// Die Adresse des Standorts
        /// </summary>
        public Adresse Adresse => adresse.Address;
        public AdresseGPS AdresseGPS => adresse;
        /// <summary>
        /// Der Name des Leiters, der für den Standort verantwortlich ist
        /// </summary>
        public string? LeiterName => leiterName;
        /// <summary>
        /// Der 2. Leiter, fals vorhanden
        /// </summary>
        public string? LeiterName2 => leiterName2;
        
        /// <summary>
        /// Der 3. Leiter, fals vorhanden
        /// </summary>
        public string? LeiterName3 => leiterName3;
        /// <summary>
        /// Der Leiter des Standorts als Objekt
        /// </summary>
        public IMitarbeiter? Leiter => leiter;
        /// <summary>
        /// Prüft, ob der Standort einen Leiter besitzt.
        /// </summary>
        public bool HatLeiter => !string.IsNullOrEmpty(leiterName);
        /// <summary>
        /// Prüft, ob der Leiter dem Standort zugeordnet wurde.
        /// </summary>
        public bool IstLeiterZugewiesen => leiter != null;
        /// <summary>
        /// Falls für den Standort eine separate Firma ermittelt werden konnte, wird hier der Firmenname hinterlegt
        /// </summary>
        public string Firmenname => _firmenname;
        public string Brand => _brand;
        public string Telefon1 => _tel1;
        public string Telefon2 => _tel2;
        public string MobilTelefon => _mobil;
        public string Email => _email;

        public bool Hidden { get; private set; }
        public bool Inactive { get; private set; }
        public bool Visible => !Hidden && !Inactive;

        /// <summary>
        /// Prüft, ob es sich um den Default-Standort handelt. Diese Info ist mit Vorsicht zu genießen, da der Standort auch manuell einen anderen Namen bekommen könnte.
        /// </summary>
        public bool IstDefaultStandort => standortnummer == 0 && standortname == "kein_Standort";
        /// <summary>
        /// Prüft, ob es sich um den Geschäftsleitungsstandort handelt. Diese Info ist mit Vorsicht zu genießen, da der Standort auch manuell einen anderen Namen bekommen könnte.
        /// </summary>
        public bool IstGeschäftsleitungStandort => standortnummer == -1 && standortname == "Geschäftsleitung";

        public ICountryInfo OfficeCountry { get; }
        /// <summary>
        /// Only the country code "CH" switches to Swiss francs; every other country falls back to
        /// euro.
        /// </summary>
        public string CurrencyShort => OfficeCountry.CountryCode == "CH" ? "CHF" : "EUR";
        public string CurrencySymbol => OfficeCountry.CountryCode == "CH" ? "CHF" : "€";

        /// <summary>
        /// Erstellt einen Standort
        /// </summary>
        /// <param name="nummer">Die ID des Standortes</param>
        /// <param name="name">Der Name des Standortes</param>
        /// <param name="kürzel">Das Kürzel des Standortes</param>
        /// <param name="adresse">Die Position der Lokalität</param>
        /// <param name="leiterName">Der Name des Leiters (optional)</param>
        /// <param name="firma">Der Name der verantwortlichen niederlassenden Firma (optional)</param>
        /// <param name="tel1">Hauptnummer der Niederlassung (optional)</param>
        /// <param name="tel2">Nebennummer der Niederlassung (optional)</param>
        /// <param name="mobil">Handynummer der Niederlassung (optional)</param>
        /// <param name="email">Email der Niederlassung (optional)</param>
        public Standort(int nummer, string name, Standortkürzel kürzel, ICountryInfo countryInfo, AdresseGPS adresse, string? leiterName, string? leiterName2, string? leiterName3, string? firma, string brand, string? tel1, string? tel2, string? mobil, string? email, bool hidden, bool inactive) : base(Personentyp.LORVAREL)
        {
            // The manager object stays null until LeiterZuweisen finds an employee whose name
            // matches leiterName.
            OfficeCountry = countryInfo;
            standortname = name;
            standortkürzel = kürzel;
            standortnummer = nummer;
            this.adresse = adresse;
            _firmenname = firma;
            _brand = brand;
            _tel1 = tel1;
            _tel2 = tel2;
            _mobil = mobil;
            _email = email;
            this.leiterName = leiterName;
            this.leiterName2 = leiterName2;
            this.leiterName3 = leiterName3;
            leiter = null;
            this.Hidden = hidden;
            this.Inactive = inactive;
        }
        /// <summary>
        /// Erstellt einen Standort
        /// </summary>
        /// <param name="nummer">Die ID des Standortes</param>
        /// <param name="name">Der Name des Standortes</param>
        /// <param name="kürzel">Das Kürzel des Standortes</param>
        /// <param name="adresse">Die Position der Lokalität</param>
        /// <param name="leiter">Der Leiter des Standortes (optional). Bitte angeben, falls das Objekt bekannt ist. </param>
        /// <param name="firma">Der Name der verantwortlichen niederlassenden Firma (optional)</param>
        /// <param name="tel1">Hauptnummer der Niederlassung (optional)</param>
        /// <param name="tel2">Nebennummer der Niederlassung (optional)</param>
        /// <param name="mobil">Handynummer der Niederlassung (optional)</param>
        /// <param name="email">Email der Niederlassung (optional)</param>
        public Standort(int nummer, string name, Standortkürzel kürzel, ICountryInfo countryInfo, AdresseGPS adresse, IMitarbeiter leiter, string? leiterName2, string? leiterName3, string? firma, string brand, string? tel1, string? tel2, string? mobil, string? email, bool hidden, bool inactive) : base(Personentyp.LORVAREL)
        {
            OfficeCountry = countryInfo;
            standortname = name;
            standortkürzel = kürzel;
            standortnummer = nummer;
            this.adresse = adresse;
            _firmenname = firma;
            _brand = brand;
            _tel1 = tel1;
            _tel2 = tel2;
            _mobil = mobil;
            _email = email;
            // Takes the name from the given object, so a null manager throws here; use the
            // name-based overload when no object is available.
            leiterName = leiter.Name;
            this.leiterName2 = leiterName2;
            this.leiterName3 = leiterName3;
            this.leiter = leiter;
            this.Hidden = hidden;
            this.Inactive = inactive;
        }


        /// <summary>
        /// Prüft, ob ein Mitarbeiter dem Standort zugeordnet ist und ordnet ihn falls möglich zu. Prüft anhand des Namens. Bei mehreren Leitern muss statt dem String-Resultat das IMitarbeiter-Array/Enumerable verwendet werden.
        /// </summary>
        /// <param name="leiter"></param>
        /// <returns><see langword="true"/> wenn der Mitarbeiter dem Standort zugeordnet werden kann, ansonsten <see langword="false"/></returns>
        public bool LeiterZuweisen(IMitarbeiter leiter)
        {
            // Matching is by exact name, so two employees with the same name cannot be told apart;
            // the first call that matches overwrites any manager already set.
            if (leiter.Name == leiterName) { this.leiter = leiter; return true; }
            return false;
        }
        /// <summary>
        /// Prüft, ob ein Mitarbeiter dem Standort zugeordnet ist und ordnet ihn falls möglich zu.
        /// </summary>
        /// <param name="leiter"></param>
        /// <returns><see langword="true"/> wenn der Mitarbeiter dem Standort zugeordnet werden kann, ansonsten <see langword="false"/></returns>
        public bool LeiterZuweisen(IEnumerable<IMitarbeiter> leiter)
        {
            // Stops at the first match; the order of the sequence decides which employee gets
            // assigned.
            foreach (var l in leiter)
            {
                if (LeiterZuweisen(l)) { return true; }
            }
            return false;
        }
        /// <summary>
        /// Prüft, ob der Mitarbeiter der Leiter des Standortes ist.
        /// </summary>
        /// <param name="leiter"></param>
        /// <returns><see langword="true"/> wenn der Mitarbeiter der Leiter am Standort ist, ansonsten <see langword="false"/></returns>
        public bool IstLeiter(IMitarbeiter leiter)
        {
            // Requires both name and employee number to match, and is always false while no
            // manager is assigned.
            return this.leiter != null && this.leiter.Name == leiter.Name && this.leiter.Mitarbeiternummer == leiter.Mitarbeiternummer;
        }

        public override bool Equals(object? obj)
        {
            if (!(obj is Standort standort))
            {
                return false;
            }
            return Equals(standort);
        }
        public bool Equals(Standort? standort)
        {
            if (standort == null)
            {
                return false;
            }

            // Equality needs number, name and abbreviation to match; the hash uses only the
            // number, which fits that rule because equal sites always share a number.
            return (standortnummer == standort.standortnummer
                && standortname == standort.standortname
                && standortkürzel == standort.standortkürzel);
        }
        public override int GetHashCode() => standortnummer;
        public override string ToString() => $"{standortname}";
        public override string ToInfoString() => $"Standort: {standortkürzel.AlsString()}";
    }


    /// <summary>
    /// Wie ein normaler <see cref="Standort"/>, aber inklusive weiterer Informationen
    /// </summary>
    public class StandortErweitert : Standort
    {
        protected string _betriebsnummer;
        protected string _steuernummer;
        protected Kontodaten _kontodaten;
        protected bool _kleinunternehmer;
        protected string _steuer,
                         _hrb,
                         _amtsgericht,
                         _vertreter;

        public string Betriebsnummer => _betriebsnummer;
        public string Steuernummerntyp => _steuer;
        public string Steuernummer => _steuernummer;
        public string HRB => _hrb;
        public string Amtsgericht => _amtsgericht;
        public string Vertreter => _vertreter;
        public Kontodaten Kontodaten => _kontodaten;
        public bool Kleinunternehmer => _kleinunternehmer;
        public int DefaultDueDays { get; }
        public StandortErweitert(int nummer, string name, Standortkürzel kürzel, ICountryInfo countryInfo, AdresseGPS adresse, IMitarbeiter leiter, string? leitername2, string? leitername3, string? firma, string brand, string? tel1, string? tel2, string? mobil, string? email, bool hidden, bool inactive,
            string betriebsnummer, string steuer, string steuernummer, string hrb, string amtsgericht, string vertreter, Kontodaten kontodaten, bool kleinunternehmer, int dueDays)
                : base(nummer, name, kürzel, countryInfo, adresse, leiter, leitername2, leitername3, firma, brand, tel1, tel2, mobil, email, hidden, inactive)
        {
            _betriebsnummer = betriebsnummer;
            _steuer = steuer;
            _steuernummer = steuernummer;
            _hrb = hrb;
            _amtsgericht = amtsgericht;
            _vertreter = vertreter;
            _kontodaten = kontodaten;
            _kleinunternehmer = kleinunternehmer;
            DefaultDueDays = dueDays;
        }
        /// <summary>
        /// Same as the constructor above, but takes the manager's name only, so the employee object
        /// has to be linked later through LeiterZuweisen.
        /// </summary>
        public StandortErweitert(int nummer, string name, Standortkürzel kürzel, ICountryInfo countryInfo, AdresseGPS adresse, string? leitername, string? leitername2, string? leitername3, string? firma, string brand, string? tel1, string? tel2, string? mobil, string? email, bool hidden, bool inactive,
            string betriebsnummer, string steuer, string steuernummer, string hrb, string amtsgericht, string vertreter, Kontodaten kontodaten, bool kleinunternehmer, int dueDays)
                : base(nummer, name, kürzel, countryInfo, adresse, leitername, leitername2, leitername3, firma, brand, tel1, tel2, mobil, email, hidden, inactive)
        {
            _betriebsnummer = betriebsnummer;
            _steuer = steuer;
            _steuernummer = steuernummer;
            _hrb = hrb;
            _amtsgericht = amtsgericht;
            _vertreter = vertreter;
            _kontodaten = kontodaten;
            _kleinunternehmer = kleinunternehmer;
            DefaultDueDays = dueDays;
        }
    }

    /// <summary>
    /// Eine Liste aus Standorten; implementiert <see cref="IEnumerable{Standort}"/>
    /// </summary>
    public class Standortliste : IEnumerable<Standort>
    {
        private List<Standort> standorte;

        /// <summary>
        /// Gibt den Standort anhand des angegebenen Index zurück
        /// </summary>
        /// <param name="index">Der Index</param>
        /// <returns>Den Standort</returns>
        public Standort this[int index] => standorte[index];
        /// <summary>
        /// Gibt den Standort anhand des angegebenen Namens zurück
        /// </summary>
        /// <param name="name">Der Name</param>
        /// <returns>Den Standort</returns>
        public Standort? this[string name] => standorte.FirstOrDefault(x => x.Standortname == name);
        /// <summary>
        /// Gibt den Standort anhand des angegebenen Kürzels zurück
        /// </summary>
        /// <param name="kürzel">Das Kürzel</param>
        /// <returns>Den Standort</returns>
        public Standort? this[Standortkürzel kürzel] => standorte.FirstOrDefault(x => x.Standortkürzel == kürzel);
        /// <summary>
        /// Erstellt eine neue Standortliste
        /// </summary>
        /// <param name="standorte">Die Liste aus Standorten</param>
        public Standortliste(IEnumerable<Standort> standorte)
        {
            // Copies the input so that later changes to the source sequence do not affect this
            // list.
            this.standorte = new List<Standort>(standorte);
        }
        /// <summary>
        /// Shares the passed list instead of copying it.
        /// </summary>
        private Standortliste(List<Standort> standorte)
        {
            this.standorte = standorte;
        }
        /// <summary>
        /// Findet einen Standort anhand seines Kürzels
        /// </summary>
        /// <param name="kürzel">Das Kürzel</param>
        /// <returns>Der Standort, andernfalls <see langword="null"/></returns>
        public Standort? StandortVonKürzel(string kürzel) => standorte.FirstOrDefault(x => x.Standortkürzel.AlsString() == kürzel);
        /// <summary>
        /// Findet einen Standort anhand seines Kürzels
        /// </summary>
        /// <param name="kürzel">Das Kürzel</param>
        /// <returns>Der Standort, andernfalls <see langword="null"/></returns>
        public Standort? StandortVonKürzel(Standortkürzel kürzel) => this[kürzel];
        /// <summary>
        /// Findet einen Standort anhand seiner Standortnummer
        /// </summary>
        /// <param name="nummer">Die Standortnummer</param>
        /// <returns>Der Standort, andernfalls <see langword="null"/></returns>
        public Standort? StandortVonNummer(int nummer) => standorte.FirstOrDefault(x => x.Standortnummer == nummer);
        /// <summary>
        /// Findet einen Standort anhand des Namens des Leiters
        /// </summary>
        /// <param name="leiter">Der Name des Leiters</param>
        /// <returns>Der Standort, andernfalls <see langword="null"/></returns>
        public Standort? StandortVonLeiter(string leiter) => standorte.FirstOrDefault(x => x.LeiterName != null && Regex.IsMatch(x.LeiterName, leiter));
        /// <summary>
        /// Findet einen Standort anhand des Objektes des Leiters
        /// </summary>
        /// <param name="leiter">Der Leiter</param>
        /// <returns>Der Standort, andernfalls <see langword="null"/></returns>
        public Standort? StandortVonLeiter(IMitarbeiterEinfach leiter) => standorte.FirstOrDefault(x => x.Leiter != null && x.Leiter.Mitarbeiternummer == leiter.Mitarbeiternummer);

        public IEnumerator<Standort> GetEnumerator()
        {
            foreach (var s in standorte)
            {
                yield return s;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
