/*
 * Stores a captured error as an SQLite row and turns it into JSON or HTML for reporting. Traces is
 * a view over Data rather than a stored column. GetTicketJson combines the instance fields with
 * the static AppName and AppChannel, which must be set beforehand.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LORVAREL.Core.Connection;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using SQLite;

namespace LORVAREL.Core.Exceptions {
	public class Error : IDBObject, ISyncObject {
		[PrimaryKey, AutoIncrement] public int ID { get; set; }

		public Guid? Ticket { get; set; } = null;
		public bool IsReported { get; set; } = false;
		public DateTime Time { get; set; }
		public string AppVersion { get; set; }
		public string Title { get; set; }
		public string Type { get; set; }
		public int Code { get; set; }
		public string Message { get; set; }
		public string Data { get; set; }

		/// <summary>
		/// Not stored; traces live in Data joined by vertical tabs, so a trace containing that
		/// character splits in two on read, and reading while Data is null throws.
		/// </summary>
		[Ignore]
		public string[] Traces {
			get => Data.Split("\v");
			set => Data = string.Join("\v", value);
		}

		//Static fields, needed for creating tickets
		public static string AppName { get; set; }
		public static AppChannel AppChannel { get; set; }


		[Obsolete]
		public JSONObject Json => JSONObject.FromMap(new Dictionary<string, JSONObject> {
			["time"] = Time.ToString("yyyy-MM-dd HH:mm"),
			["appVersion"] = AppVersion,
			["title"] = Title,
			["type"] = Type,
			["data"] = ToHTMLString()
		});

		/// <summary>
		/// Builds a map with title and notes, then application, error and traces sections, with the
		/// timestamp converted to UTC. User and location are added only when given, so either may
		/// be null.
		/// </summary>
		public JSONObject GetTicketJson(string logText, IMitarbeiterEinfach user, Standort office) {
			var json = new JSONMap {
				{"title", Title},
				{"notes", logText}
			};

			//APPLICATION
			json.Add("application", new JSONMap {
				{"name", AppName},
				{"version", AppVersion},
				{"build", AppChannel.ToString()}
			}.ToJson());
			//ERROR
			json.Add("error", new JSONMap {
				{"type", Type},
				{"timestamp", Time.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss")},
				{"message", Message}
			}.ToJson());
			json.Add("traces", Traces.Select(x => (JSONObject)x).ToJsonArray());
			//USER and LOCATION
			if (user != null) {
				json["user"] = new JSONMap {
					{"id", user.Mitarbeiternummer.ToInt()},
					{"name", user.Name}
				}.ToJson();
			}

			if (office != null) {
				json["location"] = new JSONMap {
					{"name", $"{office.Standortname} ({office.Standortkürzel})"},
					{"id", office.Standortnummer},
					{"type", "office"}
				}.ToJson();
			}

			return json.ToJson();
		}

		//Other properties
		public bool IgnoreUpload { get; set; } = false;
		/// <summary>
		/// -1 means no assignment; ToHTMLString prints the value only when it is above zero.
		/// </summary>
		public int Assignment { get; set; } = -1;

		/// <summary>
		/// Starts with Time, then appends each non-empty section after a double line break; Data
		/// appears under a Stacktrace heading.
		/// </summary>
		public string ToHTMLString() {
			var str = new StringBuilder();
			str.Append(Time);
			if (Assignment > 0) {
				str.Append("<br /><br />").Append("Assignment: ").Append(Assignment);
			}

			if (!string.IsNullOrEmpty(Type)) {
				str.Append("<br /><br />").Append(Type);
			}

			if (!string.IsNullOrEmpty(Message)) {
				str.Append("<br /><br />").Append(Message);
			}

			if (!string.IsNullOrEmpty(Data)) {
				str.Append("<br /><br />Stacktrace:<br />").Append(Data);
			}

			return str.ToString();
		}

		public Error() { }
	}
}
