/*
 * Loads inventory, tool, travel-distance, device-state and customer records from the server for
 * the static LORVARELConnection class. Every network call first builds a session parameter
 * dictionary naming a server command through WebClient.CreateSessionDict. Most methods then pass
 * that dictionary to WebClient.LoadList, together with the number of fields per record and a
 * lambda that reads one record starting at index i. The lambda advances i once per field, so each
 * read lines up with the row layout. One method uses LoadFile for raw bytes and another LoadJson
 * for a JSON array, while the single-result travel-time methods delegate to the list versions and
 * take the first row.
 */
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Inventory;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Materials.Phone;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values.Employee;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LORVAREL.Core.Connection {
    public static partial class LORVARELConnection {

        /// <summary>
        /// Reads 13 fields per tool row and turns each row into a MachinaTool. The articles list
        /// resolves the comma-separated article IDs in the last field into article objects, so it
        /// should hold the articles that the rows refer to.
        /// </summary>
        public static async Task<List<MachinaTool>> GetToolsExtended(ArtikelListe articles) {
            var dict = WebClient.CreateSessionDict("getMacObj");
            var data = await WebClient.LoadList(dict, 13, (split, i) => {
                var ID = int.Parse(split[i++]);
                var code = split[i++];
                // Only the kind ID comes from the row; the name and code are left empty and
                // the category is always Machinery.
                var kind = new ToolKind(int.Parse(split[i++]), "", "", ToolCategory.Machinery);
                var name = split[i++];
                var state = Converter.ParseEnum<ToolMaintenanceState>(split[i++]);
                var stateNotes = split[i++];
                var notes = split[i++];
                var Datum = Converter.MySQLDateToDateTime(split[i++]);
                var AnschaffungsPreis = Money.Parse_DB(split[i++]);
                var Versicherung = Money.Parse_DB(split[i++]);
                var Einsparung = Money.Parse_DB(split[i++]);
                // The twelfth field is stepped over without being read, which keeps the article
                // list aligned as the thirteenth field.
                i++;
                // Each entry of the comma list is parsed with int.Parse, so a non-numeric entry
                // throws; for example "4,9" yields the articles with IDs 4 and 9.
                var associatedArticles = split[i++].SplitExceptEmpty(',').SelectArray(x => (IArtikel)articles.FromArtikelID(int.Parse(x)));
                return new MachinaTool(ID, code, kind, name, state, stateNotes, notes, associatedArticles);

            });
            // The loaded records are returned as a new List.
            return data.ToList();
        }

        /// <summary>
        /// Each row has five fields: a leading ID that becomes the tuple's first item, then the
        /// group's ID, description, tag and a comma-separated pre-state list. getModel is called
        /// once per pre-state to turn a model ID into a model object, so it must resolve every
        /// model ID the server sends.
        /// </summary>
        public static Task<Tuple<int, InventoryModelTransactionPreStateGroup>[]> GetInventory_ArticleGroups(Func<int, IInventoryModelBase> getModel) {
            var PARAM = WebClient.CreateSessionDict("getIATGrp");
            return WebClient.LoadList(PARAM, 5, (split, i) => {
                var tid = Convert.ToInt32(split[i++]);
                var id = Convert.ToInt32(split[i++]);
                var descr = split[i++];
                var tag = split[i++];
                // The pre-state list is read two fields at a time, a model ID and then an amount,
                // so "4,2.5,7,1" describes model 4 with amount 2.5 and model 7 with amount 1.
                var prestate = new List<InventoryModelTransactionPreState>(ParseArray(split[i++].SplitExceptEmpty(','), 2, (split2, j) => {
                    var modelID = Convert.ToInt32(split2[j++]);
                    var amount = Converter.ParseDecimal_DB(split2[j++]);
                    return new InventoryModelTransactionPreState(getModel(modelID), amount);
                }, 0, -1));
                return Tuple.Create(tid, new InventoryModelTransactionPreStateGroup(id, descr, tag, prestate));
            });

        }

        /// <summary>
        /// defaultAFA_MonthCount is fixed at 0 and the supply routes start as an empty list rather
        /// than being read from the row, so neither reflects server data at this point.
        /// </summary>
        public static Task<InventoryModelBase[]> GetInventoryModels() {
            var PARAM = WebClient.CreateSessionDict("getIMod");
            return WebClient.LoadList(PARAM, 9, (split, i) => {
                var id = Convert.ToInt32(split[i++]);
                var defaultAFA_MonthCount = 0;
                var itemKind = split[i++];
                var category = split[i++];
                var nameInternal = split[i++];
                var modelCode = split[i++];
                var unit = split[i++];
                var note = split[i++];
                var employeeNote = split[i++];
                List<IInventoryItemSupply> supplyRouts = new List<IInventoryItemSupply>();

                return new InventoryModelBase(id, defaultAFA_MonthCount, itemKind, category, nameInternal, modelCode, unit, note, employeeNote, supplyRouts);
            });
        }

        /// <summary>
        /// Three fields per row: ID, name and comment.
        /// </summary>
        public static Task<InventorySupplier[]> GetInventorySupplier() {
            var PARAM = WebClient.CreateSessionDict("getISpler");
            return WebClient.LoadList(PARAM, 3, (split, i) => {
                var id = Convert.ToInt32(split[i++]);
                var name = split[i++];
                var comment = split[i++];
                return new InventorySupplier(id, name, comment);
            });
        }

        /// <summary>
        /// Seven fields per row, with the model ID read before the supplier ID.
        /// </summary>
        public static Task<InventoryItemSupply[]> GetInventorySupplyList() {
            var PARAM = WebClient.CreateSessionDict("getISplLst");
            return WebClient.LoadList(PARAM, 7, (split, i) => {
                var id = Convert.ToInt32(split[i++]);
                var name = split[i++];
                var idMod = Convert.ToInt32(split[i++]);
                var idSpl = Convert.ToInt32(split[i++]);
                var cost = Money.Parse_DB(split[i++]);
                var time = Convert.ToInt32(split[i++]);
                // Only the exact text "1" counts as true; "0", "true" or an empty field give
                // false.
                var singleOnly = split[i++] == "1";
                // The constructor takes the supplier ID before the model ID, the reverse of their
                // order in the row, so the two values are passed in the opposite order to how they
                // were read.
                return new InventoryItemSupply(id, name, idSpl, idMod, cost, time, singleOnly);
            });
        }

        /// <summary>
        /// lastLoadedID is sent as an extra request parameter. The required IDs use
        /// Convert.ToInt32, which throws on bad input, while assignment, undo and reference
        /// transaction use Converter.ParseInt, whose nullable result lets them be absent.
        /// </summary>
        public static Task<InventoryModelTransaction[]> GetInventoryModelTransactions(int lastLoadedID) {
            var PARAM = WebClient.CreateSessionDict("getIMTrans", lastLoadedID);
            return WebClient.LoadList(PARAM, 8, (split, i) => {
                var id = Convert.ToInt32(split[i++]);
                // The implicit DateTime to DateTimeOffset conversion takes the offset from the
                // value's Kind: UTC gives offset zero, while Local or Unspecified use the
                // machine's local offset.
                var time = (DateTimeOffset)Converter.MySQLDateToDateTime(split[i++]);
                var model = Convert.ToInt32(split[i++]);
                var amount = Converter.ParseDecimal_DB(split[i++]);
                var assignment = Converter.ParseInt(split[i++]);
                var employee = Convert.ToInt32(split[i++]);
                var undoTA = Converter.ParseInt(split[i++]);
                var refTA = Converter.ParseInt(split[i++]);
                // The last four constructor arguments are fixed values (an empty string, 0, false
                // and null) and are not taken from the row.
                return new InventoryModelTransaction(id, time, model, amount, assignment, employee, undoTA, refTA, "", 0, false, null);
            });
        }

        /// <summary>
        /// Seven fields per row; as with the transaction loader, lastLoadedID is sent with the
        /// request.
        /// </summary>
        public static Task<InventoryItem_CreationInfo[]> GetInventoryItemCreationsInfos(int lastLoadedID) {
            var PARAM = WebClient.CreateSessionDict("getIICre", lastLoadedID);
            return WebClient.LoadList(PARAM, 7, (split, i) => {
                var id = Convert.ToInt32(split[i++]);
                var modelID = Convert.ToInt32(split[i++]);
                var transaction = Convert.ToInt32(split[i++]);
                var purchasePrice = Money.Parse_DB(split[i++]);
                var afA_MonthCount = Convert.ToInt32(split[i++]);
                var currentValue = Money.Parse_DB(split[i++]);
                var time = Converter.MySQLDateToDateTime(split[i++]);
                return new InventoryItem_CreationInfo(id, modelID, transaction, purchasePrice, afA_MonthCount, currentValue, time);
            });
        }

        /// <summary>
        /// Downloads the image as a raw byte array; progress defaults to null and is handed
        /// straight to LoadFile.
        /// </summary>
        public static Task<byte[]> GetOfficeHeaderImage(Action<WebClient.ProgressArgs> progress = null) {
            var PARAM = WebClient.CreateSessionDict("getNarcissistDream");
            return WebClient.LoadFile(PARAM, progress);
        }

        /// <summary>
        /// Sends the date and employee as a JSON object rather than a field list, and maps each
        /// element of the returned JSON array to a DeviceStateEvent. Only the date part is sent,
        /// because Date drops the time of day.
        /// </summary>
        public static async Task<List<DeviceStateEvent>> GetDeviceStateEvents(System.DateTime date, int employee) {
            var param = JSONObject.FromMap(new Dictionary<string, JSONObject> {
                ["date"] = date.Date.Date,
                ["employee"] = employee,
            });

            var PARAM = WebClient.CreateSessionDict("getDeviceStates", param.ToJson(false));
            var json = await WebClient.LoadJson(PARAM);
            // exitTime becomes null when its field is empty, null or whitespace, while enterTime
            // is always read as a UTC date-time.
            var deviceEvents = json.Array.Select(x =>
                new DeviceStateEvent(
                    asset: x["asset"].Int,
                    machina: x["machina"].IntOrNull,
                    assignment: x["assignment"].IntOrNull,
                    poi_id: x["poi_id"].IntOrNull,
                    poi_name: x["poi_name"].String,
                    enterTime: x["enterTime"].DateTimeUTC,
                    exitTime: x["exitTime"].EmptyNullOrWS ? (System.DateTime?)null : x["exitTime"].DateTimeUTC,
                    isUnexpectedLocation: x["isUnexpected"].Bool
                )
            ).ToList();
            return deviceEvents;
        }

        /// <summary>
        /// Asks the list version for this one customer and wraps the first returned row's result;
        /// an empty result gives null.
        /// </summary>
        public static async Task<DistanceOfficeToCustomer?> GetTravelTimeToCustomer(int customer) {
            var distances = await GetTravelTimeToCustomers(customer);
            if (distances.Count > 0) {
                return new DistanceOfficeToCustomer(customer, distances[0].Item2);
            } else {
                return null;
            }
        }

        /// <summary>
        /// Null or empty customers send "all" in place of an ID list; otherwise the IDs are joined
        /// with commas, so (3, 8) is sent as "3,8". Each row has six fields, with the timestamp
        /// read last.
        /// </summary>
        public static async Task<List<Tuple<int, DistanceMatrixResult>>> GetTravelTimeToCustomers(params int[] customers) {
            var parameters = WebClient.CreateSessionDict("getCustDistMapO", customers?.Length > 0 ? string.Join(",", customers) : "all");
            var result = await WebClient.LoadList(parameters, 6, (split, i) => {
                var customerID = int.Parse(split[i++]);
                var duration = int.Parse(split[i++]);
                var distance = int.Parse(split[i++]);
                var backDuration = int.Parse(split[i++]);
                var backDistance = int.Parse(split[i++]);
                var timestamp = Converter.MySQLDateToDateTime(split[i++]);

                // The outbound duration and distance, then the return duration and distance, are
                // passed in that order.
                return Tuple.Create(customerID, new DistanceMatrixResult(duration, distance, backDuration, backDistance));
            });

            return result.ToList();
        }

        /// <summary>
        /// This overload takes two IDs and passes both to GetTravelTimeBetweenCustomers, which
        /// sends them as "A,B". It wraps the third item of the first returned row, or returns null
        /// when no row comes back.
        /// </summary>
        public static async Task<DistanceCustomerToCustomer?> GetTravelTimeToCustomer(int customerA, int customerB) {
            var distances = await GetTravelTimeBetweenCustomers(customerA, customerB);
            if (distances.Count > 0) {
                return new DistanceCustomerToCustomer(customerA, customerB, distances[0].Item3);
            } else {
                return null;
            }
        }

        /// <summary>
        /// Uses the same customer-list encoding as GetTravelTimeToCustomers, but each five-field
        /// row names both customers.
        /// </summary>
        public static async Task<List<Tuple<int, int, DistanceMatrixResult>>> GetTravelTimeBetweenCustomers(params int[] customers) {
            var parameters = WebClient.CreateSessionDict("getCustDistMap", customers?.Length > 0 ? string.Join(",", customers) : "all");
            var result = await WebClient.LoadList(parameters, 5, (split, i) => {
                var customerA = int.Parse(split[i++]);
                var customerB = int.Parse(split[i++]);
                var duration = int.Parse(split[i++]);
                var distance = int.Parse(split[i++]);
                var timestamp = Converter.MySQLDateToDateTime(split[i++]);

                // Between customers there is a single duration and distance, so the same pair fills
                // both the outbound and return legs, for example duration 25 and distance 10 giving
                // (25, 10, 25, 10).
                return Tuple.Create(customerA, customerB, new DistanceMatrixResult(duration, distance, duration, distance));
            });

            return result.ToList();
        }

        /// <summary>
        /// Throws PrivilegeException before any request when rank is below Advanced, comparing the
        /// enum values. A null, empty or whitespace search is sent as "1". Each row holds 60
        /// fields, matching the count passed to LoadList.
        /// </summary>
        public static Task<IKunde[]> GetCustomerData(string search, UserRank rank, params Standort[] offices) {
            if (rank < UserRank.Advanced)
                throw new PrivilegeException("Not authorized to load customer data");
            var sq = string.IsNullOrWhiteSpace(search) ? "1" : search;
            var parameters = WebClient.CreateSessionDict("getKunden", sq);
            return WebClient.LoadList<IKunde>(parameters, 60, (split, i) => {
                var ID = int.Parse(split[i++]);
                var nachname = split[i++];
                var vorname = split[i++];
                var alias = split[i++];
                var ak = AnredeEnumHelper.Parse(split[i++]);
                var anrede = split[i++];
                var unternehmen = split[i++];
                var kundennummer = Kundennummer.Parse(split[i++]);
                var kreditorennummer = split[i++];
                // Only the exact text "1" marks the customer as deleted; the two address flags
                // below follow the same rule.
                var gelöscht = split[i++] == "1";
                // Each address block occupies seven fields, so the index is moved past them by
                // hand because ParseAddressGPS reads at i without advancing it; the
                // invoice-address block that follows starts exactly seven fields later.
                var arbeitsadresse = ParseAddressGPS(split, i); i += 7;
                var arbeitsadresse_isAutomatic = split[i++] == "1";
                var rechnungsadresse = ParseAddressGPS(split, i); i += 7;
                var rechnungsadresse_isAutomatic = split[i++] == "1";
                var defaultanfahrt = Money.Parse_DB(split[i++]);
                var defaulterstattung = Money.Parse_DB(split[i++]);
                // Each discount takes two fields, a money amount then a decimal, both handed to
                // GibRabattwert, so the three discounts use six fields.
                var juniorrabatt = Rabattwert.GibRabattwert(Money.Parse_DB(split[i++]), Converter.ParseDecimal_DB(split[i++]));
                var seniorrabatt = Rabattwert.GibRabattwert(Money.Parse_DB(split[i++]), Converter.ParseDecimal_DB(split[i++]));
                var profirabatt = Rabattwert.GibRabattwert(Money.Parse_DB(split[i++]), Converter.ParseDecimal_DB(split[i++]));
                var standortnummer = Converter.ParseInt(split[i++]);
                // The office is matched by number against offices, and no match leaves it null.
                var KundeZugewiesenenStandort = offices.FirstOrDefault(x => x.Standortnummer == standortnummer);
                var Telefonnummern = TelefonNotizCollection.Parse(split[i++]);
                EMailNotizCollection? eMailAddressen = null;
                try {
                    // The index is advanced before Parse runs, so when parsing throws and the
                    // exception is swallowed, eMailAddressen stays null and the next field is
                    // still read from the right position.
                    eMailAddressen = EMailNotizCollection.Parse(split[i++]);
                } catch (Exception ex) { }

                var angeworben = split[i++];
                // The creation date is a Unix timestamp parsed with double.Parse, so a non-numeric
                // field throws.
                var erstelldatum = Converter.UnixTimeStampToDateTime(double.Parse(split[i++]));
                var notizen = split[i++];
                var auftragsnotizen = split[i++];
                var rechnungsnotizen = split[i++];
                var diverseNotizen = split[i++];
                var KundemanualreminderArr = SimpleCustomerReminder.FromDBString(split[i++]);
                // The result of TryGetNumber is ignored, so a field that fails to parse still
                // leaves KundenTelefonnummerSMS with whatever value the method assigns to its out
                // parameter.
                Values.Telefonnummer.TryGetNumber(split[i++], out var KundenTelefonnummerSMS);
                var isDRATAVAN_customer = split[i++] == "1";
                var notes = split[i++];
                var mA_Notes = split[i++];
                var invoice_Notes = split[i++];
                // A missing area or duration becomes 0 through GetValueOrDefault, while tourID
                // stays nullable.
                var area = Converter.ParseDecimalNull_DB(split[i++]).GetValueOrDefault();
                var duration = Converter.ParseInt(split[i++]).GetValueOrDefault();
                var specialTools = split[i++];
                var tourID = Converter.ParseInt(split[i++]);

                CustomerDRATAVANExtension.DRATAVAN_Package dratavan_pack;
                // The package occupies four fields: type, entry fee, monthly fee and action fee. A
                // blank type field means no package, and the index then jumps all four, so the
                // office number below is still read from the 58th field.
                if (split[i].Trim() != "") {
                    var type = Converter.ParseEnum<CustomerDRATAVANExtension.DRATAVAN_PackageType>(split[i++]);
                    var entryFee = Money.Parse_DB(split[i++]);
                    var monthlyFee = Money.Parse_DB(split[i++]);
                    var actionFee = Money.Parse_DB(split[i++]);
                    dratavan_pack = new CustomerDRATAVANExtension.DRATAVAN_Package(type, entryFee, monthlyFee, actionFee);
                } else {
                    dratavan_pack = null;

                    i += 4;
                }

                var representingOfficeNumber = Converter.ParseInt(split[i++]);

                var k_dratavan = new CustomerDRATAVANExtension(notes, mA_Notes, invoice_Notes, area, duration, specialTools, tourID, dratavan_pack);
                // NameTuple takes the first name before the surname, the reverse of their order in
                // the row.
                var kunde = new Kunde(ID, new NameTuple(vorname, nachname, ak, title: anrede), alias, unternehmen, kundennummer, kreditorennummer, gelöscht, arbeitsadresse, arbeitsadresse_isAutomatic, rechnungsadresse, rechnungsadresse_isAutomatic, defaultanfahrt, defaulterstattung, juniorrabatt, seniorrabatt, profirabatt, KundeZugewiesenenStandort, Telefonnummern, eMailAddressen, angeworben, erstelldatum, notizen, auftragsnotizen, rechnungsnotizen, diverseNotizen, KundemanualreminderArr, KundenTelefonnummerSMS, isDRATAVAN_customer, k_dratavan, representingOfficeNumber) {
                };
                var ss = split[i++];
                // The balance is the 60th and last field, and it is set through SaldoSetzen after
                // construction instead of through the constructor.
                kunde.SaldoSetzen(Money.Parse_DB(split[i++]));

                return kunde;
            }, null, 13);

        }
    }
}
