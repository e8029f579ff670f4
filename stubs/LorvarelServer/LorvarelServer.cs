// STAND-IN for the three servers that LORVAREL.Core talks to and that cannot be had here:
//   - the LORVAREL main server   (LORVARELConnection.ServerAddress) at  <address>Main.php
//   - the Atlas time-recording server (AtlasConnection.ServerAddress) at  <address>atlas/Main.php
//   - the ticket server           (TicketConnection.ticketUrl)        at  <address>v1
// It listens on 127.0.0.1 with HttpListener and keeps its data in memory, starting from
// LorvarelServerData.json beside it. Main and Atlas take form POSTs (cmd, PHPSESSID, Val, ...;
// url-encoded or multipart) and answer in the library's formats (true|f1|f2..., JSON
// {success, value}, PHPSESSID=<id>, false|Zugang verweigert!), gzipped when the client asks.
//
// Adding commands: write a method `Reply Name(Request r)` in a partial file of this class (one
// file per area) and mark it [Command("cmd")], [Command("cmd", Site.Atlas)] or, for the ticket
// server, [Command("POST /path", Site.Ticket)]. A command is refused unless the request's session
// is logged in; Access = Access.Session serves any valid session, Access.Open serves everyone.
// Requests are handled one at a time, so handlers need no locking.
using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;

namespace Stubs
{
	public partial class LorvarelServer : IDisposable
	{
		public const string DataFileName = "LorvarelServerData.json";

		readonly HttpListener listener = new HttpListener();
		readonly object gate = new object();
		readonly Dictionary<Site, SiteState> sites = new Dictionary<Site, SiteState>();

		/// <summary>What the server holds; loaded from the data file at start, changed by set/create/upload commands.</summary>
		public Data Data { get; }

		/// <summary>Base address, e.g. http://127.0.0.1:5123/</summary>
		public string Address { get; }
		public string MainUrl => Address + "Main.php";
		public string AtlasUrl => Address + "atlas/Main.php";
		public string TicketUrl => Address + "v1";

		sealed class SiteState
		{
			public readonly Dictionary<string, (Func<Request, Reply> Handler, Access Access)> Commands = new Dictionary<string, (Func<Request, Reply>, Access)>();
			public readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
		}

		LorvarelServer(int port, string dataFile)
		{
			Data = Data.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, DataFileName));
			foreach (Site site in Enum.GetValues<Site>())
				sites[site] = new SiteState();
			foreach (var method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				foreach (var attr in method.GetCustomAttributes<CommandAttribute>())
					sites[attr.Site].Commands[attr.Name] = (method.CreateDelegate<Func<Request, Reply>>(this), attr.Site == Site.Ticket ? Access.Open : attr.Access);

			Address = $"http://127.0.0.1:{port}/";
			listener.Prefixes.Add(Address);
			listener.Start();
			_ = Task.Run(Listen);
		}

		/// <summary>Starts a stand-in on 127.0.0.1 (a free port when port is 0) with fresh data from the data file.</summary>
		public static LorvarelServer Start(int port = 0, string dataFile = null)
		{
			for (int attempt = 0; ; attempt++)
			{
				try
				{
					return new LorvarelServer(port != 0 ? port : FreePort(), dataFile);
				}
				catch (HttpListenerException) when (port == 0 && attempt < 5)
				{
				}
			}
		}

		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Stop()
		{
			if (listener.IsListening)
				listener.Stop();
			listener.Close();
		}

		public void Dispose() => Stop();

		async Task Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception) when (!listener.IsListening)
				{
					return;
				}
				catch (HttpListenerException)
				{
					continue;
				}
				_ = Task.Run(() => Handle(context));
			}
		}

		void Handle(HttpListenerContext context)
		{
			try
			{
				var path = context.Request.Url.AbsolutePath;
				Site? site = path == "/Main.php" ? Site.Main
					: path == "/atlas/Main.php" ? Site.Atlas
					: path.StartsWith("/v1/") ? Site.Ticket
					: null;
				Reply reply;
				if (site == null)
				{
					reply = new Reply(Encoding.UTF8.GetBytes("Not found"), "text/plain", true) { Status = 404 };
				}
				else
				{
					var request = Request.Read(context.Request, site.Value);
					lock (gate)
						reply = Dispatch(request);
				}
				Write(context, reply);
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex);
				try { context.Response.Abort(); } catch { }
			}
		}

		Reply Dispatch(Request r)
		{
			var state = sites[r.Site];
			if (r.SessionID != null && state.Sessions.TryGetValue(r.SessionID, out var session))
				r.Session = session;

			if (!state.Commands.TryGetValue(r.Cmd ?? "", out var command))
				return r.Site == Site.Ticket ? Reply.JsonError(404, "Unknown path " + r.Cmd) : "false|Unbekannter Befehl: " + r.Cmd;
			try
			{
				if (command.Access != Access.Open && r.Session == null || command.Access == Access.Login && r.Session.User == null)
					throw new RefusedException();
				return command.Handler(r);
			}
			catch (RefusedException)
			{
				return r.Site == Site.Ticket ? Reply.JsonError(403, "Zugang verweigert!") : Reply.Denied;
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine($"{r.Site} {r.Cmd}: {ex}");
				return r.Site == Site.Ticket ? Reply.JsonError(500, ex.Message) : "false|" + ex.Message.Replace("|", "");
			}
		}

		static void Write(HttpListenerContext context, Reply reply)
		{
			var response = context.Response;
			response.StatusCode = reply.Status;
			response.ContentType = reply.ContentType;
			if (reply.Cookie != null)
				response.AppendHeader("Set-Cookie", reply.Cookie);

			var body = reply.Body;
			// Text replies are gzipped when the client asks for it (WebClient does after connect);
			// file downloads go out as they are, because LoadFile hands the raw bytes on.
			var accept = context.Request.Headers["Accept-Encoding"] ?? "";
			if (!reply.IsFile && accept.Contains("gzip"))
			{
				using var memory = new MemoryStream();
				using (var gzip = new GZipStream(memory, CompressionLevel.Fastest, true))
					gzip.Write(body);
				body = memory.ToArray();
				response.AddHeader("Content-Encoding", "gzip");
			}
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body);
			response.OutputStream.Close();
		}

		/// <summary>The sessions of one server; getStart adds, logout removes.</summary>
		protected Dictionary<string, Session> Sessions(Site site) => sites[site].Sessions;

		// Text formats of the fields, as the library's Converter writes and reads them, and new ids;
		// shared by the area files.
		const string DateFormat = "yyyy-MM-dd";
		const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
		/// <summary>A date time field with no value, where the library reads a date time all the same.</summary>
		const string NoTime = "0000-00-00 00:00:00";

		internal static string DbTime(DateTime? time, string none = "") => time?.ToString(DateTimeFormat, CultureInfo.InvariantCulture) ?? none;

		static string DbDate(DateTime? date) => date?.ToString(DateFormat, CultureInfo.InvariantCulture) ?? "";

		/// <summary>A time of day or offset as a MySQL TIME ("hh:mm:ss", "-" before a negative one).</summary>
		static string Time(TimeSpan span) => (span < TimeSpan.Zero ? "-" : "") + span.Duration().ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture);

		static DateTime ParseDate(string text) => DateTime.ParseExact(text, new[] { DateTimeFormat, DateFormat }, CultureInfo.InvariantCulture, DateTimeStyles.None);

		static decimal Number(string value) => decimal.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture);

		static decimal? NumberOrNull(string value) => string.IsNullOrWhiteSpace(value) ? null : Number(value);

		/// <summary>Seconds since 1970 of a local time, as Converter.UnixTimeStampToDateTime reads them; "" for none.</summary>
		static object UnixTime(DateTime? time)
			=> time == null ? "" : new DateTimeOffset(DateTime.SpecifyKind(time.Value, DateTimeKind.Local)).ToUnixTimeSeconds();

		/// <summary>One above the highest id in the list (none + 1 for an empty list).</summary>
		static int NextId<T>(IEnumerable<T> list, Func<T, int> id, int none = 0) => list.Select(id).DefaultIfEmpty(none).Max() + 1;
	}

	public enum Site { Main, Atlas, Ticket }

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class CommandAttribute : Attribute
	{
		public CommandAttribute(string name, Site site = Site.Main)
		{
			Name = name;
			Site = site;
		}

		public string Name { get; }
		public Site Site { get; }
		public Access Access { get; set; } = Access.Login;
	}

	/// <summary>Who a command serves: everyone (getStart, einloggen, Xping), any valid session, or only a logged-in one.</summary>
	public enum Access { Open, Session, Login }

	/// <summary>Answered as "false|Zugang verweigert!" (JSON error 403 on the ticket server).</summary>
	public sealed class RefusedException : Exception
	{
	}

	public sealed class Session
	{
		public Session(string id) => Id = id;

		public string Id { get; }
		/// <summary>The logged-in employee, null until einloggen/login succeeds.</summary>
		public Employee User { get; set; }
	}
}
