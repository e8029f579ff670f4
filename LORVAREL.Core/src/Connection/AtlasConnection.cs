/*
 * Wraps the text protocol of one server endpoint for session setup, login, logout, and loading and
 * writing daily time recordings. Connect must run first: it stores the user agent and the session
 * ID that every later request passes to WebClient.CreateValueDict and Send. Requests with several
 * arguments put them as key=value strings into a single encoded "Val" parameter. Responses come
 * back as split string arrays whose fields the methods read by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.WorkTime;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Connection {
	public static class AtlasConnection {
		public static string ServerAddress = "https://debug-program-atlas.example/Main.php";

		public static string SessionID { get; set; }
		public static string UserAgent { get; set; }

		/// <summary>
		/// Await this before any other call here; until then SessionID and UserAgent keep their
		/// earlier values, null if never set.
		/// </summary>
		public static async Task Connect(string userAgent) {
			UserAgent = userAgent;
			SessionID = await WebClient.ConnectNoCache(ServerAddress, null, userAgent: userAgent);
		}

		//LOGIN
		public static async Task<User> Login(string name, string password) {
			var parameters = WebClient.CreateValueDict(SessionID, "login", name, password);
			var split = await WebClient.Send(parameters, ServerAddress, userAgent: UserAgent);

			// The response is read by position: index 0 is skipped, 1 and 2 are the names, 3 is
			// the number, and 4 is "1" only for a manager.
			var forename = split[1];
			var surname = split[2];
			// int.Parse throws FormatException if the server sends a non-numeric number field.
			var number = int.Parse(split[3]);
			var isManager = split[4] == "1";

			return new User(number, isManager ? User.RANK_MANAGER : User.RANK_USER, forename, surname);
		}

		public static async Task<User> LoginFromLORVAREL(string name, string password) {
			// Same request as Login with an extra trailing "g" argument; the response is parsed in
			// exactly the same way.
			var parameters = WebClient.CreateValueDict(SessionID, "login", name, password, "g");
			var split = await WebClient.Send(parameters, ServerAddress, userAgent: UserAgent);

			var forename = split[1];
			var surname = split[2];
			var number = int.Parse(split[3]);
			var isManager = split[4] == "1";

			return new User(number, isManager ? User.RANK_MANAGER : User.RANK_USER, forename, surname);
		}

		/// <summary>
		/// Uses the stored session; SessionID is not cleared afterwards.
		/// </summary>
		public static async Task Logout() {
			await WebClient.Send(WebClient.CreateValueDict(SessionID, "logout"), ServerAddress, userAgent: UserAgent);
		}
		#region Zeiterfassung
		/// <summary>
		/// Asks the server for one employee's recordings between start and end and returns them
		/// keyed by day.
		/// </summary>
		public static async Task<Dictionary<DateTime, TimeRecordingDay>> LoadTimeRecordingForEmployee(int employee, DateTime start, DateTime end) {
			var dict = new Dictionary<string, string> {
				["e"] = employee.ToString(),
				["rv"] = "2",
				["drs"] = Converter.DateTimeToMySQLDateTime(start),
				["dre"] = Converter.DateTimeToMySQLDateTime(end)
			};
			var parameters = WebClient.CreateValueDict(SessionID, "getTRec");
			// The four pairs are joined as "key=value" strings and encoded into the single Val
			// parameter.
			parameters["Val"] = WebClient.Encode(dict.Select(x => x.Key + "=" + x.Value).ToArray());

			// The 10 is the number of fields per record: the lambda below advances i over exactly
			// ten fields, so both must change together.
			var data = await WebClient.LoadList(parameters, 10,
				(split, i) => {
					var id = int.Parse(split[i++]);
					var emp = int.Parse(split[i++]);
					var day = Converter.MySQLDateToDateTime(split[i++]);
					var confirmed = split[i++] == "1";
					var isConfirmed = split[i++] == "1";
					var isWorkday = split[i++] == "1";
					var isHoliday = split[i++] == "1";
					// The checkpoint field is a comma-separated list; blank pieces are dropped
					// before ParseArray groups the rest four at a time: order, two date-time parts
					// and the auto flag.
					var array = split[i++].Split(",").Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
					var checkpointTemp = WebClient.ParseArray(array, 4,
						(split2, i2) => {
							var order = int.Parse(split2[i2++]);
							var dt = Converter.MySQLDateToDateTimeOffset(split2[i2++], split2[i2++]);
							var auto = split2[i2++] == "1";
							return new Checkpoint(order, dt, auto);
						});
					// Checkpoints are placed by their Order value, not by arrival order, so orders
					// must be distinct and lie in 0..count-1. For example, orders 1,0 arrive as
					// [cp1, cp0] and end up as [cp0, cp1]; an order outside that range throws
					// IndexOutOfRangeException.
					var checkpoints = new Checkpoint[checkpointTemp.Length];
					for (var ci = 0; ci < checkpoints.Length; ci++) {
						checkpoints[checkpointTemp[ci].Order] = checkpointTemp[ci];
					}

					var employeeNotes = split[i++];
					var executiveNotes = split[i++];
					var recording = new TimeRecording(checkpoints.Select(x => x.Point), employeeNotes, executiveNotes);
					// The first flag becomes isFinished, the workday flag becomes isDayPaid and
					// the holiday flag becomes isVacation; isSick is always false here.
					return new TimeRecordingDay(id, emp, day, checkpoints, recording, isFinished: confirmed, isSick: false,
						isVacation: isHoliday, isDayPaid: isWorkday);
				}, ServerAddress, userAgent: UserAgent);

			// ToDictionary throws ArgumentException if two records share the same Day.
			var result = data.ToDictionary(x => x.Day, y => y);
			return result;
		}

		public static async Task<int> SaveTimeRecording_LogCheckpoint(int recordingID, int employee, DateTime workday, Checkpoint checkpoint, bool checkIn, bool finalize, bool useServerNow = true) {
			// Finalizing needs an existing recording, so a negative ID together with finalize is
			// rejected before anything is sent.
			if (recordingID < 0 & finalize) {
				throw new ArgumentException();
			}

			// op picks the server action: a negative ID creates (for example -1 gives "cre");
			// otherwise finalize chooses "fin" over "add". The point is sent as UTC, with its
			// offset in a separate field.
			var pkv = new Dictionary<string, string> {
				["op"] = recordingID < 0 ? "cre" : (finalize ? "fin" : "add"),
				["r"] = recordingID.ToString(),
				["or"] = checkpoint.Order.ToString(),
				["dt"] = Converter.DateTimeToMySQLDateTime(checkpoint.Point.UtcDateTime),
				["of"] = Converter.TimeSpanToMySQLTime(checkpoint.Point.Offset),
				["em"] = employee.ToString(),
				["lt"] = checkIn ? "in" : "out",
				["at"] = checkpoint.AutoGenerated ? "1" : "0",
				["wd"] = Converter.DateTimeToMySQLDateTime(workday),
				["now"] = useServerNow ? "1" : "0"
			};
			
			var parameters = WebClient.CreateValueDict(SessionID, "setTRec");
			parameters["Val"] = WebClient.Encode(pkv.Select(x => $"{x.Key}={x.Value}").ToArray());
			var result = await WebClient.Send(parameters, ServerAddress, userAgent: UserAgent);
			// Returns the ID from the second response field when that field exists and is not
			// blank, otherwise -1, which would select "cre" if passed back in.
			return result.Length >= 2 && !string.IsNullOrWhiteSpace(result[1]) ? int.Parse(result[1])  : -1;
		}

		/// <summary>
		/// Sends the same fields as a checkpoint save, with op "undo" and no "now" key. The Send
		/// task is returned unawaited, so the caller's await observes its completion and
		/// exceptions.
		/// </summary>
		public static Task UndoLastTimeRecordedCheckpoint(int recordingID, int employee, DateTime workday, Checkpoint checkpoint, bool checkIn)
		{
			var pkv = new Dictionary<string, string> {
				["op"] = "undo",
				["r"] = recordingID.ToString(),
				["or"] = checkpoint.Order.ToString(),
				["dt"] = Converter.DateTimeToMySQLDateTime(checkpoint.Point.UtcDateTime),
				["of"] = Converter.TimeSpanToMySQLTime(checkpoint.Point.Offset),
				["em"] = employee.ToString(),
				["lt"] = checkIn ? "in" : "out",
				["at"] = checkpoint.AutoGenerated ? "1" : "0",
				["wd"] = Converter.DateTimeToMySQLDateTime(workday)
			};
			
			var parameters = WebClient.CreateValueDict(SessionID, "setTRec");
			parameters["Val"] = WebClient.Encode(pkv.Select(x => $"{x.Key}={x.Value}").ToArray());
			return WebClient.Send(parameters, ServerAddress, userAgent: UserAgent);
		}
		#endregion
	}
}
