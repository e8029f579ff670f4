// Part of the stand-in server (see LorvarelServer.cs): one request as the handlers see it, and
// the reply they give, in the formats LORVAREL.Core's WebClient and TicketConnection read.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Stubs
{
	public sealed record UploadedFile(string FileName, byte[] Bytes);

	public sealed class Request
	{
		public Site Site { get; private set; }
		/// <summary>The form field cmd; on the ticket server "METHOD /path" (path after /v1).</summary>
		public string Cmd { get; private set; }
		/// <summary>Form fields, from url-encoded or multipart bodies.</summary>
		public Dictionary<string, string> Form { get; } = new Dictionary<string, string>();
		UploadedFile file;
		/// <summary>The uploaded file (FileUploadHelper's part "file"); refuses the command when none came.</summary>
		public UploadedFile File => file ?? throw new InvalidOperationException("Keine Datei");
		/// <summary>The raw body as text (the ticket server's JSON).</summary>
		public string Body { get; private set; }
		/// <summary>From the form field PHPSESSID or else the PHPSESSID cookie (einloggen sends no field).</summary>
		public string SessionID { get; private set; }
		/// <summary>The session SessionID names, null if none is open under it.</summary>
		public Session Session { get; internal set; }

		public string this[string field] => Form.TryGetValue(field, out var value) ? value : null;

		/// <summary>A form field split at '|' (WebClient.Encode); none when the field is missing or empty.</summary>
		public string[] Fields(string field) => string.IsNullOrEmpty(this[field]) ? new string[0] : this[field].Split('|');

		/// <summary>The positional arguments: Val split at '|'.</summary>
		public string[] Args => Fields("Val");

		/// <summary>Args[i], or null when there are fewer arguments.</summary>
		public string Arg(int i) => i < Args.Length ? Args[i] : null;

		/// <summary>The logged-in employee of this session; refuses the command when there is none.</summary>
		public Employee User => Session?.User ?? throw new RefusedException();

		internal static Request Read(HttpListenerRequest http, Site site)
		{
			byte[] body;
			using (var memory = new MemoryStream())
			{
				http.InputStream.CopyTo(memory);
				body = memory.ToArray();
			}

			var r = new Request { Site = site, Body = Encoding.UTF8.GetString(body) };
			var type = http.ContentType ?? "";
			if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
				r.ReadMultipart(body, Regex.Match(type, "boundary=\"?([^\";]+)\"?").Groups[1].Value);
			else if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
				foreach (var pair in r.Body.Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					int eq = pair.IndexOf('=');
					var key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
					r.Form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
				}

			r.Cmd = site == Site.Ticket ? http.HttpMethod + " " + http.Url.AbsolutePath.Substring("/v1".Length) : r["cmd"];
			r.SessionID = !string.IsNullOrEmpty(r["PHPSESSID"]) ? r["PHPSESSID"] : http.Cookies["PHPSESSID"]?.Value;
			return r;
		}

		// FileUploadHelper writes Environment.NewLine ("\n" on Linux) where HttpClient's multipart
		// content writes "\r\n"; each part is read with the line end that follows its boundary.
		void ReadMultipart(byte[] body, string boundary)
		{
			var delimiter = Encoding.ASCII.GetBytes("--" + boundary);
			var span = new ReadOnlySpan<byte>(body);
			int start = span.IndexOf(delimiter);
			while (start >= 0)
			{
				start += delimiter.Length;
				int length = span.Slice(start).IndexOf(delimiter);
				if (length < 0 || span.Slice(start).StartsWith("--"u8))
					break;
				var part = span.Slice(start, length);
				var newline = part.StartsWith("\r\n"u8) ? "\r\n"u8 : "\n"u8;
				part = part.Slice(newline.Length);
				if (part.EndsWith(newline))
					part = part.Slice(0, part.Length - newline.Length);

				var blank = newline.Length == 2 ? "\r\n\r\n"u8 : "\n\n"u8;
				int headerEnd = part.IndexOf(blank);
				if (headerEnd >= 0)
				{
					var headers = Encoding.UTF8.GetString(part.Slice(0, headerEnd));
					var content = part.Slice(headerEnd + blank.Length).ToArray();
					var fileName = Regex.Match(headers, "filename=\"?([^\";\\r\\n]*)");
					if (fileName.Success)
						file = new UploadedFile(fileName.Groups[1].Value, content);
					else
						Form[Regex.Match(headers, "(?:^|;)\\s*name=\"?([^\";\\r\\n]*)", RegexOptions.Multiline).Groups[1].Value] = Encoding.UTF8.GetString(content);
				}
				start += length;
			}
		}
	}

	public sealed class Reply
	{
		public const string Denied = "false|Zugang verweigert!";

		static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

		public Reply(byte[] body, string contentType, bool isFile)
		{
			Body = body;
			ContentType = contentType;
			IsFile = isFile;
		}

		public byte[] Body { get; }
		public string ContentType { get; }
		/// <summary>File downloads are sent as they are, never gzipped.</summary>
		public bool IsFile { get; }
		public int Status { get; set; } = 200;
		/// <summary>A Set-Cookie header value.</summary>
		public string Cookie { get; set; }

		public static implicit operator Reply(string text) => new Reply(Encoding.UTF8.GetBytes(text), "text/html; charset=UTF-8", false);

		public static Reply File(byte[] bytes, string contentType = "application/octet-stream") => new Reply(bytes, contentType, true);

		/// <summary>{"success":true,"value":...} as WebClient.ParseJson/LoadJsonLegacy read it (no "error" key).</summary>
		public static Reply Json(object value) => JsonSerializer.Serialize(new { success = true, value }, JsonOptions);

		public static Reply JsonError(int code, string message) => JsonSerializer.Serialize(new { success = false, error = new { code, message } }, JsonOptions);

		/// <summary>"true|f1|f2|..." for WebClient.Send (e.g. true|newID).</summary>
		public static Reply True(params object[] fields) => "true" + string.Concat(fields.Select(f => "|" + Field(f)));

		/// <summary>"true|..." with every record's fields in a row, as WebClient.LoadList cuts it; "true" for none.</summary>
		public static Reply List<T>(IEnumerable<T> records, Func<T, object[]> fields) => True(records.SelectMany(fields).ToArray());

		/// <summary>A field as WebClient.ConvertObjectToDBString writes it: "" for null, 1/0, invariant numbers, no '|'.</summary>
		public static string Field(object value) => value switch
		{
			null => "",
			bool b => b ? "1" : "0",
			DateTime time => LorvarelServer.DbTime(time),
			IFormattable number => number.ToString(null, CultureInfo.InvariantCulture),
			_ => value.ToString().Replace("|", ""),
		};
	}
}
