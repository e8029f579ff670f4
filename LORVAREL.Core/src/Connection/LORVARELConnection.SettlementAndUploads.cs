/*
 * Settles finished work assignments with the server and uploads the data and files that belong to
 * them: signatures, tree-control and flow-pressure records, assignment bitmaps and Claire
 * documents. Each operation builds a session request dictionary with WebClient.CreateSessionDict,
 * sends it, and reads a pipe-separated text reply in which the first field is usually "true" or
 * "false". SettleWork first validates working times against the planned times fetched from the
 * server, then sends one settlement per employee through the single or team path. It records the
 * outcome on the CompleteWork instance. The upload methods either throw ServerException on a bad
 * reply or record the error on the data object and set its sync flags only on success. The bitmap
 * and Claire uploads first send a check request that carries Val2 = "1", and send the file only
 * after that request returns.
 */
using System;
using System.Resources;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Materials.WorkTime;
using LORVAREL.Core.Model;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Assignments;

namespace LORVAREL.Core.Connection
{
    public static partial class LORVARELConnection
    {
        public static async Task SettleWork(CompleteWork complete, IEnumerable<WorkEmployeeDetails> details, ArtikelListe articles, bool isBackground)
        {
            // Sorting by TeamIndex here means validation and the team loop see members in team
            // order. SettleWorkMultiple sorts again on its own.
            details = details.OrderBy(x => x.TeamIndex);
            try
            {
                // Outside background mode a validation failure, such as a SettlementException
                // listing every employee whose times conflict, reaches the caller before anything
                // is sent. In background mode it is swallowed and settlement continues.
                await ValidateWorkingTime(complete, details);
            }
            catch (Exception)
            {
                if(!isBackground)
                    throw;
            }
            try
            {
                // The single path uses only the first member after sorting. An empty details
                // sequence passes null there, so the first member access throws, and the catch
                // below records that as UnknownError.
                if (complete.SettleForMultiple)
                    await SettleWorkMultiple(complete, details, articles, isBackground);
                else
                    await SettleWorkSingle(complete, details.FirstOrDefault(), articles, isBackground);
                // These four assignments mark success. They run only when the chosen path returns
                // without throwing.
                complete.ErrorCode = 0;
                complete.ErrorMessage = string.Empty;
                complete.SynchronizedAssignment = true;
                complete.SyncTimeAssignment = DateTime.Now;
            }
            catch (Exception e)
            {
                if (e is ServerException ex)
                {
                    // The server's duplicate-entry reply is handled as a successful settlement,
                    // with the same four assignments as the success path, and nothing is rethrown.
                    if (ex.Message.Contains("duplicate entry", StringComparison.OrdinalIgnoreCase))
                    {
                        complete.ErrorCode = 0;
                        complete.ErrorMessage = string.Empty;
                        complete.SynchronizedAssignment = true;
                        complete.SyncTimeAssignment = DateTime.Now;
                        return;
                    }

                    complete.ErrorCode = ex.ErrorCode;
                    // For a collision only the error code changes. ErrorMessage and the sync flags
                    // keep their earlier values, and the exception does not reach the caller.
                    if (ex.ErrorCode == ExternalErrors.AssignmentCollision)
                        return; // keep uploaded state for collision
                }
                else
                {
                    // Any other exception, including one from the network layer, is stored as
                    // UnknownError together with its message and then rethrown.
                    complete.ErrorCode = InternalErrors.UnknownError;
                }

                complete.ErrorMessage = e.Message;
                throw;
            }
        }

        /// <summary>
        /// Sends one settlement request for a single employee. The request carries the work post,
        /// break time, notes, optional coupon, material, signature, break-interval and mode data in
        /// fields Val2 to Val9. It throws ServerException for a collision, an invalid coupon or any
        /// reply that is not accepted.
        /// </summary>
        private static async Task SettleWorkSingle(CompleteWork complete, WorkEmployeeDetails details, ArtikelListe articles, bool isBackground)
        {
            var values = WebClient.CreateSessionDict("abrechnungM",
                complete.AssignmentID,
                Converter.DateTimeToMySQLDateTime(details.Start),
                Converter.DateTimeToMySQLDateTime(details.End)
            );

            // Article 2 is the fallback for every tariff not listed in the switch.
            int articleID = 2;
            switch (details.Tariff)
            {
                case 2: articleID = 28; break;   // Baumfällung
                case 4: articleID = 57; break;   // Baumkontrolle
            }
            Artikel article = articles.FromArtikelID(articleID);
            // The work post is built from the article, the start time and the whole minutes
            // worked. For example, 2 h 30 min of TotalWorkTime gives 150. The cast truncates, so
            // 89.9 minutes becomes 89.
            var postList = new Arbeitsposten(article, details.Start, (int) details.TotalWorkTime.TotalMinutes).DatenbankString() + "\n";
            bool delay = false;
            bool problems = false;
            bool additionalAssignments = false;
            bool forceSettlement = false;
            TimeSpan breakDuration = details.TotalBreakTime;
            // The four flags are always false here. The break minutes are truncated the same way
            // as the work minutes.
            values["Val2"] = new object[] { postList, (int) breakDuration.TotalMinutes, delay, problems, additionalAssignments, forceSettlement }.Encode();

            values["Val3"] = new object[] { complete.Notes, "" }.Encode();

            // An unparsable coupon is not an error at this point: Val4 is simply left out of the
            // request.
            if (!string.IsNullOrEmpty(complete.Coupon) && Gutscheincode.TryGetCoupon(complete.Coupon, out var code))
            {
                values["Val4"] = new object[]
                {
                    code.ReadableString
                }.Encode();
            }

            values["Val5"] = new object[] 
            {
                complete.WorkDescription, complete.Tools, complete.Bigbags, complete.Bag270, complete.DisposalLocation, complete.DisposalNotes
            }.Encode();
            values["Val6"] = new object[]
            {
                complete.SignCustomer, complete.SignState, complete.SignWorker, complete.LatLon, complete.GPSPrecision, complete.CustomerRating, complete.Complaints
            }.Encode();

            var breakTimes = AssignmentModel.ListBreakTimeFromString(details.BreakTimes);
            // Val8 maps the employee number to a list of break intervals. Each interval is
            // formatted as two-digit hours and minutes, for example a 12:00 to 12:30 break becomes
            // {"from":"12:00","to":"12:30"}.
            var breakJson = JSON.Map((complete.EmployeeNumber.ToString(), JSON.Array(breakTimes.Select(x => JSON.Map(("from", x.Start.ToString(@"hh\:mm")), ("to", x.End.ToString(@"hh\:mm")))).ToArray())));
            values["Val8"] = breakJson.ToJson();

            values["Val9"] = JSON.Map(("isBackground", isBackground), ("force", details.Force)).ToJson();

            string result = (await WebClient.Load(values)).Trim();

            string[] split = result.Split('|');
            // The keyword checks run before the success check and look anywhere in the reply. A
            // reply such as "true|...kollision..." therefore still raises a collision.
            if(result.ToLower().Contains("kollision"))
                throw new ServerException(ExternalErrors.AssignmentCollision, "Assignment settlement not possible, the assignment collides with another assignment.");
            if(result.ToLower().Contains("gutschein"))
                throw new ServerException(ExternalErrors.InvalidCouponCode, "Assignment settlement not possible because the coupon code is invalid.");
            // A reply is accepted when its first field is "true", or when its second field is the
            // server's "already sent" message in any letter case. For example, "false|x" throws
            // with message "x", while a reply without a pipe throws with the whole reply.
            if (split.Length > 0 &&
                !(split[0] == "true"  || split.Length > 1 && string.Equals(split[1], "Der Auftrag wurde bereits gesendet!", StringComparison.InvariantCultureIgnoreCase)))
                throw new ServerException(InternalErrors.UnknownError, split.Length > 1 ? split[1] : result);
        }

        /// <summary>
        /// Sends one settlement request per team member, using that member's own assignment ID,
        /// times, tariff, breaks and force flag, while notes, signatures and descriptions come from
        /// the shared CompleteWork.
        /// </summary>
        private static async Task SettleWorkMultiple(CompleteWork complete, IEnumerable<WorkEmployeeDetails> details, ArtikelListe articles, bool isBackground)
        {
            // Once one member is settled, a later member's failure is skipped so the others are
            // still sent; a failure before that stops the loop.
            bool settledOne = false;
            // Processing in TeamIndex order puts member 0 first, so a failure for that member
            // stops the whole team before any other member is sent.
            details = details.OrderBy(x => x.TeamIndex);
            foreach (var det in details)
            {
                try
                {
                    var values = WebClient.CreateSessionDict("abrechnungM",
                        det.AssignmentID,
                        Converter.DateTimeToMySQLDateTime(det.Start),
                        Converter.DateTimeToMySQLDateTime(det.End)
                    );

                    int articleID = 2;
                    switch (det.Tariff)
                    {
                        case 2: articleID = 28; break; // Baumfällung
                        case 4: articleID = 57; break; // Baumkontrolle
                    }
                    Artikel article = articles.FromArtikelID(articleID);
                    var postList = new Arbeitsposten(article, det.Start, (int) det.TotalWorkTime.TotalMinutes)
                                   .DatenbankString() + "\n";
                    TimeSpan breakDuration = det.TotalBreakTime;
                    bool delay = false;
                    bool problems = false;
                    bool additionalAssignments = false;
                    bool forceSettlement = false;
                    values["Val2"] = new object[] {postList, (int) breakDuration.TotalMinutes, delay, problems, additionalAssignments, forceSettlement }.Encode();

                    values["Val3"] = new object[] {complete.Notes, ""}.Encode();

                    // Only the member with TeamIndex 0 sends the coupon, so it is submitted once
                    // per team.
                    if (!string.IsNullOrEmpty(complete.Coupon) && det.TeamIndex == 0 && Gutscheincode.TryGetCoupon(complete.Coupon, out var code))
                    {
                        values["Val4"] = new object[]
                        {
                            code.ReadableString
                        }.Encode();
                    }

                    // Bigbags, Bag270 and DisposalLocation are sent as 0 for every member except
                    // index 0, so materials are counted once. Descriptions, tools and disposal
                    // notes go with every member.
                    values["Val5"] = new object[]
                    {
                        complete.WorkDescription, complete.Tools, det.TeamIndex == 0 ? complete.Bigbags : 0, det.TeamIndex == 0 ? complete.Bag270 : 0,
                        det.TeamIndex == 0 ? complete.DisposalLocation : 0, complete.DisposalNotes
                    }.Encode();
                    values["Val6"] = new object[]
                        {
                            complete.SignCustomer, complete.SignState, complete.SignWorker, complete.LatLon,
                            complete.GPSPrecision, complete.CustomerRating, complete.Complaints
                        }
                        .Encode();
                    // Val7 ties each member's request to the team through the shared assignment
                    // and document IDs and the member's index.
                    values["Val7"] = new object[]
                        {
                            "team", complete.AssignmentID, complete.DocumentID, det.TeamIndex
                        }
                        .Encode();

                    var breakTimes = AssignmentModel.ListBreakTimeFromString(det.BreakTimes);
                    // The break map is keyed by each member's EmployeeID, where the single path
                    // uses complete.EmployeeNumber.
                    var breakJson = JSON.Map((det.EmployeeID.ToString(), JSON.Array(breakTimes
                        .Select(x => JSON.Map(("from", x.Start.ToString(@"hh\:mm")), ("to", x.End.ToString(@"hh\:mm"))))
                        .ToArray())));
                    values["Val8"] = breakJson.ToJson();

                    values["Val9"] = JSON.Map(("isBackground", isBackground), ("force", det.Force)).ToJson();

                    string result = (await WebClient.Load(values)).Trim();

                    string[] split = result.Split('|');
                    if (result.ToLower().Contains("kollision"))
                        throw new ServerException(ExternalErrors.AssignmentCollision, "Assignment settlement not possible, the assignment collides with another assignment.");
                    if (result.ToLower().Contains("gutschein"))
                        throw new ServerException(ExternalErrors.InvalidCouponCode, "Assignment settlement not possible because the coupon code is invalid.");
                    if (split.Length > 0 &&
                        !(split[0] == "true" || split.Length > 1 && string.Equals(split[1], "Der Auftrag wurde bereits gesendet!", StringComparison.InvariantCultureIgnoreCase)))
                        throw new ServerException(InternalErrors.UnknownError, split.Length > 1
                            ? split[1]
                            : "Unknown error encountered while settling multiple assignments.");
                    // This is set only after the reply is accepted. For members 0, 1 and 2: if 0
                    // fails, the exception propagates at once. If 0 succeeds and 1 fails, 1 is
                    // skipped, 2 is still sent, and SettleWork reports the whole settlement as
                    // successful.
                    settledOne = true;
                }
                catch (Exception e)
                {
                    if (settledOne) continue;
                    throw e;
                }
            }
        }

        /// <summary>
        /// Checks every non-forced member's work intervals against that employee's planned times
        /// and collects all failures before throwing, so the caller receives every conflict at
        /// once.
        /// </summary>
        private static async Task ValidateWorkingTime(CompleteWork complete, IEnumerable<WorkEmployeeDetails> details)
        {
            // When every member is forced, and also when there are no members, the server is not
            // asked for planned times.
            if (details.All(x => x.Force))
                return;

            var dict = await GetEstimatedWorkTime(complete.AssignmentID);
            List<SettlementErrorDetails> errors = new List<SettlementErrorDetails>();
            foreach (var sub in details.Where(x => !x.Force))
            {
                // Only planned entries of type Atlas are used, sorted by start. An employee
                // without planned entries is validated against their own intervals alone.
                var time = dict.TryGetValue(sub.EmployeeID, out var list) ? list.Where(x => x.TimeType == PlannedTimeType.Atlas).OrderBy(x => x.Start).Select(x => new TimeInterval(x.Start, x.End, true)).ToList() : new List<TimeInterval>();
                // The member's work intervals are appended after the planned ones, and
                // ValidateAtlasTimes receives the combined list.
                time.AddRange(sub.GetWorkIntervals());
                var error = AssignmentModel.ValidateAtlasTimes(sub.EmployeeID, time);
                if (error != null) errors.Add(error);
            }

            if (errors.Count > 0)
                throw new SettlementException(errors, $"Failed to settle assignment {complete.AssignmentID}");
        }

        /// <summary>
        /// Runs the check request first, so an exception from it stops the method before the file
        /// is sent. The sync flags are set only after SendFile completes.
        /// </summary>
        public static async Task UploadAssignmentBitmap(CompleteWork complete, IEnumerable<WorkEmployeeDetails> team, Action<int> progress)
        {
            await CheckAssignmentBitmapUpload(complete, team);

            await WebClient.SendFile(
                WebClient.CreateSessionDict("saveAssignmentBitmap",
                    complete.AssignmentID,
                    complete.SettleForMultiple ? 2 : 1, // 2 bedeutet "Komplettabrechnung für mehrere MA"
                    team != null ? string.Join(",", team.Select(x => x.AssignmentID)) : null
                ),
                new FileData(new FileInfo(complete.PathToBitmap), complete.AssignmentID + ".jpg"),
                progress);

            complete.SynchronizedBitmap = true;
            complete.SyncTimeBitmap = DateTime.Now;
        }

        public static Task CheckAssignmentBitmapUpload(CompleteWork complete, IEnumerable<WorkEmployeeDetails> team)
        {
            var values = WebClient.CreateSessionDict("saveAssignmentBitmap",
                complete.AssignmentID,
                complete.SettleForMultiple ? 2 : 1, // 2 bedeutet "Komplettabrechnung für mehrere MA"
                team != null ? string.Join(",", team.Select(x => x.AssignmentID)) : null
            );
            // Val2 = "1" turns the same saveAssignmentBitmap command into the check request. The
            // JSON reply is not inspected here.
            values["Val2"] = "1";
            return WebClient.LoadJson(values);
        }
        /// <summary>
        /// Sends one tree-control record as positional session values. The order of the arguments
        /// is the order the request receives them.
        /// </summary>
        public static async Task UploadTreeControlData(TreeControlData data)
        {
            Dictionary<string, string> postData = WebClient.CreateSessionDict("treeControl",
                data.AssignmentID,
                data.DocumentID,
                data.ControlDate,
                data.TreeLocation,
                data.Lat, data.Lon, data.Accuracy,
                data.TreeCharacteristic, data.TreeType, data.TreeNumber,
                data.Vitality, data.MaturityPhaseInt, data.SafetyExpectationInt,
                data.Crown, data.CrownSafetyInt,
                data.Trunk, data.TrunkSafetyInt,
                data.Root, data.RootSafetyInt,
                data.Inspection, data.InspectionUrgency,
                data.SafetyActions, data.SafetyActionsUrgency,
                data.HealthInt, data.IsNextControlPlanned, data.NextControl, data.Recommendations,
                data.SignTime
            );
            string result = await WebClient.Load(postData);
            string[] split = result.Split('|');
            // A failure is recorded on the data object instead of thrown. Any reply whose first
            // field is not exactly "false" counts as success, including an empty reply.
            if (split.Length <= 0 || split[0] == "false")
            {
                data.ErrorCode = InternalErrors.UnknownError;
                data.ErrorMessage = string.Join("\n", "Failed to upload tree control data", result);
            }
            else
            {
                data.IsDataSynchronized = true;
                data.DataSyncTime = DateTime.Now;
            }
        }
        /// <summary>
        /// Sends one flow-pressure record. It uses the same reply handling as the tree-control
        /// upload, recording failures on the data object.
        /// </summary>
        public static async Task UploadFlowPressureData(FlowPressureData data)
        {
            Dictionary<string, string> postData = WebClient.CreateSessionDict("flowPressure",
                data.AssignmentID,
                data.EmployeeNumber,
                data.DocumentID,
                data.Date,
                data.Description,
                data.FreeMeasure, data.SteppedMeasure,
                data.Lat, data.Lon, data.Accuracy,
                data.EmployeeSignTime,
                data.CustomerSignState == SignState.NotPresent ? null : (DateTime?) data.CustomerSignTime
            );
            string result = await WebClient.Load(postData);
            string[] split = result.Split('|');
            if (split.Length <= 0 || split[0] == "false")
            {
                data.ErrorCode = InternalErrors.UnknownError;
                data.ErrorMessage = string.Join("\n", "Failed to upload flow pressure data", result);
            }
            else
            {
                data.IsDataSynchronized = true;
                data.DataSyncTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Uploads a sheet's image through ClaireUpload and stores the returned ID and sync time. A
        /// ServerException is recorded on the sheet, and the sheet is then still saved when a
        /// database is given. Any other exception propagates, and the save is skipped.
        /// </summary>
        public static async Task ClaireUploadSheet(IAssignmentSheet data, IDatabase db = null, Action<int> progress = null)
        {
            try
            {
                // The document ID plus .jpg becomes the server-side file name, and the notes are
                // empty.
                data.ClaireID = await ClaireUpload(data.AssignmentID, true, "", data.DocumentID + ".jpg", data.Path, progress);
                data.BitmapSyncTime = DateTime.Now;
                data.IsBitmapSynchronized = true;
            }
            catch (ServerException ex)
            {
                data.ErrorCode = ex.ErrorCode;
                data.ErrorMessage = ex.Message;
            }

            if (db != null)
                await db.Save(data);
        }

        /// <summary>
        /// Returns the ID the server assigns to the uploaded file. The reply must have at least two
        /// fields, and its first field must not be "false". For example, "true|&lt;guid&gt;" yields
        /// the guid, while "true" alone throws FileUploadUnsuccessful.
        /// </summary>
        public static async Task<Guid> ClaireUpload(int assignmentID, bool sendToExecutive, string notes, string filename, string path, Action<int> progress = null)
        {
            //Check for uploading.
            await CheckClaireUpload(assignmentID, sendToExecutive, notes);

            FileData file = new FileData(path, filename);
            var values = WebClient.CreateSessionDict("ccCreateF4A",
                assignmentID, sendToExecutive, notes);
            string result = await WebClient.SendFileLegacyAsync(values, file, progress);
            string[] split = result.Split('|');
            if (split.Length <= 1 || split[0] == "false")
                throw new ServerException(InternalErrors.FileUploadUnsuccessful, string.Join("\n", "Server did not return Claire ID", result));
            // A second field that is not a valid Guid raises UnknownError, not an upload error.
            if (!Guid.TryParse(split[1], out var claireId))
                throw new ServerException(InternalErrors.UnknownError, string.Join("\n", "Claire ID could not be parsed", result));
            return claireId;
        }

        /// <summary>
        /// Replaces the file content of an existing Claire entry. Success requires a reply starting
        /// with "true", and a null reply uses a fixed message.
        /// </summary>
        public static async Task ClaireUpdateBinary(int assignmentID, Guid claireID, string path, Action<int> progress = null)
        {
            FileData file = new FileData(path, "file");
            var values = WebClient.CreateSessionDict("ccUplF4A", assignmentID, claireID);
            var result = await WebClient.SendFileLegacyAsync(values, file, progress);
            if (result?.StartsWith("true") != true)
                throw new ServerException(InternalErrors.FileUploadUnsuccessful, result ?? "Claire update binary failed without error message");
        }

        /// <summary>
        /// This is the check request that ClaireUpload sends before the file, using the same
        /// command and values with Val2 = "1". It throws if the reply's first field is exactly
        /// "false".
        /// </summary>
        public static async Task CheckClaireUpload(int assignmentID, bool sendToExecutive, string fileNotes)
        {
            var values =
                WebClient.CreateSessionDict("ccCreateF4A", assignmentID, sendToExecutive, fileNotes);
            values["Val2"] = "1";
            string result = await WebClient.Load(values);
            string[] split = result.Split('|');
            if (split.Length <= 0 || split[0] == "false")
                throw new ServerException(InternalErrors.UnknownError, "Claire upload not possible. Result: " + result);
        }

        /// <summary>
        /// Sends a JSON object with short keys: g for the file ID, a for the assignment, and f and
        /// n only when filename or notes are not null.
        /// </summary>
        public static async Task ClaireUpdateMetaInfo(int assignmentID, Guid fileGuid, string filename, string notes)
        {
            var dict = new Dictionary<string, JSONObject>();
            dict["g"] = JSONObject.FromString(fileGuid.ToString());
            dict["a"] = JSONObject.FromDecimal(assignmentID);
            if (filename != null)
                dict["f"] = JSONObject.FromString(filename);
            if (notes != null)
                dict["n"] = JSONObject.FromString(notes);

            if (dict.Count == 1)
                return;

            var param = JSONObject.FromMap(dict);

            var values =
                WebClient.CreateSessionDict("ccUpdFM4A", param.ToJson());
            string result = await WebClient.Load(values);
            
            // The reply is split into at most two parts, so an error message that contains '|' is
            // kept whole. Only an exact "true" first field counts as success.
            string[] split = result.Split('|', 2);
            if (split[0] != "true")
                throw new ServerException(InternalErrors.UnknownError, split.Length > 1 ? split[1] : result);
        }

        public static async Task UploadBlankAssignmentBitmapAsync(BlankWork blank, Action<int> progressCallback)
        {
            // The file name is built from the local time down to the minute, as
            // year-month-day-hour-minute, so two uploads within the same minute get the same name.
            var filename = $"blank_settlement_{DateTime.Now:yyyy-MM-dd-HH-mm}.jpg";
            string result = await WebClient.SendFilesLegacyAsync(
                WebClient.CreateSessionDict("ccCreateF4B"), 
                new FileData[]
                {
                    new FileData(new FileInfo(blank.PathToBitmap), filename)
                }, 
                progressCallback);

            // As with ClaireUpdateBinary, only a reply starting with "true" counts as success, and
            // the blank's sync flags are set only after that.
            if (result?.StartsWith("true") != true)
                throw new ServerException(InternalErrors.FileUploadUnsuccessful, result ?? "Upload blank assignment bitmap failed without error message");

            blank.IsSynchronized = true;
            blank.SyncTime = DateTime.Now;
        }
    }
}
