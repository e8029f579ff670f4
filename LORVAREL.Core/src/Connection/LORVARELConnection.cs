/*
 * Wraps the server's named commands for the client: connecting and logging in, session checks,
 * document IDs, error tickets, offices, contract areas, articles and tools. Most calls build a
 * parameter dictionary through WebClient under a command name, send it and turn the reply into
 * values. List replies arrive as one flat string array, which the Parse helpers and the record
 * lambdas read field by field from a start index that they advance as they go. Connect stores the
 * session ID that the server returns, and Logout clears it together with WebClient's last session
 * ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.CountryInfos;
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values.Tax;
using LORVAREL.Core.Values.FlyerDistribution;
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Phone;
using LORVAREL.Core.Values.Office;
using LORVAREL.Core.Materials.Inventory;

namespace LORVAREL.Core.Connection {
    public static partial class LORVARELConnection {
        
        /// <summary>
        /// Public and mutable; Connect reads it at call time, so a different server must be set
        /// before connecting.
        /// </summary>
        public static string ServerAddress = "https://debug-program.example/Main.php";

        /// <summary>
        /// Set by Connect and reset to null by Logout.
        /// </summary>
        public static string SessionID { get; set; }
        
        #region Connect / Login

        /// <summary>
        /// The caller's platform details and optional API number go with the server address to
        /// WebClient.ConnectCacheUrl, and its result replaces any earlier session ID.
        /// </summary>
        public static async Task Connect(int? defaultApi, string appName, string appVersion, string osVersion, string device) {
            SessionID = await WebClient.ConnectCacheUrl(ServerAddress, defaultApi, appName, appVersion, osVersion, device);
        }

        public static async Task<bool> IsSessionValidAsync() {
            var parameters = WebClient.CreateSessionDict("Xping");
            var result = await WebClient.Load(parameters, null, null);
            // Only the exact reply "true" counts as valid; any other text, including "1", gives
            // false.
            return result == "true";
        }

        /// <summary>
        /// Builds the login request as a query string without sending it, so that the caller can
        /// produce the sign that Login later needs.
        /// </summary>
        public static (long msgTime, string msg) GetLoginMessage(string name, string password) {
            var dict = WebClient.CreateSessionDict("einloggen", name, password);

            var currentTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // Unix seconds at call time; the same value comes back as msgTime, so Login's signtime
            // can match the string that was signed.
            dict["signtime"] = currentTime.ToString();

            // Keys are sorted and each value is URI-escaped, so the text is fixed for given
            // inputs; for example, keys b and a become "a=…&b=…", and a space in a value becomes
            // %20.
            var parameters = string.Join("&", dict.OrderBy(x => x.Key).Select(kv => kv.Key + "=" + Uri.EscapeDataString(kv.Value)));

            return (currentTime, parameters);
        }
        
        /// <summary>
        /// Sends the credentials with the key, time and sign from the signing step, then reads the
        /// JSON reply into a LoginInfo.
        /// </summary>
        public static async Task<LoginInfo> Login(string name, string password, string key, long time, string sign) {
            var values = new Dictionary<string, string> {
                ["Val"] = WebClient.Encode(name, password),
                ["key"] = key,
                ["signtime"] = time.ToString(),
                ["sign"] = sign,
                ["cmd"] = "einloggen",
            };
            
            var json = await WebClient.LoadJsonLegacy(values);
            
            // Every string read from the reply is trimmed before it is parsed, so padded server
            // values still parse.
            var firstname = json["user"]["forename"].String.Trim();
            var lastname = json["user"]["surname"].String.Trim();
            var user = new MitarbeiterEinfach(Mitarbeiternummer.Parse(json["user"]["number"].String.Trim()), false,firstname, lastname);
            // Enum.Parse throws for a rank name that UserRank does not define, so an unknown rank
            // fails the whole login.
            var rank = (UserRank) Enum.Parse(typeof(UserRank), json["user"]["rank"].String.Trim());
            var office = int.Parse(json["office"]["number"].String.Trim());
            var weatherStation = json["office"]["weather"].String.Trim();
            var tariff = Converter.ParseEnumFlags<Tariff>(json["user"]["tariff"].String.Trim());
            // Taxes are parsed only when the reply holds an array; any other JSON type leaves
            // taxes null.
            var taxes = json["taxes"].Type == JSONObject.JSONType.Array ? TaxValues.Parse(json["taxes"], false) : null;
            // A missing or non-integer atlas value becomes -1.
            var atlasID = json["atlas"].IntOrNull ?? -1;
            var privileges = AllPrivileges.FromString(json["priv"].String);
            
            return new LoginInfo(name, user, rank, office, tariff, weatherStation, taxes, atlasID, privileges);
        }

        /// <summary>
        /// The session fields are cleared only after the logout request finishes; if that await
        /// throws, SessionID and WebClient.LastSessionID keep their values.
        /// </summary>
        public static async Task Logout() {
            await WebClient.Load(WebClient.CreateValueDict(SessionID, "logout"));

            WebClient.LastSessionID = null;
            SessionID = null;
            LORVARELConnection.Claire.utils = null;
        }
        #endregion
        
        #region Random

        public static async Task<bool> CheckDocumentID(string documentID) {
            var values = WebClient.CreateSessionDict("checkDocID", documentID);
            var result = await WebClient.Load(values);
            // This check accepts both "true" and "1" as success, unlike IsSessionValidAsync.
            return result == "true" || result == "1";
        }

        /// <summary>
        /// The server's JSON reply is read as a single string, and that string is the new document
        /// ID.
        /// </summary>
        public static async Task<string> RequestDocumentID(string group, int subgroup) {
            var parameters = WebClient.CreateSessionDict("createDocID",group, subgroup);
            var result = await WebClient.LoadJson(parameters);
            return result.String;
        }
        #endregion

        #region Error reporting

        /// <summary>
        /// Opens an error ticket; errors may be null, in which case null is passed in place of its
        /// JSON text.
        /// </summary>
        public static async Task<Guid> ReportProblem(string appName, string office, int employeeNumber, string userAgent, bool isGpsEnabled, string log, JSONObject? errors) {
            var parameters = WebClient.CreateSessionDict("errCreTicket", appName, office, employeeNumber, userAgent, isGpsEnabled, log, errors?.ToJson());
            var split = await WebClient.Send(parameters);
            // Element 1 of the split reply must be a GUID text; Guid.Parse throws if it is missing
            // or malformed.
            var ticket = Guid.Parse(split[1]);
            return ticket;
        }
        
        /// <summary>
        /// Adds the latitude, longitude and time of a GPS fix to an existing ticket; true only when
        /// element 1 of the reply is "1".
        /// </summary>
        public static async Task<bool> UpdateProblemLocation(Guid ticket, GPSTime location) {
            var parameters = WebClient.CreateSessionDict("errAddTicLoc", ticket, location.Location.Lat, location.Location.Lon, location.Time);
            var split = await WebClient.Send(parameters);
            return split[1] == "1";
        }

        /// <summary>
        /// Progress goes straight to WebClient.SendFileLegacyAsync; the method returns nothing and
        /// signals failure only by throwing.
        /// </summary>
        public static async Task UploadErrorFile(string description, string notes, FileData file, Action<int> progress) {
            var parameters = WebClient.CreateSessionDict("errUploadFile", description, notes);
            var result = await WebClient.SendFileLegacyAsync(parameters, file, progress);
            // A null result or one that does not start with "true" throws, and the raw result goes
            // into the ServerException.
            if(result?.StartsWith("true") != true)
                throw new ServerException(ErrorCode.Upload_FailedToUploadOrUnknownResult, result);
        }
        #endregion
        
        #region Parser

        /// <summary>
        /// Cuts a flat field array into records of ctorlen fields each, calling parser with each
        /// record's start index. A negative count means everything from i to the end; for example,
        /// split of length 6, ctorlen 2 and i 0 gives n = 3, and parser is called at indices 0, 2
        /// and 4.
        /// </summary>
        public static T[] ParseArray<T>(string[] split, int ctorlen, Func<string[], int, T> parser, int i = 0, int count = -1) {
            if(i < 0) throw new ArgumentOutOfRangeException();
            if(ctorlen <= 0) throw new ArgumentOutOfRangeException();
            if(count < 0) count = split.Length - i;

            var iEnd = i + count;

            var n = count / ctorlen;
            var ret = new T[n];

            for(int r = 0; i < iEnd; r++) {
                var val = parser(split, i);
                i += ctorlen;
                ret[r] = val;
            }
            return ret;
        }
        
        
        /// <summary>
        /// Entries are separated by spaces and each entry holds two comma-separated numbers; for
        /// example, "50.1,8.6 51.2,9.0" yields two tuples. The sequence is lazy, so parse errors
        /// appear only when it is enumerated.
        /// </summary>
        public static IEnumerable<GPSTuple> ParseGPSArray(string list, GPSOrder order = GPSOrder.LatLon) => list
            .SplitExceptEmpty(' ')
            .Select(x => ParseGPSTuple(x.Split(','), 0, order));

        /// <summary>
        /// With LatLon the first GPSTuple argument comes from split[i] and the second from
        /// split[i+1]; any other order swaps them.
        /// </summary>
        public static GPSTuple ParseGPSTuple(string[] split, int i, GPSOrder order = GPSOrder.LatLon) =>
            new GPSTuple(
                Converter.ParseDecimal_DB(split[order == GPSOrder.LatLon ? i : i + 1]),
                Converter.ParseDecimal_DB(split[order == GPSOrder.LatLon ? i + 1 : i])
            );

        /// <summary>
        /// Reads split[i] through split[i+4] in order; C# evaluates arguments left to right, so
        /// each i++ takes the next field.
        /// </summary>
        public static Adresse ParseAddress5(string[] split, int i) {
            return Adresse.FromStringsStreetLocationPostalCodeCountryExtra(split[i++], split[i++], split[i++], split[i++], split[i++]);
        }

        /// <summary>
        /// Spans seven fields: five address fields, then the two GPS fields at i+5 and i+6. A blank
        /// third field returns null before any other field is read, and a blank field at i+5 gives
        /// an address with no GPS.
        /// </summary>
        public static AdresseGPS? ParseAddressGPS(string[] split, int i) {
            if(string.IsNullOrWhiteSpace(split[i + 2])) return null;

            var adresse = ParseAddress5(split, i);
            i += 5;

            var gps = string.IsNullOrWhiteSpace(split[i]) ? null : (GPSTuple?) ParseGPSTuple(split, i);
            return new AdresseGPS(adresse, gps);
        }

        /// <summary>
        /// Spans five fields: three address fields, then GPS at i+3 and i+4. A blank second field
        /// returns null without reading the rest, so callers must skip all five fields themselves.
        /// </summary>
        public static AdresseGPS? ParseAddress3WithGPS(string[] split, int i) {
            if(string.IsNullOrWhiteSpace(split[i + 1])) return null;

            var adresse = Adresse.FromStreetPostalCodeLocationCountry(split[i++], split[i++], split[i++]);

            var gps = string.IsNullOrWhiteSpace(split[i]) ? null : (GPSTuple?) ParseGPSTuple(split, i);
            return new AdresseGPS(adresse, gps);
        }

        /// <summary>
        /// Reads the same leading fields in the same order as ParseAssignment, then adds items,
        /// address, phone notes, team, notes and checklist fields. Any change to the server's
        /// field order must be made in both methods.
        /// </summary>
        public static AuftragDetailed ParseAssignmentDetailed(string[] split, int i, ArtikelListe articles) {
            // The fields up to the inventory JSON match ParseAssignment's 29 fields; this method
            // reads 42 fields in all.
            var id = int.Parse(split[i++]);
            Auftragstyp type = (Auftragstyp) Enum.Parse(typeof(Auftragstyp), split[i++]);
            var workDate = Converter.MySQLDateToDateTime(split[i++]);
            var description = split[i++];
            var customer = new KundeEinfach(Kundennummer.Parse(split[i++]),split[i++], split[i++], split[i++], split[i++], split[i++], split[i++]);
            var employee = new MitarbeiterEinfach(Mitarbeiternummer.Parse(split[i++]), false,split[i++], split[i++]);
            var handedIn = new ZeitPersonPair(split[i++], Converter.MySQLDateToDateTime(split[i++]));
            var status = (Auftragsstatus) int.Parse(split[i++]);
            var owningTourID = Converter.ParseInt(split[i++]);
            var subBusinnessLine = Converter.ParseEnumFlags<SubBusinessLine>(split[i++]);
            var end = Converter.MySQLDateToDateTime(split[i++]);
            var created = Converter.MySQLDateToDateTime(split[i++]);
            var notes = split[i++];
            var arrivalFee = Money.Parse_DB(split[i++]);
            var travelBonus = Money.Parse_DB(split[i++]);
            var workMinutes = int.Parse(split[i++]);
            var statusChangeIssueDate = Converter.MySQLDateToDateTimeNull(split[i++]);
            var sentAt = Converter.MySQLDateToDateTimeNull(split[i++]);
            // A comma-separated list of machine IDs; an empty field gives an empty array.
            var machineIDs = split[i++].SplitExceptEmpty(',').SelectArray(int.Parse);

            // JSON text for manual inventory objects; an empty field gives an empty array,
            // otherwise the text must be a JSON array of objects with d, ss, st and n keys.
            var invObjsJson = split[i++];

            JSONObject objs = JSONObject.Null;
            var invObj = new ManualInventoryMachinaObject[0];
            if(!string.IsNullOrEmpty(invObjsJson)) {
                objs = JSON.Parse(invObjsJson);
                invObj = objs.Array.Select(x => new ManualInventoryMachinaObject(x["d"].String, x["ss"].String, Converter.ParseEnum<ManualInventoryMachinaObjectSourceCategory>(x["st"].String), x["n"].String)).ToArray();
            }

            var posten =
                Zusatzposten.Parse_DB(split[i++], articles, workDate.Date);

            var adresseAuftrag = WebClient.ParseAddress5(split, i);
            // The address always takes five fields here, so the index moves on by five whatever
            // was parsed.
            i += 5;

            var telefonNotizen = TelefonNotizCollection.Parse(split[i++]);
            // The first non-mobile number becomes telefon and the first mobile one becomes mobil;
            // either is null when the collection has no such entry.
            var telefon = telefonNotizen.FirstOrDefault(x => !x.Telefonnummer.IsMobil)?.Telefonnummer;
            var mobil = telefonNotizen.FirstOrDefault(x => x.Telefonnummer.IsMobil)?.Telefonnummer;

            var teamString = split[i++];
            var customerNotes = split[i++];
            var employeeNotes = split[i++];
            var employerNotes = split[i++];
            var checklist = split[i++];
            var tariff = Converter.ParseEnumFlags<Tariff>(split[i++]);

            return new AuftragDetailed(id, type, workDate, description, customer, employee, handedIn, status, owningTourID, subBusinnessLine, end, created, notes, arrivalFee, travelBonus, workMinutes, statusChangeIssueDate, sentAt, posten, adresseAuftrag, telefon, mobil, teamString, customerNotes, employeeNotes, employerNotes, checklist, tariff, machineIDs, invObj);
        }

        /// <summary>
        /// Reads 29 consecutive fields starting at i. The customer takes seven of them, the
        /// employee three and the handed-in pair two. The inventory JSON is the last field.
        /// </summary>
        public static Auftrag ParseAssignment(string[] split, int i) {
            var id = int.Parse(split[i++]);
            Auftragstyp type = (Auftragstyp) Enum.Parse(typeof(Auftragstyp), split[i++]);
            var workDate = Converter.MySQLDateToDateTime(split[i++]);
            var description = split[i++];
            var customer = new KundeEinfach(Kundennummer.Parse(split[i++]), split[i++], split[i++], split[i++], split[i++], split[i++], split[i++]);
            var employee = new MitarbeiterEinfach(Mitarbeiternummer.Parse(split[i++]), false,split[i++], split[i++]);
            var handedIn = new ZeitPersonPair(split[i++], Converter.MySQLDateToDateTime(split[i++]));
            var status = (Auftragsstatus) int.Parse(split[i++]);
            var owningTourID = Converter.ParseInt(split[i++]);
            var subBusinnessLine = Converter.ParseEnumFlags<SubBusinessLine>(split[i++]);
            var end = Converter.MySQLDateToDateTime(split[i++]);
            var created = Converter.MySQLDateToDateTime(split[i++]);
            var notes = split[i++];
            var arrivalFee = Money.Parse_DB(split[i++]);
            var travelBonus = Money.Parse_DB(split[i++]);
            var workMinutes = int.Parse(split[i++]);
            var statusChangeIssueDate = Converter.MySQLDateToDateTimeNull(split[i++]);
            var sentAt = Converter.MySQLDateToDateTimeNull(split[i++]);
            var machineIDs = split[i++].SplitExceptEmpty(',').SelectArray(int.Parse);

            var invObjsJson = split[i++];

            JSONObject objs = JSONObject.Null;
            var invObj = new ManualInventoryMachinaObject[0];
            if(!string.IsNullOrEmpty(invObjsJson)) {
                objs = JSON.Parse(invObjsJson);
                invObj = objs.Array.Select(x => new ManualInventoryMachinaObject(x["d"].String, x["ss"].String, Converter.ParseEnum<ManualInventoryMachinaObjectSourceCategory>(x["st"].String), x["n"].String)).ToArray();
            }

            return new Auftrag(id, type, workDate, description, customer, employee, handedIn, status, owningTourID, subBusinnessLine, end, created, notes, arrivalFee, travelBonus, workMinutes, statusChangeIssueDate, sentAt, machineIDs, invObj);
        }
        #endregion
        
        #region Offices / Location

        /// <summary>
        /// Each office record has 20 fields, which is the count passed to LoadList; the lambda must
        /// consume exactly that many.
        /// </summary>
        public static Task<Standort[]> GetOffices() {
            var parameters = WebClient.CreateSessionDict("getStdOrte");
            return WebClient.LoadList(parameters, 20, (split, i) => {
                var officeNumber = int.Parse(split[i++]);
                var name = split[i++];
                var shortname = Standortkürzel.Parse(split[i++]);
                var country = CountryInfo.GetCountryInfoFromCode(split[i++]);
                var address = ParseAddress3WithGPS(split, i);
                // The address and GPS always take five fields, even when ParseAddress3WithGPS
                // returns null without reading them, so the following fields stay aligned.
                i += 5;
                var leiterName = split[i++];
                var leiterName2 = split[i++];
                var leiterName3 = split[i++];
                var firma = split[i++];
                var brand = split[i++];
                var tel1 = split[i++];
                var tel2 = split[i++];
                var mobil = split[i++];
                var email = split[i++];
                // Only the exact text "1" counts as true for hidden and inactive; "true" or padded
                // values give false.
                var hidden = split[i++] == "1";
                var inactive = split[i++] == "1";

                return new Standort(officeNumber, name, shortname, country, address, leiterName, leiterName2, leiterName3, firma, brand, tel1, tel2, mobil, email, hidden, inactive);
            });
        }

        public static Task<StandortErweitert[]> GetExtendedOffice(bool onlySelf) {
            var parameters = WebClient.CreateSessionDict("getStdOErw", onlySelf ? 1 : 0);
            // The first 20 fields match GetOffices record for record, and 11 more follow, so each
            // record has 31 fields.
            return WebClient.LoadList(parameters, 31, (split, i) => {
                var officeNumber = int.Parse(split[i++]);
                var name = split[i++];
                var shortname = Standortkürzel.Parse(split[i++]);
                var country = CountryInfo.GetCountryInfoFromCode(split[i++]);
                var address = ParseAddress3WithGPS(split, i);
                i += 5;
                var leiterName = split[i++];
                var leiterName2 = split[i++];
                var leiterName3 = split[i++];
                var firma = split[i++];
                var brand = split[i++];
                var tel1 = split[i++];
                var tel2 = split[i++];
                var mobil = split[i++];
                var email = split[i++];
                var hidden = split[i++] == "1";
                var inactive = split[i++] == "1";
                var betriebsnummer = split[i++];
                var steuer = split[i++];
                var steuernummer = split[i++];
                var hrb = split[i++];
                var amtsgericht = split[i++];
                var vertreter = split[i++];
                // The bank details take three consecutive fields.
                var kontodaten = new Kontodaten(split[i++], split[i++], split[i++]);
                var kleinunternehmer = split[i++] == "1";
                var dueDays = int.Parse(split[i++]);
                
                return new StandortErweitert(officeNumber, name, shortname, country, address, leiterName, leiterName2, leiterName3, firma, brand, tel1, tel2, mobil, email, hidden, inactive, betriebsnummer, steuer, steuernummer, hrb, amtsgericht, vertreter, kontodaten, kleinunternehmer, dueDays);
            });
        }

        /// <summary>
        /// Each reply record has two fields: an integer key and a comma-separated coordinate list
        /// read as latitude/longitude pairs. For example, "50.1,8.6,50.2,8.7" gives two points.
        /// ToDictionary throws if the same key appears twice.
        /// </summary>
        public static async Task<Dictionary<int, List<GPSTuple>>> GetContractArea(bool onlyOwnOffice, bool onlyActiveOffices) {
            var parameters = WebClient.CreateSessionDict("getConArea", onlyOwnOffice, onlyActiveOffices);
            var tuples = await WebClient.LoadList(parameters, 2, (s, i) => Tuple.Create(int.Parse(s[i]), s[i + 1]));
            return tuples.ToDictionary(x => x.Item1,
                x => new List<GPSTuple>(ParseArray(x.Item2.SplitExceptEmpty(','), 2, (s2, i2) => ParseGPSTuple(s2, i2))
                    .ToList()));
        }
        
        /// <summary>
        /// The Send task is returned without awaiting it, so failures surface where the caller
        /// awaits, and the reply is discarded.
        /// </summary>
        public static Task ContactExecutive(string subject, string message) {
            var parameters = WebClient.CreateSessionDict("setOffMail", subject, message);
            return WebClient.Send(parameters);
        }
        #endregion

        #region Materials / Stock
        
        /// <summary>
        /// Each article record has 14 fields: the owning office comes first, and the remaining 13
        /// go in order to the Artikel constructor.
        /// </summary>
        public static async Task<ArtikelListe> GetArticles(int office) {
            var articles = await WebClient.LoadList(WebClient.CreateSessionDict("getArtikel"), 14, (split, i) => {
                // An owner field that is not an integer, such as an empty one, is treated as the
                // requested office, so that article is kept by the filter below.
                var owner = int.TryParse(split[i++], out var owner2) ? owner2 : office;
                var artikel = new Artikel(int.Parse(split[i++]), split[i++], split[i++], split[i++], Converter.GeldwertIntervallListeFromString(split[i++]), split[i++], ParserUStKategorie.FromString(split[i++]), split[i++].Trim() == "1", Converter.ParseEnumFlags<Tariff>(split[i++]), Converter.ParseEnumFlags<ArtikelKategorie>(split[i++]), Converter.ParseInt(split[i++]), split[i++].Trim() == "1", split[i++].Trim() == "1");
                return Tuple.Create(owner, artikel);
            });
            
            // Only articles owned by the given office remain; for example, with office 3 and owner
            // fields "3", "" and "5", the first two are kept.
            return new ArtikelListe(articles.Where(x    => x.Item1 == office).Select(x => x.Item2));
        }

        public static async Task<List<MachinaTool>> GetTools() {
            var parameters = WebClient.CreateSessionDict("getMacObjS");
            // Each tool record has 10 fields; fields three to six form the tool's kind.
            var data = await WebClient.LoadList(parameters, 10, (split, j) => {
                var id = int.Parse(split[j++]);
                var code = split[j++];
                var kindID = int.Parse(split[j++]);
                var kindName = split[j++];
                var kindCode = split[j++];
                var category = Converter.ParseEnum<ToolCategory>(split[j++]);
                var name = split[j++];
                var maintstate = Converter.ParseEnum<ToolMaintenanceState>(split[j++]);
                var stateNotes = split[j++];
                var notes = split[j++];

                var kind = new ToolKind(kindID, kindName, kindCode, category);
                // Tools from this list get an empty article array.
                var tool = new MachinaTool(id, code, kind, name, maintstate, stateNotes, notes, new IArtikel[0]);
                return tool;
            });
            return data.ToList();
        }

        #endregion
    }
}
