/*
 * Sends customer data and absences to the server and loads employee and absence records from it,
 * all through WebClient session requests whose fields are positional. Writes build an object array
 * or argument list in the exact order the server expects. Reads walk one index i through each
 * record's split fields, so every parse step must consume exactly the fields the server sends, in
 * the same order. IDs the server assigns come back in the responses and are written onto the
 * passed objects (customer, reminders, absences), so later calls such as the absence bitmap upload
 * can refer to them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Values;
using LORVAREL.Core.Materials.Absence;
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Tax;
using static System.FormattableString;

namespace LORVAREL.Core.Connection
{
    public static partial class LORVARELConnection
    {
        #region Customer

        /// <summary>
        /// A spezialized version of sending information to the database.<br />
        /// If the ID of the passed customer is negative, a new customer will be submitted
        /// to the database, and the ID is requested back.
        /// </summary>
        public static async Task SetCustomerData(IKunde customer)
        {
            // Array order is the positional field order of setKunden, so adding or moving one
            // entry shifts every later field. A missing service package or GPS value becomes a
            // null entry, and a null Kreditorennummer is sent as an empty string.
            var data = new object[]
            {
                customer.ID, customer.AnredeString, customer.Nachname, customer.Vorname, customer.Unternehmen,
                customer.Rechnungsadresse.Straße, customer.Rechnungsadresse.Zusatz, customer.Rechnungsadresse.Land,
                customer.Rechnungsadresse.PLZ, customer.Rechnungsadresse.Ort, customer.Arbeitsadresse.Straße,
                customer.Arbeitsadresse.Zusatz, customer.Arbeitsadresse.Land, customer.Arbeitsadresse.PLZ,
                customer.Arbeitsadresse.Ort, customer.DefaultAnfahrtskosten.ToDatenbankString(), customer.DefaultAnfahrtserstattung_MA.ToDatenbankString(),
                customer.Juniorrabatt.AbsolutAnteil, customer.Juniorrabatt.RelativAnteil, customer.Standort.Standortnummer,
                customer.Telefon.ToDatenbankString(), customer.Email.ToDatenbankString(), customer.AngeworbenVon, customer.Notizen,
                customer.Auftragsnotizen, customer.Rechnungsnotizen, customer.DiverseNotizen, customer.Alias, customer.Kreditorennummer ?? "",
                customer.Gelöscht, SimpleCustomerReminder.ToDBString(customer.Wiedervorlagen), customer.Mobil_SMS?.ToString() ?? "", customer.IsDRATAVAN_Customer,
                customer.DRATAVAN.Notes, customer.DRATAVAN.MA_Notes, customer.DRATAVAN.Invoice_Notes, customer.DRATAVAN.Area,
                customer.DRATAVAN.Duration, customer.DRATAVAN.SpecialTools, customer.DRATAVAN.TourID, customer.DRATAVAN.ServicePackage?.Type,
                customer.DRATAVAN.ServicePackage?.EntryFee, customer.DRATAVAN.ServicePackage?.MonthlyFee, customer.DRATAVAN.ServicePackage?.ActionFee,

                customer.Name.Title,

                #region HACK

                customer.Rechnungsadresse_GPS.GPS?.Lat,
                customer.Rechnungsadresse_GPS.GPS?.Lon,
                customer.Arbeitsadresse_GPS.GPS?.Lat,
                customer.Arbeitsadresse_GPS.GPS?.Lon,

                #endregion

                customer.Rechnungsadresse_isAutomatic,
                customer.Arbeitsadresse_isAutomatic,
                customer.Seniorrabatt.AbsolutAnteil,
                customer.Seniorrabatt.RelativAnteil,
                customer.Profirabatt.AbsolutAnteil,
                customer.Profirabatt.RelativAnteil,
            };

            var parameters = WebClient.CreateSessionDict("setKunden", data);
            var split      = await WebClient.Send(parameters);

            // Reading starts at split[1], skipping split[0]. For a new customer (ID < 0), split[1]
            // to split[3] are the new ID, the customer number and a string passed to
            // KundendatenAktualisieren, and the reminder ID list follows at split[4]. Otherwise
            // the list is at split[1].
            int i = 1;
            if (customer.ID < 0)
                customer.KundendatenAktualisieren(int.Parse(split[i++]), Kundennummer.Parse(split[i++]), split[i++]);

            // The list holds server IDs for reminders not yet stored, and i is reset to 0 to index
            // it.
            var rem_new    = Converter.SplitIntList(',', split[i++]);
            i = 0;
            // IDs are handed out in list order to each reminder whose ID is zero or negative. The
            // server's order must match the order of Wiedervorlagen, and the list needs one entry
            // for each such reminder.
            foreach (var remind in customer.Wiedervorlagen)
                if (!(remind.ID > 0))
                    remind.SetID(rem_new[i++]);
        }

        #endregion
        #region User

        /// <summary>
        /// The office is passed in directly, so the field holding the office number is skipped by
        /// the (i += 2) - 1 in the address below. With i = 10, the address reads fields 11, 12 and
        /// 13. The record has the 46 fields of getArbInfo, so the two fields after the address
        /// are skipped in the same way.
        /// </summary>
        public static async Task<Mitarbeiter> GetExtendedUserData(Standort office)
        {
            // Only the first parsed record is returned, or null when getEigInfo yields none. The
            // 46 and the trailing null and 12 are passed to LoadList as they stand.
            return (await WebClient.LoadList(WebClient.CreateSessionDict("getEigInfo"), 46,
                // @formatter:off
                    (split, i) =>
                    {
                        // Field 8 and field 25 are timestamps where an empty string is parsed as 0
                        // instead of making double.Parse throw. After the skips, field 16 is
                        // compared to "1", fields 17 to 23 are plain strings, field 24 builds the
                        // Punktekonto and field 45 is the last read, so indexes 0 to 45 match the
                        // 46-field record. Field 37 is parsed with the invariant culture, so
                        // "12.50" reads the same on any machine locale.
                        return new Mitarbeiter
                        (
                            int.Parse(split[i++]), split[i++], split[i++],
                            Mitarbeiternummer.Parse(split[i++]), split[i++] == "1",
                            Mitarbeiter.RangVonString(split[i++].Trim()),
                            (BenutzerRechte)int.Parse(split[i++]), split[i++].Trim(),
                            Converter.UnixTimeStampToDateTime(double.Parse(split[i++] == "" ? "0" : split[i-1])),
                            LohndatenListe.Parse_DB(split[i++]),
                            office,
                            Adresse.FromStreetPostalCodeLocationCountry(split[(i += 2) - 1], split[i++], split[i++]),
                            split[(i += 3) - 1] == "1",
                            split[i++], split[i++], split[i++], split[i++], split[i++], split[i++], split[i++],
                            new Punktekonto(split[i++]),
                            Converter.UnixTimeStampToDateTime(double.Parse(split[i++] == "" ? "0" : split[i-1])),
                            split[i++],
                            Beschäftigungsform.FromString(split[i++]),
                            Converter.ParseEnumFlags<Tariff>(split[i++]),
                            split[i++],
                            new Kontodaten(split[i++], split[i++], split[i++], split[i++]),
                            split[i++], Converter.MySQLDateToDateTimeNull(split[i++]),
                            split[i++], decimal.Parse(split[i++], CultureInfo.InvariantCulture),
                            split[i++], split[i++], split[i++].Trim() == "1",
                            Steuerklasse.FromString(split[i++]),
                            int.Parse(split[i++].Trim()), split[i++], AnredeEnumHelper.Parse(split[i++]),
                            Converter.ParseInt(split[i++])
                        );
                    },
                    // @formatter:on
                    null, 12
                )).FirstOrDefault();

        }

        /// <summary>
        /// Returns every getArbInfo record, parsed with the same 46-field layout as
        /// GetExtendedUserData, each matched to one of the given offices.
        /// </summary>
        public static async Task<List<IMitarbeiter>> GetEmployeeData(UserRank rank, params Standort[] offices)
        {
            // The check runs before any request, so a caller below SG_LL triggers no server call.
            if ( rank < UserRank.SG_LL )
                throw new PrivilegeException("Not authorized to load employee data");

            IMitarbeiter[] result = await WebClient.LoadList<IMitarbeiter>(WebClient.CreateSessionDict("getArbInfo"), 46,
                // @formatter:off
                    (split, i) =>
                    {
                        // Unlike GetExtendedUserData, field 10 is read here with split[i] without
                        // advancing i. The office whose Standortnummer equals it is chosen, or
                        // null when no office matches or offices is empty. The following (i += 2)
                        // - 1 then steps past that field. int.Parse runs once for each office
                        // compared and throws on a non-numeric field.
                        return new Mitarbeiter
                        (
                            int.Parse(split[i++]), split[i++], split[i++],
                            Mitarbeiternummer.Parse(split[i++]), split[i++] == "1",
                            Mitarbeiter.RangVonString(split[i++].Trim()),
                            (BenutzerRechte)int.Parse(split[i++]), split[i++].Trim(),
                            Converter.UnixTimeStampToDateTime(double.Parse(split[i++] == "" ? "0" : split[i-1])),
                            LohndatenListe.Parse_DB(split[i++]),
                            offices.FirstOrDefault(x =>x.Standortnummer == int.Parse(split[i])),
                            Adresse.FromStreetPostalCodeLocationCountry(split[(i += 2) - 1], split[i++], split[i++]),
                            split[(i += 3) - 1] == "1",
                            split[i++], split[i++], split[i++], split[i++], split[i++], split[i++], split[i++],
                            new Punktekonto(split[i++]),
                            Converter.UnixTimeStampToDateTime(double.Parse(split[i++] == "" ? "0" : split[i-1])),
                            split[i++],
                            Beschäftigungsform.FromString(split[i++]),
                            Converter.ParseEnumFlags<Tariff>(split[i++]),
                            split[i++],
                            new Kontodaten(split[i++], split[i++], split[i++], split[i++]),
                            split[i++], Converter.MySQLDateToDateTimeNull(split[i++]), split[i++],
                            decimal.Parse(split[i++], CultureInfo.InvariantCulture),
                            split[i++], split[i++], split[i++].Trim() == "1", Steuerklasse.FromString(split[i++]),
                            int.Parse(split[i++].Trim()), split[i++], AnredeEnumHelper.Parse(split[i++]),
                            Converter.ParseInt(split[i++])
                        );
                    }
                // @formatter:on
            );
            // ToList copies the array into a new list for the caller.
            return result.ToList();
        }

        #endregion

        /// <summary>
        /// Fetches a list of all absences
        /// </summary>
        public static Task<AbsenceData[]> GetAbsences(Standort office) =>
            #region HACK
        WebClient.LoadList(WebClient.CreateSessionDict("getAllAusfä", 2000, 2100), 12, (split, i) =>
        {
            // Each record has the 12 fields read below. The Office on every result comes from the
            // passed office, not from the record.
            var id         = int.Parse(split[i++]);
            // Fields 1 to 4 build a MitarbeiterEinfach, and only its Mitarbeiternummer is kept,
            // cast to int as User.
            IMitarbeiterEinfach userdata = new MitarbeiterEinfach(Mitarbeiternummer.Parse(split[i++]), split[i++] == "1", split[i++], split[i++]);
            var start      = Converter.MySQLDateToDateTime(split[i++]);
            var end        = Converter.MySQLDateToDateTime(split[i++]);
            var reason     = split[i++];
            // Here an empty timestamp is not mapped to 0, so double.Parse throws on it.
            var created    = Converter.UnixTimeStampToDateTime(double.Parse(split[i++]));
            var creator    = split[i++];
            var notes      = split[i++];
            var jobid      = split[i++];
            // Only ID, Office, User, Reason, Start, End and Notes are set on the result.
            return new AbsenceData() {ID = id, Office = office.Standortnummer, User = (int)userdata.Mitarbeiternummer, Reason = reason, Start = start, End = end, Notes = notes};
        });
        #endregion

        //***********
        // FUNCTIONS
        //***********
        #region Absence

        /// <summary>
        /// Uploads a new absence to the server.
        /// </summary>
        public static async Task SetAbsence(AbsenceData absence)
        {
            // The absence's start, end, reason and notes are sent in this order, and the server's
            // reply carries the new ID in split[1].
            var values = WebClient.CreateSessionDict(
                "setAusfall", "ins", -1, absence.Start, absence.End, absence.Reason, absence.Notes
            );

            // make the server call
            string[] split = await WebClient.Send(values);

            // With fewer than two fields, split[0], if present, becomes the error message.
            if (split.Length < 2) // server error, yo
                throw new ServerException(InternalErrors.UnknownError, split.Length > 0 ? split[0] : "Unknown error, maybe collision with assignment?");
            // A non-integer ID leaves absence.ID unchanged and throws BadServerResponse.
            if (int.TryParse(split[1], out int id))
                absence.ID = id;
            else throw new ServerException(InternalErrors.BadServerResponse, "Server did not return correct absence id: " + split[1]);
        }

        /// <summary>
        /// Uploads a bitmap for a specific absence.
        /// </summary>
        public static async Task UploadAbsenceBitmap(AbsenceData absence, AbsencePicture pic,
            Action<int> progress)
        {
            // The description is Reason and Notes joined with a space through StringHelper.JoinIf,
            // with IsNotNullOrEmpty as its test. absence.ID must already be the server ID, so an
            // absence with ID 57 uploads as absence_57.jpg.
            var values = WebClient.CreateSessionDict(
                "ccCreateF4Ab", absence.ID, true, StringHelper.JoinIf(" ", StringHelper.IsNotNullOrEmpty, new[] { absence.Reason, absence.Notes })
            );

            // send all the information to the server
            string result = await WebClient.SendFileLegacyAsync(values, new FileData(pic.Path, $"absence_{absence.ID}.jpg"), progress);

            // split[0] is always containing either 'true' or 'false', is it an error, there'll be a second parameter with information about it (in detail this would be replaced with info_message too)
            var split     = result.Split('|');
            // Only an exact first field of "true" counts as success, and any server text after the
            // first '|' is not included in the exception.
            if (split.Length == 0 || split[0] != "true")
                throw new ServerException(InternalErrors.FileUploadUnsuccessful, "Uploading absence bitmap failed");
            // Sync state changes only after a successful upload and uses local time.
            pic.IsSynchronized = true;
            pic.SyncTime       = DateTime.Now;
        }

        /// <summary>
        /// Same upload, keyed by pic.AbsenceID instead of an AbsenceData and sent with an empty
        /// description.
        /// </summary>
        public static async Task UploadAbsenceBitmap(AbsencePicture pic, Action<int> progress)
        {
            var values = WebClient.CreateSessionDict(
                "ccCreateF4Ab", pic.AbsenceID, true, ""
            );

            string result = await WebClient.SendFileLegacyAsync(values, new FileData(pic.Path, $"absence_{pic.AbsenceID}.jpg"), progress);

            // split[0] is always containing either 'true' or 'false', is it an error, there'll be a second parameter with information about it (in detail this would be replaced with info_message too)
            var split     = result.Split('|', 2);
            if ( split.Length == 0 )
                throw new ServerException(InternalErrors.BadServerResponse, "Empty server response to absence upload");
            // Splitting into at most two parts keeps a message that contains '|' whole, so
            // "false|bad|file" reports "bad|file". A bare "false" gives the fallback message.
            if (split[0] != "true")
                throw new ServerException(InternalErrors.FileUploadUnsuccessful, split.Length == 2 ? split[1] : "Uploading absence bitmap failed without error message");
            // As in the other overload, sync state is set only after success, with local time.
            pic.IsSynchronized = true;
            pic.SyncTime       = DateTime.Now;
        }

        #endregion
    }
}
