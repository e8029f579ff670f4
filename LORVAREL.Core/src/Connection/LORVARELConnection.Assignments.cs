/*
 * Sends assignment requests to the server through WebClient session dictionaries and turns the
 * replies into assignment objects, team mappings and flags. Assignments and inspections are
 * created in three steps: the public creator validates the details, flattens each employee's data
 * into delimited strings in one shared order, and hands them to the private CreateAssignment,
 * which reads the reply. The assignment numbers that come back are paired by position with the
 * employees to build local Auftrag objects. The same class updates assignment state, checks
 * coupons, and uploads audio and pictures to Claire, writing the Claire ID and sync times back
 * onto the passed objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Cloud;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Assignments;
using LORVAREL.Core.Values.Office;
using LORVAREL.Core.Materials.Inventory;
using LORVAREL.Core.Materials.Media;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Values.Employee;

namespace LORVAREL.Core.Connection
{
	public static partial class LORVARELConnection
	{
		/// <summary>
		/// Creates one work assignment per employee. The rank must be at least Mitarbeiter, the
		/// details must be complete, and there must be at least one employee whose details are all
		/// complete. Invalid input throws before anything is sent.
		/// </summary>
		public static async Task<IAuftrag[]> CreateAssignment(UserRank rank, AssignmentCreationDetails details, Func<Mitarbeiternummer, IMitarbeiterEinfach> getEmployee, Func<Kundennummer, IKundeEinfach> getCustomer, int joinTeamID = 0, int joinPartnerAssignment = 0, bool appendChecklist = false, bool appendEmployeeNotes = false)
		{
			if (!details.IsComplete)
				throw new ServerException(InternalErrors.WrongInput, "AssignmentCreationDetails must be complete.");
			if (rank < UserRank.Mitarbeiter)
				throw new PrivilegeException();
			if (!details.EmployeeData.Any())
				throw new ArgumentException("Es muss mindestens ein Mitarbeiter angegeben werden.");
			if (!details.EmployeeData.All(AssignmentCreationEmplyoeeDetails.IsComplete))
				throw new ArgumentException("Alle Mitarbeiterangaben müssen vollständig sein.");

			// The array is kept so that the i-th number in the reply can be paired with the i-th
			// employee. Each joined string below walks EmployeeData in this same order.
			var slice = details.EmployeeData.ToArray();
			// Position k in every comma-joined string belongs to the same employee. For example,
			// employees 101 (SMS on) and 205 (SMS off) give nummer "101,205" and smsStr "1,0".
			string nummer = details.EmployeeData.StringJoin(",", x => x.Employee.Mitarbeiternummer.AlsString());
			string smsStr = details.EmployeeData.StringJoin(",", x => x.SendSMS ? "1" : "0");
			string tarif = details.EmployeeData.StringJoin(",", x => x.Tariff.ToString());
			string anfahrtK = details.EmployeeData.StringJoin(",", x => x.ArrivalFeeForCustomer.ToDatenbankString());
			string anfahrtM = details.EmployeeData.StringJoin(",", x => x.TravelBonusForEmployee.ToDatenbankString());
			string bonus = details.EmployeeData.StringJoin(",", x => x.Bonus.ToDatenbankString());
			// Each note has its "|" characters removed before the notes are joined with "|", so
			// the split for Val4 yields exactly one entry per employee. For example, notes "a|b"
			// and "c" become "ab|c" and then ["ab","c"].
			string manote = details.EmployeeData.StringJoin("|", x => x.EmployeeNotes.Replace("|", ""));
			// The end date is combined here, but the request carries only the start date plus the
			// clock times of the start and the end.
			DateTime start = details.Startdate.Value + details.StarttimeOfDay.Value;
			DateTime end = details.Enddate.Value + details.EndtimeOfDay.Value;

			// The arguments are positional, so their order matters to the server. A null
			// EmployeeNotes is sent as an empty string.
			Dictionary<string, string> parameters = WebClient.CreateSessionDict("auftragErteilen", "Arbeit", details.SubBusinessLine.ToDatenbankString(), nummer, smsStr, details.Customer.Kundennummer, details.Description,
				$"{start:dd-MM-yyyy}", $"{start:HH:mm}", $"{end:HH:mm}", 0, details.Force ? 1 : 0, details.EmployeeNotes?.Replace("|", "") ?? "");

			parameters["Val3"] = WebClient.Encode(details.EmployerNotes, details.Checklist, tarif, anfahrtK, anfahrtM, bonus);
			parameters["Val4"] = WebClient.Encode(manote.Split('|'));
			// Val5 is sent as an empty string when there are no extra tasks. Val6 to Val9 are
			// added only when they have content.
			parameters["Val5"] = details.Extratasks == null ? "" : WebClient.Encode(Zusatzposten.ArrayToString(details.Extratasks));
			// Values per Inventory: "<modelID>,<quantity>" that are delimited with ",".
			if (details.Inventory_modelID_quantity != null && details.Inventory_modelID_quantity.Any())
				parameters["Val6"] = string.Join(",", details.Inventory_modelID_quantity.Select(x => x.Item1 + "," + WebClient.Encode(x.Item2)));
			// List of machinaIDs to reserve.
			if (details.Machina_machineIDlist != null && details.Machina_machineIDlist.Any())
				parameters["Val7"] = string.Join(",", details.Machina_machineIDlist);
			// List of manual inventory reservations.
			if (details.ManualMachinaList != null && details.ManualMachinaList.Any())
				parameters["Val8"] = WebClient.Encode(details.ManualMachinaList.SelectMany(x => new object[] { x.Name, x.ObjectSource, x.SourceString, x.Notes }).ToArray());
			// Team details
			if (joinTeamID > 0 || joinPartnerAssignment > 0)
				parameters["Val9"] = WebClient.Encode(joinTeamID, joinPartnerAssignment, appendChecklist, appendEmployeeNotes);

			// Call the server!
			string result = await CreateAssignment(start, end, parameters, getEmployee, getCustomer);

			// A successful reply is a comma list of assignment numbers. int.Parse throws
			// FormatException on any entry that is not numeric.
			string[] split = result.Split(',');
			IAuftrag[] results = new IAuftrag[split.Length];
			for (int i = 0; i < split.Length; i++)
			{
				var data = slice[i];
				var mitarbeiter = data.Employee;
				int auftnr = int.Parse(split[i]);
				Values.Money anfahrtKU = slice[i].ArrivalFeeForCustomer,
				 anfahrtMA = slice[i].TravelBonusForEmployee;

				// The assignment is built locally from the request data rather than fetched again.
				// It starts as not executed, is stamped with the local time, and its duration is
				// given in minutes, so 08:00 to 10:30 gives 150.
				results[i] = new Auftrag(
					auftnr, Auftragstyp.Einsatz, start,
					details.Description, details.Customer, mitarbeiter, ZeitPersonPair.NichtAusgeführt, 0,
					null, details.SubBusinessLine, end, DateTime.Now, details.EmployeeNotes,
					anfahrtKU, anfahrtMA, (int)(end - start).TotalMinutes, null, null,
					details.Machina_machineIDlist, details.ManualMachinaList);
			}
			return results;
		}

		/// <summary>
		/// Works like CreateAssignment but sends the type "Besichtigung" and appends the fixed
		/// price as a final positional argument. It does not check details.IsComplete, reports bad
		/// input as ServerException, and sends no inventory, machine or team data.
		/// </summary>
		public static async Task<IAuftrag[]> CreateInspection(UserRank rank, AssignmentCreationDetails details, Values.Money fixpreis, Func<Mitarbeiternummer, IMitarbeiterEinfach> getEmployee, Func<Kundennummer, IKundeEinfach> getCustomer)
		{
			if (rank < UserRank.Mitarbeiter)
				throw new PrivilegeException();
			if (!details.EmployeeData.Any())
				throw new ServerException(InternalErrors.WrongInput, "At least one employee has to be chosen.");
			if (!details.EmployeeData.All(AssignmentCreationEmplyoeeDetails.IsComplete))
				throw new ServerException(InternalErrors.WrongInput, "All AssignmentCreationEmplyoeeDetails must be complete.");

			var slice = details.EmployeeData.ToArray();
			string nummer = details.EmployeeData.StringJoin(",", x => x.Employee.Mitarbeiternummer.AlsString());
			string smsStr = details.EmployeeData.StringJoin(",", x => x.SendSMS ? "1" : "0");
			string tariff = details.EmployeeData.StringJoin(",", x => x.Tariff.ToString());
			string calloutFee = details.EmployeeData.StringJoin(",", x => x.ArrivalFeeForCustomer.ToDatenbankString());
			string calloutReimbursement = details.EmployeeData.StringJoin(",", x => x.TravelBonusForEmployee.ToDatenbankString());
			string bonus = details.EmployeeData.StringJoin(",", x => x.Bonus.ToDatenbankString());
			DateTime start = details.Startdate.Value + details.StarttimeOfDay.Value;
			DateTime end = details.Enddate.Value + details.EndtimeOfDay.Value;

			// Unlike CreateAssignment, a null EmployeeNotes is passed on as null here instead of
			// being replaced by an empty string.
			Dictionary<string, string> parameters = WebClient.CreateSessionDict("auftragErteilen", "Besichtigung", details.SubBusinessLine.ToDatenbankString(), nummer, smsStr, details.Customer.Kundennummer, details.Description,
				$"{start.Date:dd-MM-yyyy}", $"{start:HH:mm}", $"{end:HH:mm}", 0, details.Force ? 1 : 0, details.EmployeeNotes?.Replace("|", ""), fixpreis.ToDatenbankString());

			parameters["Val3"] = WebClient.Encode(details.EmployerNotes, details.Checklist, tariff, calloutFee, calloutReimbursement, bonus);
			parameters["Val4"] = WebClient.Encode(details.EmployeeData.StringJoin("|", x => x.EmployeeNotes?.Replace("|", "")).Split('|'));
			parameters["Val5"] = details.Extratasks == null ? "" : WebClient.Encode(Zusatzposten.ArrayToString(details.Extratasks));

			// Call the server!
			string result = await CreateAssignment(start, end, parameters, getEmployee, getCustomer);

			string[] split = result.Split(',');
			IAuftrag[] results = new IAuftrag[split.Length];
			for (int i = 0; i < split.Length; i++)
			{
				var data = slice[i];
				var mitarbeiter = data.Employee;
				int auftnr = int.Parse(split[i]);
				Values.Money anfahrtKU = slice[i].ArrivalFeeForCustomer,
				 anfahrtMA = slice[i].TravelBonusForEmployee;

				// Machine and manual reservation lists are null because inspections do not send
				// them.
				results[i] = new Auftrag(
					auftnr, Auftragstyp.Besichtigung, start,
					details.Description, details.Customer, mitarbeiter, ZeitPersonPair.NichtAusgeführt, 0,
					null, details.SubBusinessLine, end, DateTime.Now, details.EmployeeNotes,
					anfahrtKU, anfahrtMA, (int)(end - start).TotalMinutes, null, null, null, null);
			}
			return results;
		}

		/// <summary>
		/// Reduces the duplicated code of CreateAssignment and CreateInspection. Handles responses, returns auftnr.
		/// </summary>
		static async Task<string> CreateAssignment(DateTime start, DateTime end, Dictionary<string, string> parameters, Func<Mitarbeiternummer, IMitarbeiterEinfach> getEmployee, Func<Kundennummer, IKundeEinfach> getCustomer)
		{
			string result = await WebClient.Load(parameters);

			// The reply's fields are separated by "|", and the first field holds the outcome
			// keyword.
			string[] split = result.Split('|');
			if (split.Length < 1)
				throw new ServerException(InternalErrors.ServerResponseIncomplete, result);

			// On success the second field is returned trimmed. For example, "true| 812,813 " gives
			// "812,813".
			if (split[0].Trim() == "true")
			{
				// It worked!
				string auftnr = split[1].Trim();

				return auftnr;
			}
			if (split[0].Trim() == "false")
			{
				// Data was transfered to server successfully, but something unknown went terribly wrong.
				throw new ServerException(InternalErrors.UnknownError, result);
			}
			// On a collision the second field is XML describing the conflicts. It is parsed
			// against the requested time window, using the lookup functions to resolve employees
			// and customers, and reaches the caller through AssignmentObstacleException.
			if (split[0].Trim() == "kollision")
			{
				var coll = AssignmentObstacle.FromXML(split[1], new Zeitraum(start, end), getEmployee, getCustomer);
				throw new AssignmentObstacleException(coll);
			}
			// Any other keyword counts as unknown, and the raw reply is included in the exception.
			throw new ServerException(InternalErrors.UnknownError, "Server return: " + result);
		}

		public static async Task<List<IAuftrag>> GetAssignments(DateTime from, DateTime to)
		{
			var par = WebClient.CreateSessionDict("getAllAuft2", 3, from, to);

			// Each record spans 29 fields, which ParseAssignment reads.
			Auftrag[] result = await WebClient.LoadList<Auftrag>(par, 29, ParseAssignment);

			return new List<IAuftrag>(result);
		}

		public static async Task<List<IAuftragDetailed>> GetAssignments(ArtikelListe articles, UserRank rank)
		{
			// Callers ranked Mitarbeiterführend or higher send "1" and all others send "0".
			var par = WebClient.CreateSessionDict("getAllAuftrD", 3, rank >= UserRank.Mitarbeiterführend ? "1" : "0");

			// Each record spans 42 fields. Records may be parsed in parallel because each parse
			// receives its own offset.
			AuftragDetailed[] result = await WebClient.LoadList<AuftragDetailed>(par, 42, (x, i) => ParseAssignmentDetailed(x, i, articles), parseAsync: true, allowParallel: true);

			return new List<IAuftragDetailed>(result);
		}

		public static async Task<List<IAuftragDetailed>> GetTeamAssignmentsAsync(ArtikelListe articles, int assignmentID, UserRank rank, CancellationToken token = default)
		{
			var par = WebClient.CreateSessionDict("getAllAuftrD", 4, rank >= UserRank.Mitarbeiterführend ? "1" : "0", "teamA", assignmentID);

			AuftragDetailed[] result = await WebClient.LoadList<AuftragDetailed>(par, 42, (x, i) => ParseAssignmentDetailed(x, i, articles), parseAsync: true, allowParallel: true, token: token);

			// The reply also contains the requested assignment itself, which is removed so that
			// only its team partners remain.
			return new List<IAuftragDetailed>(result.Where(x => x.Auftragsnummer != assignmentID));
		}

		public static async Task<List<TeamAssignmentMapping>> GetTeamAssignmentMappingsAsync()
		{
			var par = WebClient.CreateSessionDict("getAssTMap");

			// Each record has three fields: two numbers and a comma list of numbers. The
			// post-increments read s[i], s[i+1] and s[i+2] in order, so "7", "12", "3,4,5" gives a
			// mapping with 7, 12 and [3,4,5].
			TeamAssignmentMapping[] result = await WebClient.LoadList<TeamAssignmentMapping>(par, 3, (s, i) => new TeamAssignmentMapping(int.Parse(s[i++]), int.Parse(s[i++]), WebClient.ParseArray<int>(s[i++].Split(','), 1, (x, y) => int.Parse(x[y]))));

			return result.ToList();
		}

		public static async Task<Tuple<int, int>[]> GetAssignmentFlags(bool pastAssignments)
		{
			// "verg" selects past assignments and "aust" selects pending ones.
			var par = WebClient.CreateSessionDict("getFAuftr", 1000, pastAssignments ? "verg" : "aust");

			// Each record spans 23 fields. The tuple pairs the first field with the last one, at
			// offset i + 22.
			Tuple<int, int>[] result = await WebClient.LoadList<Tuple<int, int>>(par, 23, (split, i) => Tuple.Create(int.Parse(split[i]), int.Parse(split[i + 22])), parseAsync: true, allowParallel: true);

			return result;
		}

		public static Task SetAssignmentCategoryFlag(int assignment, int newFlagValue)
		{
			var par = WebClient.CreateSessionDict("setChAuftCF", assignment, newFlagValue);

			return WebClient.Send(par);
		}

		public static Task UpdateAssignmentStateAsync(IAuftragEinfach assignment, bool delete, bool newMail, IMitarbeiterEinfach user, UserRank rank)
		{
			// Users below Buero may only change an assignment that is confirmed and belongs to
			// themselves, and they may never delete one.
			if (rank < UserRank.Buero && (assignment.Status != Auftragsstatus.Bestätigt || delete || !assignment.Mitarbeiter.Equals(user)))
				throw new PrivilegeException();
			// The action is chosen in this order: "Mail" if newMail is set, even when delete is
			// also set, then "Löschen", then the assignment's current status name.
			return WebClient.Load(WebClient.CreateSessionDict("auftrAktuSta", assignment.Auftragsnummer, newMail ? "Mail" : delete ? "Löschen" : assignment.Status.ToString()));
		}

		/// <summary>
		/// Uploads the recording to Claire, tagged with the assignment, the customer and the user,
		/// who is tagged both as employee and as uploader. It then records the new file ID and the
		/// upload time on data.
		/// </summary>
		public static async Task SendAudio(AudioData data)
		{
			ClaireUtils utils = await Claire.GetUtils();
			FileTagQueryPair[] tags = new FileTagQueryPair[]
			{
				new FileTagQueryPair("", utils.FindTag(ClaireValues.TagStrings.Assignment), data.Assignment.ToString()),
				new FileTagQueryPair("", utils.FindTag(ClaireValues.TagStrings.Employee), data.User.ToString()),
				new FileTagQueryPair("", utils.FindTag(ClaireValues.TagStrings.EmployeeUpload), data.User.ToString()),
				new FileTagQueryPair("", utils.FindTag(ClaireValues.TagStrings.Customer), data.Customer.ToString())
			};
			string tagpath = utils.TagListToDefinitionString(tags, false);
			Guid id = await Claire.CreateFile(tagpath, Path.GetFileName(data.Path), "", new FileInfo(data.Path));
			data.ClaireID = id;
			data.UploadTime = DateTime.Now;
		}

		public static async Task UploadPicture(PicturesItem pic, bool fullQuality)
		{
			// An empty ClaireID means the picture has never been uploaded.
			if (pic.ClaireID == Guid.Empty)
			{
				// Upload the image!
				if (fullQuality)
				{
					// Back up that image!
					pic.ClaireID = await ClaireUpload(
						pic.AssignmentID, pic.SendToExecutive, pic.Description, Path.GetFileName(pic.Path), pic.Path
					);
					// Only a full-quality upload sets HighQualityUpload, so a later full-quality
					// call can replace a compressed upload.
					pic.HighQualityUpload = true;
					pic.SyncTime = DateTime.Now;
				}
				else if (!string.IsNullOrWhiteSpace(pic.CompressedPath) && File.Exists(pic.CompressedPath))
				{
					// Do the same thing, but with the locally stored compressed file instead.
					pic.ClaireID = await ClaireUpload(
						pic.AssignmentID, pic.SendToExecutive, pic.Description, Path.GetFileName(pic.Path), pic.CompressedPath
					);
					// If neither the original is requested nor a compressed file exists, nothing
					// is uploaded and ClaireID stays empty, so the next call tries again.
					pic.SyncTime = DateTime.Now;
				}
			}
			else
			{
				// Only synchronize the description if it wasn't synchronized yet.
				if (!pic.DescriptionSynchronized)
				{
					// Passing a null filename updates only the description, and the flag keeps
					// this from being sent again.
					await ClaireUpdateMetaInfo(pic.AssignmentID, pic.ClaireID, filename: null, pic.Description);
					pic.DescriptionSynchronized = true;
				}
				// It was not uploaded for this improved quality version yet.
				if (!pic.HighQualityUpload & fullQuality)
				{
					// Replaces the stored binary under the same ClaireID with the original file
					// from pic.Path.
					await ClaireUpdateBinary(pic.AssignmentID, pic.ClaireID, pic.Path);
					pic.HighQualityUpload = true;
					pic.SyncTime = DateTime.Now;
				}
			}
		}

		public static async Task CheckCoupon(int assignmentID, string coupon)
		{
			var values = WebClient.CreateSessionDict("checkGtsch", "A", coupon, assignmentID);
			var json = await WebClient.LoadJson(values);
			// A status of zero or less means the coupon is accepted, and the method returns
			// without throwing.
			if (json["status"].Int <= 0)
				return;

			switch (json["status"].Int)
			{
				// Status 5 carries the coupon's validity window in extra.from and extra.to, which
				// is passed to the exception.
				case 5:
					var from = json["extra"]["from"].DateTime;
					var to = json["extra"]["to"].DateTime;
					throw new CouponInvalidException(from, to, json["message"].String);

				default:
					// Any other positive status is reported as an invalid coupon code, with the
					// server's message.
					throw new ServerException(ExternalErrors.InvalidCouponCode, json["message"].String);
			}
		}
	}
}
