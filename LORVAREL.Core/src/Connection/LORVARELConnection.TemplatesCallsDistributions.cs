/*
 * Wraps server commands for assignment templates, the phone call log, SMS, pseudonyms and flyer
 * distributions, each built as a session dictionary through WebClient. Loading methods hand
 * WebClient.LoadList a per-row parser that walks a shared string array with a running index, so
 * the field order in each parser must match the server's row layout exactly.
 * GetAssignmentTemplates and SetAssignmentTemplate form a round trip: the writer flattens
 * employees, extras, inventory pairs and manual machine objects into the same backtick, comma and
 * JSON layouts the reader parses back. Employees, customers and articles are not fetched here but
 * resolved through delegates and lists supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.FlyerDistribution;
using LORVAREL.Core.Materials.Inventory;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Materials.Phone;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.FlyerDistribution;
using LORVAREL.Core.Values.Office;
using LORVAREL.Core.Values.Tax;

namespace LORVAREL.Core.Connection
{
    public static partial class LORVARELConnection
    {

        #region ASSIGNMENT TEMPLATES

        /// <summary>
        /// Loads every assignment template and rebuilds its creation details. The 22 passed to
        /// LoadList matches the 22 fields the parser consumes from i, one post-increment each.
        /// Employee numbers and customer numbers found in a row are resolved through getEmployee
        /// and getCustomer, and article IDs through articles, so those sources must already be
        /// loaded before calling.
        /// </summary>
        public static async Task<AssignmentCreationTemplate[]> GetAssignmentTemplates (ArtikelListe articles, Func<int, IMitarbeiterEinfach> getEmployee, Func<Kundennummer, IKunde?> getCustomer)
            => await WebClient.LoadList(WebClient.CreateSessionDict("getAssTemp"),
                                        22,
                                        (split, i) =>
                                        {
                                            var ID = int.Parse(split[i++]);
                                            var name = split[i++];
                                            var notes = split[i++];
                                            var office = Converter.ParseInt(split[i++]);
                                            var auto = split[i++] != "0";
                                            var subBusinessLine = Converter.ParseEnumFlags<SubBusinessLine>(split[i++]);
                                            var emplList = new List<AssignmentCreationEmplyoeeDetails>();
                                            // The index is advanced inside the test, so split[i -
                                            // 1] below reads this same field; it advances even
                                            // when the field is blank, which keeps every later
                                            // field aligned.
                                            if (!string.IsNullOrWhiteSpace(split[i++]))
                                            {
                                                JSONObject json = JSON.Parse(split[i - 1]);
                                                if (json.Type == JSONObject.JSONType.Array)
                                                {
                                                    int count = json.Count;
                                                    for (int n = 0; n < count; n++)
                                                    {
                                                        // Each employee entry is a JSON array of six values
                                                        // in the order written by SetAssignmentTemplate; a
                                                        // JSON null in slot 0 gives a template slot with no
                                                        // employee assigned yet.
                                                        IMitarbeiterEinfach? employee = json[n][0].IsNull ? null : getEmployee((int) Mitarbeiternummer.FromNumber(json[n][0].Int));
                                                        // Templates carry no SMS choice, so each loaded
                                                        // employee entry starts with SMS sending switched
                                                        // off.
                                                        bool sendSMS = false;
                                                        Tariff tariff = Converter.ParseEnumFlags<Tariff>(json[n][1].String ?? "");
                                                        // A missing or badly formatted arrival fee becomes
                                                        // Money.Zero instead of throwing; the travel bonus
                                                        // on the next line uses the same fallback.
                                                        Money arrival = json[n][2].String == null || !Money.CheckFormat_DB(json[n][2].String) ? Money.Zero : Money.Parse_DB(json[n][2].String);
                                                        Money traveling = json[n][3].String == null || !Money.CheckFormat_DB(json[n][3].String) ? Money.Zero : Money.Parse_DB(json[n][3].String);
                                                        Money bonus = Money.Parse_DB(json[n][4].String);
                                                        string noteE = json[n][5].String;

                                                        emplList.Add(new AssignmentCreationEmplyoeeDetails(employee, sendSMS, tariff, arrival, traveling, bonus, noteE));
                                                    }
                                                }
                                                else
                                                {
                                                    // A non-array value aborts the whole load with an
                                                    // ArgumentException rather than skipping the row.
                                                    throw new ArgumentException("expected [ for array.");
                                                }
                                            }

                                            // A blank customer field yields null without calling
                                            // getCustomer; otherwise the result is whatever the
                                            // delegate returns, which may itself be null.
                                            IKunde? customer = string.IsNullOrWhiteSpace(split[i++]) ? null : getCustomer(Kundennummer.Parse(split[i - 1]));
                                            var description = split[i++];
                                            // The date and time parts stay separate and nullable,
                                            // so a template can fix a start time while leaving the
                                            // start date open.
                                            DateTime? startdate = Converter.MySQLDateToDateTimeNull(split[i++]);
                                            TimeSpan? starttime = Converter.MySQLTimeToTimeSpanNull(split[i++]);
                                            DateTime? enddate = Converter.MySQLDateToDateTimeNull(split[i++]);
                                            TimeSpan? endtime = Converter.MySQLTimeToTimeSpanNull(split[i++]);
                                            TimeSpan? duration = Converter.MySQLTimeToTimeSpanNull(split[i++]);
                                            var extrasList = new List<Zusatzposten>();
                                            if (!string.IsNullOrWhiteSpace(split[i++]))
                                            {
                                                JSONObject json = JSON.Parse(split[i - 1]);
                                                if (json.Type == JSONObject.JSONType.Array)
                                                {
                                                    int count = json.Count;
                                                    for (int n = 0; n < count; n++)
                                                    {
                                                        Zusatzposten extra;
                                                        // A JSON null article ID marks a manual extra, which
                                                        // has no article to inherit from: a missing name
                                                        // becomes empty, a missing price Money.Zero and a
                                                        // missing VAT category UStKategorie.Voll.
                                                        if (json[n][0].IsNull)
                                                        {
                                                            var alt = json[n][1].String ?? "";
                                                            Money pr = Converter.NullableCast<Money>(Money.CheckFormat_DB, Money.Parse_DB, json[n][2].String ?? "") ?? Money.Zero;
                                                            UStKategorie cat = Converter.NullableCast<UStKategorie>(StringHelper.IsNotNullOrWhiteSpace, ParserUStKategorie.FromString, json[n][3].String) ?? UStKategorie.Voll;
                                                            decimal an = json[n][4].Decimal;
                                                            // The item date is taken from the clock at load
                                                            // time, so loading the same template twice gives
                                                            // extras with different dates.
                                                            var dte = DateTime.Now;
                                                            extra = new Zusatzposten_Manuell(dte, alt, pr, cat, an);
                                                        }
                                                        else
                                                        {
                                                            // An article ID is looked up in the supplied list;
                                                            // missing name and VAT category then fall back to
                                                            // the article's invoice name and category.
                                                            var art = articles.FromArtikelID(json[n][0].Int);
                                                            var alt = json[n][1].String ?? art.Rechnungsbezeichnung;
                                                            // Unlike manual extras, a missing price on an
                                                            // article-based extra becomes -1 rather than zero.
                                                            // SetAssignmentTemplate writes null when the price
                                                            // equals the article's price for the item's date, so
                                                            // templates saved that way load with -1 here.
                                                            Money pr = Converter.NullableCast<Money>(Money.CheckFormat_DB, Money.Parse_DB, json[n][2].String ?? "") ?? Money.FromDecimal(-1);
                                                            UStKategorie cat = Converter.NullableCast<UStKategorie>(StringHelper.IsNotNullOrWhiteSpace, ParserUStKategorie.FromString, json[n][3].String) ?? art.Mehrwertsteuerkategorie;
                                                            decimal an = json[n][4].Decimal;
                                                            var dte = DateTime.Now;
                                                            extra = new Zusatzposten_Artikelvorlage(art, dte, alt, pr, cat, an);
                                                        }
                                                        extrasList.Add(extra);
                                                    }
                                                }
                                                else
                                                {
                                                    throw new ArgumentException("expected [ for array.");
                                                }
                                            }

                                            List<Tuple<int, decimal>> assignmentModels = new List<Tuple<int, decimal>>();
                                            // Model IDs and quantities arrive as one flat comma
                                            // list of pairs; for example "3,2.5,7,1" gives (3,
                                            // 2.5) and (7, 1).
                                            string[] modelIDsQuantitiesString = StringHelper.SplitExceptEmpty(split[i++], ',');
                                            // The loop reads two entries per pass, so an odd
                                            // number of entries throws IndexOutOfRangeException
                                            // when reading the missing quantity.
                                            for (int n = 0; n < modelIDsQuantitiesString.Length;) assignmentModels.Add(Tuple.Create(int.Parse(modelIDsQuantitiesString[n++]), Converter.ParseDecimal_DB(modelIDsQuantitiesString[n++])));

                                            // Machine IDs are a plain comma list, each parsed with
                                            // int.Parse, so one non-numeric entry fails the whole
                                            // row.
                                            IReadOnlyCollection<int> machinaIDs = ArrayHelper.SelectArray(StringHelper.SplitExceptEmpty(split[i++], ','), int.Parse);

                                            // A blank field leaves this list null, whereas the
                                            // employee and extras lists above stay empty lists on
                                            // blank input.
                                            List<ManualInventoryMachinaObject>? manualInventory = null;
                                            if (!string.IsNullOrWhiteSpace(split[i++]))
                                            {
                                                JSONObject manualInventoryJson = JSON.Parse(split[i - 1]);
                                                var list = new List<ManualInventoryMachinaObject>(manualInventoryJson.Count);
                                                if (manualInventoryJson.Type == JSONObject.JSONType.Array)
                                                {
                                                    int count = manualInventoryJson.Count;
                                                    for (int n = 0; n < count; n++)
                                                    {
                                                        // Keys d, ss, st and n match the map built in
                                                        // SetAssignmentTemplate; st must name a
                                                        // ManualInventoryMachinaObjectSourceCategory member.
                                                        list.Add(new ManualInventoryMachinaObject(manualInventoryJson[n]["d"].String, manualInventoryJson[n]["ss"].String, Converter.ParseEnum<ManualInventoryMachinaObjectSourceCategory>(manualInventoryJson[n]["st"].String), manualInventoryJson[n]["n"].String));
                                                    }
                                                }
                                                else
                                                {
                                                    throw new ArgumentException("expected [ for array.");
                                                }
                                                manualInventory = list;
                                            }
                                            var employeeNotes = split[i++];
                                            var employerNotes = split[i++];
                                            var checklist = split[i++];
                                            // Only the exact string "1" sets force, a stricter
                                            // test than the one used for the auto flag above.
                                            var force = split[i++] == "1";

                                            var details = new AssignmentCreationDetails(subBusinessLine,
                                                                                        emplList,
                                                                                        customer,
                                                                                        description,
                                                                                        startdate,
                                                                                        starttime,
                                                                                        enddate,
                                                                                        endtime,
                                                                                        duration,
                                                                                        extrasList,
                                                                                        assignmentModels,
                                                                                        machinaIDs,
                                                                                        manualInventory,
                                                                                        employeeNotes,
                                                                                        employerNotes,
                                                                                        checklist,
                                                                                        force
                                                                                       );

                                            return new AssignmentCreationTemplate(ID, name, notes, office, auto, details);
                                        }
                                       );


        /// <summary>
        /// Writes a template to the server and returns its ID. An ID of zero or less inserts a new
        /// row, any other ID updates the existing one. On success the server's ID is also stored
        /// back into template.ID, so a newly inserted template can be saved again as an update.
        /// </summary>
        public static async Task<int> SetAssignmentTemplate (AssignmentCreationTemplate template)
        {
            // Each employee becomes six values converted by WebClient.ConvertObjectToDBString, and
            // all groups are joined by one backtick; two employees give twelve values and eleven
            // backticks. Backticks are stripped from notes because one would shift every later
            // value.
            var employeestring = template.Details.EmployeeData == null ? "" : string.Join('`', template.Details.EmployeeData.SelectMany(x => new object[]
                                                                                                                                             {
                                                                                                                                                 x.Employee?.Mitarbeiternummer,
                                                                                                                                                 x.Tariff,
                                                                                                                                                 x.ArrivalFeeForCustomer,
                                                                                                                                                 x.TravelBonusForEmployee,
                                                                                                                                                 x.Bonus,
                                                                                                                                                 x.EmployeeNotes.Replace("`", ""),
                                                                                                                                             }.Select(WebClient.ConvertObjectToDBString)));

            // Each extra becomes five values: article ID, name, price, VAT category and quantity.
            // Manual extras write a null ID, and for article-based extras the name, price and VAT
            // category are written as "<null>" or null when they equal the article's own values,
            // so loading falls back to the article.
            var extrastring = template.Details.Extratasks == null ? "" : string.Join('`', template.Details.Extratasks.SelectMany(x => new object[]
                                                                                                                                        {
                                                                                                                                            x is Zusatzposten_Manuell ? null : x.Artikel?.ID,
                                                                                                                                            (x.Bezeichnung != x.Artikel?.Rechnungsbezeichnung ? x.Bezeichnung : "<null>").Replace("`", ""),
                                                                                                                                            x.Preis == x.Artikel?.EinzelpreisFromDate(x.Preisbestimmungszeit) ? null : (Money?) x.Preis,
                                                                                                                                            x.Artikel?.Mehrwertsteuerkategorie == x.Mehrwertsteuerkategorie ? null : ParserUStKategorie.FromUStKategorie_Name(x.Mehrwertsteuerkategorie),
                                                                                                                                            x.Anzahl,
                                                                                                                                        }.Select(WebClient.ConvertObjectToDBString)));

            // An empty string is sent when there is no manual machine list, which
            // GetAssignmentTemplates reads back as null.
            var manualMacJson = "";
            if (template.Details.ManualMachinaList != null)
            {
                List<JSONObject> data = new List<JSONObject>();
                foreach (var machObj in template.Details.ManualMachinaList)
                {
                    data.Add(JSONObject.FromMap(new Dictionary<string, JSONObject>
                                                {
                                                    ["d"] = JSONObject.FromString(machObj.Name),
                                                    ["n"] = JSONObject.FromString(machObj.Notes),
                                                    ["st"] = JSONObject.FromString(machObj.ObjectSource.ToString()),
                                                    ["ss"] = JSONObject.FromString(machObj.SourceString)
                                                }));
                }
                // The map objects are wrapped in one JSON array because the loader rejects any
                // other top-level JSON type.
                JSONObject mmac = JSONObject.FromArray(data);
                manualMacJson = mmac.ToJson();
            }


            // The parameter order here must match the field order GetAssignmentTemplates reads,
            // starting with employees after the sub-business line.
            var result = await WebClient.Load(WebClient.CreateSessionDict("setAssTemp",
                                                                          template.ID <= 0 ? "ins" : "upd",
                                                                          template.ID,
                                                                          template.Name,
                                                                          template.Office,
                                                                          template.Notes,
                                                                          template.IsAutoGenerated,
                                                                          template.Details.SubBusinessLine.ToDatenbankString(),
                                                                          employeestring,
                                                                          template.Details.Customer?.Kundennummer,
                                                                          template.Details.Description,
                                                                          template.Details.Startdate,
                                                                          template.Details.StarttimeOfDay,
                                                                          template.Details.Enddate,
                                                                          template.Details.EndtimeOfDay,
                                                                          template.Details.Duration,
                                                                          extrastring,
                                                                          template.Details.Inventory_modelID_quantity == null ? "" : string.Join(",", template.Details.Inventory_modelID_quantity.Select(x => x.Item1 + "," + WebClient.ConvertObjectToDBString(x.Item2))),
                                                                          template.Details.Machina_machineIDlist == null ? "" : string.Join(",", template.Details.Machina_machineIDlist),
                                                                          manualMacJson,
                                                                          template.Details.EmployeeNotes,
                                                                          template.Details.EmployerNotes,
                                                                          template.Details.Checklist,
                                                                          template.Details.Force,
                                                                          null
                                                                         ));

            // A successful reply has the form "true|<id>"; the parsed ID is both assigned to the
            // template and returned.
            string[] split = result.Split('|');
            if (split[0] == "true") return template.ID = int.Parse(split[1]);

            // Any other reply, including "false" replies, raises a ServerException carrying the
            // raw server text.
            throw new ServerException(InternalErrors.UnknownError, result);

        }


        /// <summary>
        /// Deleting reuses the save command with the "del" action and sends only the ID.
        /// </summary>
        public static Task DeleteAssignmentTemplate (int templateID)
            => WebClient.Send(WebClient.CreateSessionDict("setAssTemp", "del", templateID));

        #endregion

        #region PHONE


        /// <summary>
        /// Loads call log entries and the newest edit time among them. Ranks below Sekretär are
        /// rejected before any request is made. Without lastcheck the request carries no timestamp
        /// or limit; with it, the timestamp and maxCount are sent along, so the returned time can
        /// be passed back as lastcheck on the next call to fetch only later edits.
        /// </summary>
        public static async Task<Tuple<DateTime, SipgateCall[]>> GetCallLog (UserRank rank, DateTime? lastcheck = null, int maxCount = 1_000)
        {
            if (rank < UserRank.Sekretär) throw new PrivilegeException("Not authorized to load call log");

            var values = lastcheck == null ? WebClient.CreateSessionDict("getCallogE") : WebClient.CreateSessionDict("getCallogE", lastcheck.Value, maxCount);

            var result = await WebClient.LoadList(values,
                                                  15,
                                                  (split, i) =>
                                                  {
                                                      var id = int.Parse(split[i++]);
                                                      var office = int.Parse(split[i++]);
                                                      var callFromNumber = split[i++];
                                                      var callToNumber = split[i++];
                                                      var user = split[i++];
                                                      // The direction text is upper-cased first, so the
                                                      // server may send it in any letter case.
                                                      var direction = Converter.ParseEnum<CallDirection>(split[i++].ToUpperInvariant());
                                                      var callTime = Converter.MySQLDateToDateTime(split[i++]);
                                                      var answerTime = Converter.MySQLDateToDateTimeNull(split[i++]);
                                                      var hangupTime = Converter.MySQLDateToDateTimeNull(split[i++]);
                                                      var hangupCause = Converter.ParseEnum<HangupCause>(split[i++]);
                                                      var priority = int.Parse(split[i++]);
                                                      var followUp = Converter.MySQLDateToDateTimeNull(split[i++]);
                                                      var notes = split[i++];
                                                      // lastedit is kept beside each call only to compute
                                                      // the newest edit time below and is not stored in
                                                      // SipgateCall.
                                                      var lastedit = Converter.MySQLDateToDateTime(split[i++]);
                                                      // The result of TryParse is ignored, so a malformed
                                                      // note-links field passes on whatever TryParse leaves in
                                                      // its output.
                                                      JSON.TryParse(split[i++], out JSONObject noteLinks);
                                                      return new Tuple<DateTime, SipgateCall>(lastedit,
                                                                                              new SipgateCall(id,
                                                                                                              office,
                                                                                                              callFromNumber,
                                                                                                              callToNumber,
                                                                                                              user,
                                                                                                              direction,
                                                                                                              callTime,
                                                                                                              answerTime,
                                                                                                              hangupTime,
                                                                                                              hangupCause,
                                                                                                              priority,
                                                                                                              followUp,
                                                                                                              notes,
                                                                                                              noteLinks));
                                                  }, null, null, null, default, true, true);

            // With no rows the previous lastcheck is kept, or DateTime.MinValue when none was
            // given, so a caller polling with the returned time never moves backwards.
            var lastupdate = result.Length == 0 ? (lastcheck ?? DateTime.MinValue) : result.Max(x => x.Item1);

            return Tuple.Create(lastupdate, result.Select(x => x.Item2).ToArray());
        }

        /// <summary>
        /// Checks the rank, then saves only the fields a user can edit: priority, follow-up date
        /// and notes.
        /// </summary>
        public static Task SetCall (SipgateCall call, UserRank rank)
        {
            if (rank < UserRank.Sekretär) throw new PrivilegeException("Not authorized to send call log");

            return SetCall(call.ID, call.Priority, call.FollowUp, call.Notes);
        }


        /// <summary>
        /// This overload performs no rank check and sends the four values to the setCallogE
        /// command.
        /// </summary>
        public static Task SetCall (int id, int priority, DateTime? followUp, string notes)
        {
            var dict = WebClient.CreateSessionDict("setCallogE", id, priority, followUp, notes);
            return WebClient.Send(dict);
        }


        /// <summary>
        /// Sends the message as consecutive 160-character parts, one request per part, each
        /// scheduled 20 seconds after the previous one. A 350-character message becomes parts of
        /// 160, 160 and 30 characters scheduled at sendDate plus 20, 40 and 60 seconds. An empty
        /// message sends nothing.
        /// </summary>
        public static async Task SendSMS (DateTime sendDate, List<string> numbers, string message)
        {
            var dict = WebClient.CreateSessionDict("setSndS");

            for (int i = 0; message.Length - i > 0; i += 160)
            {
                string part = message.Substring(i, Math.Min(160, message.Length - i));
                dict["Val1"] = WebClient.Encode(part);
                // The assignment inside the call advances sendDate before it is encoded, so even
                // the first part goes out 20 seconds after the given date.
                dict["Val2"] = WebClient.Encode(sendDate = sendDate.AddSeconds(20), string.Join(",", numbers));
                // The same dictionary is reused and its values overwritten each pass, so each send
                // is awaited before the next part replaces them.
                await WebClient.Send(dict);
            }
        }


        /// <summary>
        /// Builds a pipe-separated call command. Pipes are removed from the target number so it
        /// cannot shift the later fields, and a null device or source number appears as an empty
        /// field.
        /// </summary>
        public static Task InitSipgateCall (string targetNumber, string? sourceNumber = null, int? device = null)
        {
            var dict = WebClient.CreateSessionDict("sipCall");
            dict["Val"] = $"call|{targetNumber.Replace("|", "")}|voip|{device}|{sourceNumber}";
            return WebClient.Send(dict);
        }


        /// <summary>
        /// Sends the customer number as a JSON map with the key "Customer" and returns the JSON
        /// reply unchanged, which may be null.
        /// </summary>
        public static async Task<JSONObject?> GetDirectDebitMandate (int customer, CancellationToken token = default)
        {
            var dict = WebClient.CreateSessionDict("getDirectDebitMandate");
            dict["Val"] = JSON.Map(("Customer", customer)).ToJson();
            JSONObject? json = await WebClient.LoadJson(dict, token: token);
            return json;
        }

        #endregion

        #region Pseudonymisierung

        /// <summary>
        /// Requests a new pseudonym, passing useIt to the server. The reply's first field is
        /// skipped; the next two hold the GUID and the pseudonym text. Validity ends at the start
        /// of tomorrow, local time, however late in the day it was created.
        /// </summary>
        public static async Task<Pseudonym> GetPseudonym (bool useIt)
        {
            var split = await WebClient.Send(WebClient.CreateSessionDict("createPseudo", useIt));
            int i = 1;
            var id = Guid.Parse(split[i++]);
            var pseudo = split[i++];
            var valid = DateTime.Today + TimeSpan.FromDays(1);
            return new Pseudonym(id, pseudo, DateTime.Now, valid);
        }

        #endregion

        #region FlyerDistribution

        /// <summary>
        /// Loads distributions as 12-column rows, of which the parser reads the first ten. Each
        /// area is matched by ID from the supplied list; a null list or an unknown ID gives a
        /// distribution with a null area, so areas should be loaded first with
        /// GetDistributionAreas. The employee is built from the row's number and names rather than
        /// looked up.
        /// </summary>
        public static async Task<List<Distribution>> GetDistributions (List<DistributionArea> areas, bool showInactive, bool showAll)
        {
            var dict = WebClient.CreateSessionDict("getEDist2", showInactive, showAll);
            var result = await WebClient.LoadList(dict,
                                                  12,
                                                  (split, i) =>
                                                  {
                                                      int assID = int.Parse(split[i++]);
                                                      int areaID = int.Parse(split[i++]);
                                                      int mitarbeiternummer = int.Parse(split[i++]);
                                                      string first = split[i++];
                                                      string last = split[i++];
                                                      DateTime created = Converter.MySQLDateToDateTime(split[i++]);
                                                      DateTime checkin = Converter.MySQLDateToDateTime(split[i++]);
                                                      DateTime checkout = Converter.MySQLDateToDateTime(split[i++]);
                                                      string fileNumber = split[i++];
                                                      string note = split[i++];
                                                      var area = areas?.Where(x => x.ID == areaID).FirstOrDefault();
                                                      var employee = new MitarbeiterEinfach(Mitarbeiternummer.FromNumber(mitarbeiternummer), false, first, last);
                                                      return new Distribution(assID, employee, note, area);
                                                  },
                                                  parseAsync: true, allowParallel: true);

            return result.ToList();
        }


        /// <summary>
        /// Loads every distribution area as 5-column rows; the parser is a static local function,
        /// so it captures no state from the method.
        /// </summary>
        public static async Task<List<DistributionArea>> GetDistributionAreas()
        {
            var dict = WebClient.CreateSessionDict("getFlyArea");
            static DistributionArea parser(string[] split, int i)
            {
                var ID = int.Parse(split[i++]);
                var name = split[i++];
                var isActive = split[i++] == "0";
                // The fallback flag is true only for the exact string "1".
                var isVerteilung = split[i++] == "1";
                // GPS points are read with longitude before latitude in each pair.
                var gpsPoints = ParseGPSArray(split[i++], GPSOrder.LonLat);
                return new DistributionArea(id: ID, name: name, isActive: isActive, isFallback: isVerteilung, gpsPoints);
            }
            var result = await WebClient.LoadList(dict, 5, parser);
            return result.ToList();
        }


        /// <summary>
        /// Loads the routes of one area as 4-column rows; the parser reads columns 0, 2 and 3 and
        /// never reads column 1. The null-forgiving operator on the GPS array makes no check, so a
        /// route can receive whatever null ParseGPSArray returns.
        /// </summary>
        public static async Task<List<FlyerRoute>> GetDistributionRoutes(int area)
        {
            var dict = WebClient.CreateSessionDict("getFlyRoute", area);
            static FlyerRoute parser(string[] split, int i) => new FlyerRoute(id: int.Parse(split[i]),
                                                                              name: split[i + 2],
                                                                              ParseGPSArray(split[i + 3], GPSOrder.LonLat)!);

            var result = await WebClient.LoadList(dict, 4, parser);
            return result.ToList();
        }

        #endregion
    }
}
