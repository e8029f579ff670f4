/*
 * Static server calls built on WebClient: each puts a command string and values into a session
 * dictionary, sends it, then either parses a delimited record list or JSON reply into model
 * objects, or checks a "true|..." reply and marks the local object synchronized. Quotes are read
 * by ParseQuote or ParseQuoteDummyCustomer, which walk a field array with a moving index and hand
 * the nested item field to ParseQuoteTaskItemExtened to rebuild the item tree from flat (parent,
 * item) pairs. SetQuote and SetQuoteToServiceCentral write quotes and store a server-assigned
 * number on new ones. Reimbursement and vacation uploads run in order: the data upload stores the
 * ServerID that the later file uploads send. Work time calls turn a per-user JSON map into
 * PlannedTimeData lists through ParseWorkTime.
 */
using System;
using System.Collections.Generic;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Materials.Reimbursement;
using LORVAREL.Core.Materials.Vacation;
using LORVAREL.Core.Materials.WorkTime;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Notification;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SQLite;

namespace LORVAREL.Core.Connection
{
    public static partial class LORVARELConnection
    {
        /// <summary>
        /// Loads notification log entries with "getNotLE", passing lastID, which is null when
        /// omitted. Each record is eight fields, the same count the lambda reads starting at index
        /// i.
        /// </summary>
        public static Task<LogEntry[]> GetNotificationLogEntries(Int32? lastID = null)
        {
            var param = WebClient.CreateSessionDict("getNotLE", lastID);

            return WebClient.LoadList(param, 8, (split, i) =>
            {
                var id = Int32.Parse(split[i++]);
                var channel = split[i++];
                var sender = Converter.NullClassCast<Mitarbeiternummer>(StringHelper.IsNotNullOrWhiteSpace, Mitarbeiternummer.Parse, split[i++]);
                var dateUTC = (DateTimeOffset)Converter.MySQLDateToDateTimeUTC(split[i++]);
                // The time of day is added to the UTC date before it is passed to LogEntry.
                var timeUTC = Converter.MySQLTimeToTimeSpan(split[i++]);
                var title = split[i++];
                var message = split[i++];
                var priorityLevel = Int32.Parse(split[i++]);

                return new LogEntry(id, channel, sender, dateUTC + timeUTC, title, message, priorityLevel);
            });
        }

        /// <summary>
        /// Loads quotes with "getQ"; each record is 18 fields, exactly the number ParseQuote reads.
        /// getCustomer turns each record's customer number into an IKunde, and articles resolves
        /// the article IDs of the items.
        /// </summary>
        public static Task<Quote[]> GetQuotes(ArtikelListe articles, Func<Kundennummer, IKunde> getCustomer)
        {
            var param = WebClient.CreateSessionDict("getQ");

            return WebClient.LoadList(param, 18, (split, i) => ParseQuote(split, i, articles, getCustomer));
        }

        /// <summary>
        /// Inserts or deletes a quote under the "setQ" command. Deleting needs a positive
        /// QuoteNumber, otherwise ArgumentException is thrown before anything is sent. Items are
        /// serialized as a tree; all other fields go positionally into one encoded "Val" value.
        /// </summary>
        public static async Task SetQuote(Quote quote, Boolean delete, Zeitraum? analytics_Inverval = null)
        {
            if (delete == true && quote.QuoteNumber <= 0) throw new ArgumentException();

            var subitemsCollection = new List<String>();
            // The item counter starts at 1 and, being passed by ref, keeps counting across items
            // instead of restarting; ParseQuoteTaskItemExtened reads parent references as 1-based
            // positions in the flat item list.
            var index = 1;
            foreach (var item in quote.Items)
                subitemsCollection.AddRange(SerializeQuoteItem(ref index, 0, item));
            var items = string.Join(",", subitemsCollection);

            // Each later change becomes two values, its date in DB form and its encoded text, all
            // joined by commas; ParseQuote reads them back in pairs.
            var laterChanges = String.Join(',', quote.LaterChanges.ConcatSubsequence(x => new String[] { WebClient.ConvertObjectToDBString(x.Item1), KodierungsHelper.EncodeSpecialLORVARELChars(x.Item2) }));


            // The first value picks "del" or "ins"; the rest follow in a fixed order starting with
            // number and customer number, with the terms of agreement as a JSON string or null.
            var data = new Dictionary<String, String>()
            {
               { "Val",  WebClient.Encode(delete?"del":"ins", quote.QuoteNumber, quote.Customer.Kundennummer, quote.Date, quote.ValidDays, items, quote.Status, quote.Appendings, quote.TermsOfAgreement?.ToJsonString(), laterChanges,  quote.NotesEmployer, quote.NotesEmployee, quote.NotesPlanning, quote.TextSalutation, quote.TextFirstLine, quote.TextPlanningExecution, quote.TaxFactor_reduced, quote.TaxFactor_full, quote.NettoSum, quote.BruttoSum) },
            };

            // The optional analytics interval goes in its own "lytics" value holding its start and
            // end dates.
            if (analytics_Inverval.HasValue)
                data["lytics"] = WebClient.Encode(analytics_Inverval.Value.Startdatum, analytics_Inverval.Value.Enddatum);


            // Entries are written with the indexer, so any key of the same name already set by
            // CreateSessionDict is replaced.
            var param = WebClient.CreateSessionDict("setQ");
            foreach (var field in data)
                param[field.Key] = field.Value;

            var res = await WebClient.Load(param);
            // A new quote (number 0 or below) takes the number in the reply; Int32.Parse throws
            // FormatException on a non-numeric reply. A quote that already has a number ignores
            // the reply, and a null reply throws only for a new quote.
            if (res != null && quote.QuoteNumber <= 0)
            {
                var id = Int32.Parse(res);

                quote.SetAssignedQuoteNumber(id);
            }
            else if (quote.QuoteNumber <= 0)
                throw new ServerException(InternalErrors.UnknownError, "Server did not return quote number");
        }


        /**
         * <summary>Used for service central</summary>
         */
        public static async Task SetQuoteToServiceCentral(UserRank rank, Quote quote, Zeitraum? analytics_Inverval = null)
        {
            // Enum values compare by their underlying numbers, so every rank below UserRank.user
            // is refused before anything is sent.
            if (rank < UserRank.user)
                throw new PrivilegeException();

            // Unlike SetQuote, items are sent flat: each top-level item gives ten values, ending
            // with IsText and IsSplitter as "1" or "0". Children, notes and parent positions are
            // not included.
            var items = string.Join(',', quote.Items.ConcatSubsequence(x => new String[]
            {
                KodierungsHelper.EncodeSpecialLORVARELChars(x.ItemIndex),
                WebClient.ConvertObjectToDBString(x.InternalItem?.ID),
                KodierungsHelper.EncodeSpecialLORVARELChars(x.QuoteName),
                WebClient.ConvertObjectToDBString(x.Quantity),
                KodierungsHelper.EncodeSpecialLORVARELChars(x.Unit),
                WebClient.ConvertObjectToDBString(x.SinglePrice),
                WebClient.ConvertObjectToDBString(x.TaxFactor),
                WebClient.ConvertObjectToDBString(x.PriceSum),
                x.IsText?"1":"0",
                x.IsSplitter?"1":"0",
            }));

            var laterChanges = String.Join(',', quote.LaterChanges.ConcatSubsequence(x => new String[] { WebClient.ConvertObjectToDBString(x.Item1), KodierungsHelper.EncodeSpecialLORVARELChars(x.Item2) }));


            // The command is "Sins" and the number is always -1, so no existing quote number
            // reaches the server even when the quote has one.
            var data = new Dictionary<String, String>()
            {
               { "Val",  WebClient.Encode("Sins", -1, quote.Customer.Kundennummer, quote.Date, quote.ValidDays, items, quote.Status, quote.Appendings, quote.TermsOfAgreement?.ToJsonString(), laterChanges,  quote.NotesEmployer, quote.NotesEmployee, quote.NotesPlanning, quote.TextSalutation, quote.TextFirstLine, quote.TextPlanningExecution, quote.TaxFactor_reduced, quote.TaxFactor_full, quote.NettoSum, quote.BruttoSum) },
            };


            if (analytics_Inverval.HasValue)
                data["lytics"] = WebClient.Encode(analytics_Inverval.Value.Startdatum, analytics_Inverval.Value.Enddatum);


            var param = WebClient.CreateSessionDict("setQ");
            foreach (var field in data)
                param[field.Key] = field.Value;

            var res = await WebClient.Load(param);

            // Only a quote without a number (0 or below) takes the returned number. A missing
            // server answer throws.
            if (res != null && quote.QuoteNumber <= 0)
            {
                var id = Int32.Parse(res);

                quote.SetAssignedQuoteNumber(id);
            }
            else if (res == null)
                throw new ServerException(InternalErrors.UnknownError, "Server did not return quote number");
        }

        /// <summary>
        /// Loads global templates with "getQ" plus an extra value of 1; records use the same
        /// 18-field layout as normal quotes but no customer is resolved.
        /// </summary>
        public static Task<Quote[]> GetQuotesGlobalTemplates(ArtikelListe articles)
        {
            var param = WebClient.CreateSessionDict("getQ", 1);

            return WebClient.LoadList(param, 18, (split, i) => ParseQuoteDummyCustomer(split, i, articles));
        }


        /// <summary>
        /// Reads one quote from the field array starting at i, advancing one field per value in a
        /// fixed order of 18 fields. The items and the change history are each comma-separated
        /// strings packed into a single field.
        /// </summary>
        private static Quote ParseQuote(String[] split, Int32 i, ArtikelListe articles, Func<Kundennummer, IKunde> getCustomer)
        {
            var number = Int32.Parse(split[i++]);
            var customer = getCustomer(Kundennummer.Parse(split[i++]));
            var date = Converter.MySQLDateToDateTime(split[i++]);
            var validDays = Int32.Parse(split[i++]);

            // The items field holds 13 comma-separated values per item; ParseQuoteTaskItemExtened
            // splits it and rebuilds the tree.
            var parts = ParseQuoteTaskItemExtened(split[i++], articles);

            var status = Converter.ParseEnum<QuoteStatus>(split[i++]);

            var appendings = split[i++];

            // i has already moved past the terms field, so the JSON branch reads it again as
            // split[i - 1]. A blank field builds the list from null; otherwise the strings of the
            // JSON object's "terms" array are used.
            var termsOfAgreement = String.IsNullOrWhiteSpace(split[i++])
                ? new QuoteAppendingTermList(null)
                : new QuoteAppendingTermList(LORVAREL.Core.Util.JSON.Parse(split[i - 1])["terms"].Array.Select(x => x.String).ToList());



            // The history field is split on commas with empty parts skipped and read in pairs, so
            // "d1,t1,d2,t2" gives two tuples of date and decoded text.
            var changes = new List<Tuple<DateTime, String>>(ParseArray(split[i++].SplitExceptEmpty(','), 2, (s, j) => Tuple.Create<DateTime, String>(Converter.MySQLDateToDateTime(s[j]), s[j + 1].DecodeSpecialLORVARELChars())));


            var notesEmployer = split[i++];
            var notesEmployee = split[i++];
            var notesPlanning = split[i++];

            var textSalutation = split[i++];
            var textFirstLine = split[i++];
            var textPlanningExecution = split[i++];

            var tax_reduced = Converter.ParseDecimal_DB(split[i++]);
            var tax_full = Converter.ParseDecimal_DB(split[i++]);

            // Only the net sum is read back, through Converter.ParseInt.
            var netSum = Converter.ParseInt(split[i++]);

            // No field read here carries a type, so Quote.TypeFallback is passed for every quote.
            return new Quote(number, customer, Quote.TypeFallback, date, validDays, parts, status,
            appendings, termsOfAgreement, changes,
            notesEmployer, notesEmployee, notesPlanning,
            textSalutation, textFirstLine, textPlanningExecution,
            tax_reduced, tax_full, netSum);
        }

        /// <summary>
        /// Items arrive flat as (reference, item) pairs. A reference of 0 or less makes the item
        /// top-level; a reference n adds it to the children of the n-th entry (1-based) of the flat
        /// list. E.g. references 0, 1, 1, 2 for A, B, C, D give A at top level, B and C under A,
        /// and D under B. A reference past the end of the list throws ArgumentOutOfRangeException.
        /// </summary>
        private static List<QuoteTaskItem> ParseQuoteTaskItemExtened(String text, ArtikelListe articles)
        {
            var flatList = new List<Tuple<Int32, QuoteTaskItem>>(ParseArray<Tuple<Int32, QuoteTaskItem>>(text.SplitExceptEmpty(','), 13, (split, i) => ParseQuoteTaskItem(split, i, articles)));
            var parts = new List<QuoteTaskItem>();
            foreach (var kv in flatList)
            {
                // The pair's first value is named indentation in ParseQuoteTaskItem, but here it
                // is used as a parent position, not a depth.
                if (kv.Item1 <= 0)
                    parts.Add(kv.Item2);
                else
                    flatList[kv.Item1 - 1].Item2.Children.Add(kv.Item2);
            }

            return parts;
        }

        /// <summary>
        /// Same 18-field layout and steps as ParseQuote, except that the customer field is not read
        /// and the quote gets a null customer; used for global templates.
        /// </summary>
        private static Quote ParseQuoteDummyCustomer(String[] split, Int32 i, ArtikelListe articles)
        {
            var number = Int32.Parse(split[i++]);
            // Skipping the customer field keeps every later field at the position ParseQuote
            // expects.
            i++;
            IKunde customer = null;
            var date = Converter.MySQLDateToDateTime(split[i++]);
            var validDays = Int32.Parse(split[i++]);

            var parts = ParseQuoteTaskItemExtened(split[i++], articles);

            var status = Converter.ParseEnum<QuoteStatus>(split[i++]);

            var appendings = split[i++];

            var termsOfAgreement = String.IsNullOrWhiteSpace(split[i++])
                ? new QuoteAppendingTermList(null)
                : new QuoteAppendingTermList(LORVAREL.Core.Util.JSON.Parse(split[i - 1])["terms"].Array.Select(x => x.String).ToList());



            var changes = new List<Tuple<DateTime, String>>(ParseArray(split[i++].SplitExceptEmpty(','), 2, (s, j) => Tuple.Create<DateTime, String>(Converter.MySQLDateToDateTime(s[j]), s[j + 1].DecodeSpecialLORVARELChars())));


            var notesEmployer = split[i++];
            var notesEmployee = split[i++];
            var notesPlanning = split[i++];

            var textSalutation = split[i++];
            var textFirstLine = split[i++];
            var textPlanningExecution = split[i++];

            var tax_reduced = Converter.ParseDecimal_DB(split[i++]);
            var tax_full = Converter.ParseDecimal_DB(split[i++]);

            var netSum = Converter.ParseInt(split[i++]);

            return new Quote(number, customer, Quote.TypeFallback, date, validDays, parts, status,
            appendings, termsOfAgreement, changes,
            notesEmployer, notesEmployee, notesPlanning,
            textSalutation, textFirstLine, textPlanningExecution,
            tax_reduced, tax_full, netSum);
        }

        /// <summary>
        /// Reads one item of 13 fields and returns it paired with its parent reference. A flag is
        /// true only when its trimmed field is exactly "1"; text fields are decoded with
        /// DecodeSpecialLORVARELChars.
        /// </summary>
        private static Tuple<Int32, QuoteTaskItem> ParseQuoteTaskItem(String[] split, Int32 i, ArtikelListe articles)
        {
            var isText = split[i++].Trim() == "1";
            var isSplitter = split[i++].Trim() == "1";
            var itemIndex = KodierungsHelper.DecodeSpecialLORVARELChars(split[i++]);
            var itemIDStr = split[i++];
            var quoteName = KodierungsHelper.DecodeSpecialLORVARELChars(split[i++]);
            var quantity = split[i++].ParseDecimal_DB();
            var unit = KodierungsHelper.DecodeSpecialLORVARELChars(split[i++]);
            var singlePrice = Money.Parse_DB(split[i++]);
            var taxFactor = split[i++].ParseDecimal_DB();
            var notes = KodierungsHelper.DecodeSpecialLORVARELChars(split[i++]);
            var linkToChildren = split[i++].Trim() == "1";
            var indentation = Int32.Parse(split[i++]);
            var quoteNumber = Int32.Parse(split[i++]);

            Artikel internalItem = null;

            // An article is looked up only when the ID field parses as an integer; a blank or
            // non-numeric field leaves internalItem null.
            if (Int32.TryParse(itemIDStr, out var internalItemID))
                internalItem = articles.FromArtikelID(internalItemID);


            // A non-text item with no article found gets Artikel.UnknownZusatzPosten, so only text
            // items can keep a null article.
            if (internalItem == null && !isText)
                internalItem = Artikel.UnknownZusatzPosten;


            // The returned item has no children yet; ParseQuoteTaskItemExtened adds them once all
            // items are read.
            return Tuple.Create(indentation, new QuoteTaskItem(isText, isSplitter, itemIndex, internalItem, quoteName, quantity, unit, singlePrice, taxFactor, notes, linkToChildren));
        }


        /// <summary>
        /// Uploads reimbursement data and expenses with "setEReim"; on success stores ServerID,
        /// which the bitmap and PDF uploads send afterwards.
        /// </summary>
        public static async Task UploadReimbursementData(ReimbursementData data)
        {
            // With UseGeniusAccount set, name, street, post code, bank and IBAN are sent as empty
            // strings; the values held in data are not changed.
            var values = WebClient.CreateSessionDict("setEReim",
                data.User, data.DeviceID, data.DocumentID,
                data.UseGeniusAccount, data.UseGeniusAccount ? "" : data.Name, data.UseGeniusAccount ? "" : data.Street, data.UseGeniusAccount ? "" : data.PostCode, data.UseGeniusAccount ? "" : data.Bank, data.UseGeniusAccount ? "" : data.IBAN,
                data.SignTime);

            for (int i = 0; i < data.Expenses.Count; i++)
            {
                var exp = data.Expenses[i];

                // Each expense gets its own key starting at "Val2": the first expense is Val2, the
                // third Val4. Every one carries the form's shared Currency, not a currency of its
                // own.
                values[$"Val{i + 2}"] = WebClient.Encode(exp.Date.DateTimeToMySQLDate(), exp.TypeInt, exp.TypeExtra, exp.Cost, data.Currency, exp.Details);
            }

            var result = await WebClient.Load(values);
            var split = result.Split('|');

            // Success needs a reply such as "true|57": at least two parts, the first exactly
            // "true" and the second an integer, which becomes ServerID 57. Any other reply throws
            // and leaves the sync flags untouched.
            if (split.Length >= 2 && split[0] == "true" && Int32.TryParse(split[1], out var id))
            {
                data.ServerID = id;
                data.IsDataSynchronized = true;
                // Sync times are local time from DateTime.Now.
                data.DataSyncTime = DateTime.Now;
            }
            else
                throw new ServerException(InternalErrors.UnknownError, "Server did not return reimbursement id");
        }

        /// <summary>
        /// Uploads the receipt image as "&lt;DocumentID&gt;.jpg" for ServerID, so
        /// UploadReimbursementData has to succeed first; progress is handed on to
        /// SendFileLegacyAsync.
        /// </summary>
        public static async Task UploadReimbursementBitmap(ReimbursementData data, Action<Int32> progress)
        {
            // The second and fourth values are swapped relative to the PDF upload: false, "", true
            // here and true, "", false there.
            var values = WebClient.CreateSessionDict("ccCreateF4R",
                   data.ServerID, false, "", true);


            var result = await WebClient.SendFileLegacyAsync(values, new FileData(data.Path, data.DocumentID + ".jpg"), progress);
            var split = result.Split('|');

            // Only a first part of exactly "true" counts as success; otherwise that first part
            // becomes the exception message.
            if (split.Length > 0 && split[0] == "true")
            {
                data.IsBitmapSynchronized = true;
                data.BitmapSyncTime = DateTime.Now;
            }
            else
                throw new ServerException(InternalErrors.FileUploadUnsuccessful, split.Length > 0 ? split[0] : "Could not upload reimbursement bitmap");
        }

        /// <summary>
        /// Same steps as the bitmap upload, but sends the file at PdfPath as
        /// "&lt;DocumentID&gt;.pdf" and sets the PDF sync fields.
        /// </summary>
        public static async Task UploadReimbursementPdf(ReimbursementData data, Action<Int32> progress)
        {
            var values = WebClient.CreateSessionDict("ccCreateF4R",
                   data.ServerID, true, "", false);

            var result = await WebClient.SendFileLegacyAsync(values, new FileData(data.PdfPath, data.DocumentID + ".pdf"), progress);
            var split = result.Split('|');

            if (split.Length > 0 && split[0] == "true")
            {
                data.IsPdfSynchronized = true;
                data.PdfSyncTime = DateTime.Now;
            }
            else
                throw new ServerException(InternalErrors.FileUploadUnsuccessful, split.Length > 0 ? split[0] : "Could not upload reimbursement pdf");
        }


        /// <summary>
        /// Sends a vacation request with "setEVReq", with dates in MySQL date form, and expects a
        /// bare JSON number, the server id, as the reply.
        /// </summary>
        public static async Task UploadVacationData(VacationData data)
        {
            var values = WebClient.CreateSessionDict("setEVReq",
                data.User,
                data.DocumentID,
                data.Start.DateTimeToMySQLDate(),
                data.End.DateTimeToMySQLDate(),
                data.Name,
                data.Address,
                data.IsPaid,
                data.Notes,
                data.Lat,
                data.Lon,
                data.Accuracy,
                data.SignTime);


            var json = await WebClient.LoadJson(values);

            // Only a decimal number reply counts; any other JSON value, such as an error object,
            // is turned into the exception text.
            if (json.Type == LORVAREL.Core.Util.JSONObject.JSONType.NumberDecimal)
            {
                data.ServerID = json.Int;
                data.IsDataSynchronized = true;
                data.DataSyncTime = DateTime.Now;
            }
            else
                throw new ServerException(InternalErrors.UnknownError, json.ToString());

        }

        /// <summary>
        /// Uploads the vacation image for ServerID, so UploadVacationData has to succeed first; no
        /// progress callback is passed.
        /// </summary>
        public static async Task UploadVacationBitmap(VacationData data)
        {
            var values = WebClient.CreateSessionDict("setEVImg",
                                                     data.ServerID);
            var fileData = new FileData(data.Path, data.DocumentID + ".jpg");

            var result = await WebClient.SendFileLegacyAsync(values, fileData);
            var split = result.Split('|');

            // On failure the message is the part after the first '|' when there is one, otherwise
            // the whole reply: "false|too large" gives "too large".
            if (split[0] == "true")
            {
                data.IsBitmapSynchronized = true;
                data.BitmapSyncTime = DateTime.Now;
            }
            else
                throw new ServerException(InternalErrors.FileUploadUnsuccessful, split.Length > 1 ? split[1] : result);
        }


        //Retrieved directly from web database
        public static async Task<List<PlannedTimeData>> GetEstimatedWorkTime(DateTime date, Int32 employee)
        {
            // "d" asks for one day and one employee; the reply may still hold several users, and
            // only this employee's list is returned.
            var values = WebClient.CreateSessionDict("getEstWT2", "d", date.DateTimeToMySQLDate(), employee);

            var json = await WebClient.LoadJson(values);

            // Open recordings are closed at the current time only when date equals DateTime.Today,
            // which requires a zero time part; today at 09:00 counts as another day.
            var dict = ParseWorkTime(json, date == DateTime.Today);

            // An employee missing from the reply gets an empty list rather than null.
            if (dict.TryGetValue(employee, out var result))
                return result;
            else
                return new List<PlannedTimeData>();
        }

        /// <summary>
        /// "a" asks by assignment and returns the whole per-user map, closing open recordings at
        /// the current time.
        /// </summary>
        public static async Task<Dictionary<int, List<PlannedTimeData>>> GetEstimatedWorkTime(Int32 assignment)
        {
            var values = WebClient.CreateSessionDict("getEstWT2", "a", assignment);

            var json = await WebClient.LoadJson(values);
            var dict = ParseWorkTime(json, true);

            return dict;
        }

        /// <summary>
        /// Older endpoint "getEstWT"; each record is one field parsed as a date.
        /// </summary>
        public static Task<DateTime[]> GetEstimatedWorkTimeLegacy(DateTime date, Int32 employee)
        {
            var values = WebClient.CreateSessionDict("getEstWT", "d", date.DateTimeToMySQLDate(), employee);

            return WebClient.LoadList(values, 1, (split, i) => Converter.MySQLDateToDateTime(split[i]));
        }

        /// <summary>
        /// Builds per-user lists from a JSON map keyed by user number. A non-map reply gives an
        /// empty dictionary, and keys that are not integers are skipped. Each list collects atlas
        /// intervals, then time requests, then planned assignments.
        /// </summary>
        private static Dictionary<Int32, List<PlannedTimeData>> ParseWorkTime(LORVAREL.Core.Util.JSONObject json, Boolean fillRecording)
        {
            var result = new Dictionary<Int32, List<PlannedTimeData>>();
            if (json.Type == LORVAREL.Core.Util.JSONObject.JSONType.Map)
            {
                foreach (var kv in json.Map)
                {
                    if (Int32.TryParse(kv.Key, out var user))
                    {
                        // Every user found in the map gets a list, even if none of the three nodes
                        // is present.
                        var list = result[user] = new List<PlannedTimeData>();

                        if (kv.Value.TryGetValue("atlas", out var atlasNode))
                        {
                            // The atlas node is a flat list of timestamps read as start, end,
                            // start, end.
                            var checkPoints = atlasNode.Array.Select(x => x.DateTime).ToList();

                            // An odd count means the last interval is still open. With
                            // fillRecording and that start in the past, the current time is
                            // appended as its end: at 15:30, [08:00, 12:00, 13:00] gives
                            // 08:00–12:00 and 13:00–15:30. Otherwise the loop bound Count - 1
                            // drops the open start.
                            if (checkPoints.Count % 2 > 0 && fillRecording && checkPoints[checkPoints.Count - 1] < DateTime.Now)
                                checkPoints.Add(DateTime.Now);

                            // Only the start's date is kept, and Start and End are times of day,
                            // so a pair crossing midnight gives an End earlier than Start.
                            for (int i = 0; i < checkPoints.Count - 1; i += 2)
                            {
                                list.Add(new PlannedTimeData()
                                {
                                    User = user,
                                    Date = checkPoints[i].Date,
                                    Start = checkPoints[i].TimeOfDay,
                                    End = checkPoints[i + 1].TimeOfDay,
                                    TimeType = PlannedTimeType.Atlas
                                });
                            }
                        }

                        if (kv.Value.TryGetValue("time_requests", out var addTimeNode))
                        {
                            foreach (var entry in addTimeNode.Array)
                            {
                                // All intervals of one request share its reason; its checkpoints
                                // are objects with a "date", paired like atlas, and an odd last
                                // checkpoint is dropped, never filled.
                                var reason = entry["reason"].String;
                                var checkPoints = entry["checkpoints"].Array.Select(x => x["date"].DateTime).ToArray();

                                for (int i = 0; i < checkPoints.Length - 1; i += 2)
                                {
                                    list.Add(new PlannedTimeData()
                                    {
                                        User = user,
                                        Date = checkPoints[i].Date,
                                        Start = checkPoints[i].TimeOfDay,
                                        End = checkPoints[i + 1].TimeOfDay,
                                        Reason = reason,
                                        TimeType = PlannedTimeType.AdditionalTimeRequest
                                    });
                                }
                            }
                        }
                        if (kv.Value.TryGetValue("plannedAssignments", out var asssNode))
                        {
                            foreach (var entry in asssNode.Array)
                            {
                                // Each planned assignment is one interval from "from" to "to",
                                // with the "number" string stored as Reason.
                                var startraw = entry["from"].DateTime;
                                var endraw = entry["to"].DateTime;

                                list.Add(new PlannedTimeData()
                                {
                                    User = user,
                                    Date = startraw.Date,
                                    Start = startraw.TimeOfDay,
                                    End = endraw.TimeOfDay,
                                    Reason = entry["number"].String,
                                    TimeType = PlannedTimeType.Assignment
                                });
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sends all available days in one "setWICW" request, one encoded line per day, and marks
        /// every day synchronized after success.
        /// </summary>
        public static async Task SendAvailableDays(IEnumerable<AvailableDayData> days)
        {
            var values = WebClient.CreateSessionDict("setWICW");

            var sb = new StringBuilder();

            foreach (var day in days)
            {
                // Each line holds date, user, start, end and two false flags.
                var param = WebClient.Encode(day.Date.DateTimeToMySQLDate(), day.User, day.Start, day.End, false, false);

                sb.Append(param).Append("\n");
            }

            // Trim removes the newline after the last line; with no days, Val is an empty string.
            var paramstring = sb.ToString().Trim();

            values["Val"] = paramstring;

            var result = await WebClient.Load(values);
            var split = result.Split('|');


            // Success needs a first part of exactly "true"; otherwise the second part, if present,
            // is the message. days is walked a second time here, so only the objects it yields
            // again are marked.
            if (split.Length >= 1 && split[0] == "true")
            {
                foreach (var day in days)
                    day.IsSynchronized = true;
            }
            else
                throw new ServerException(InternalErrors.UnknownError, split.Length > 1 ? split[1] : "Failed to set WICW");
        }
    }
}
