// Part of the stand-in server (see LorvarelServer.cs): newsfeed and notification log.
// Channels, postings with their attachment files, avatars and notification log entries are written
// on the real server by other means (its web back office), so here they come from the data file;
// nfSetPRead marks a posting read for the logged-in employee, which nfGetPosts then reports.
using System.Text;

namespace Stubs
{
	public sealed partial class Data
	{
		public List<NewsChannel> Channels { get; set; } = new List<NewsChannel>();
		public List<NewsPosting> Postings { get; set; } = new List<NewsPosting>();
		/// <summary>Avatar files (SVG text) by employee number.</summary>
		public Dictionary<int, string> Avatars { get; set; } = new Dictionary<int, string>();
		public List<NotificationEntry> Notifications { get; set; } = new List<NotificationEntry>();
	}

	public sealed class NewsChannel
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}

	public sealed class NewsPosting
	{
		public int Id { get; set; }
		public int Channel { get; set; }
		/// <summary>UTC, yyyy-MM-dd HH:mm:ss.</summary>
		public string Publish { get; set; }
		public int Author { get; set; }
		public string Status { get; set; }
		public string Title { get; set; }
		public string Text { get; set; }
		public List<NewsAttachment> Attachments { get; set; } = new List<NewsAttachment>();
		/// <summary>Numbers of the employees who have read it.</summary>
		public List<int> ReadBy { get; set; } = new List<int>();
	}

	public sealed class NewsAttachment
	{
		public int Id { get; set; }
		/// <summary>JSON text, or empty.</summary>
		public string Meta { get; set; } = "";
		public string FileName { get; set; }
		public bool Download { get; set; }
		public string Title { get; set; }
		/// <summary>An AttachmentType name: image, video, file, link.</summary>
		public string Type { get; set; }
		/// <summary>The file (text, e.g. SVG).</summary>
		public string Content { get; set; }
		/// <summary>Its preview image, null when it has none.</summary>
		public string Thumbnail { get; set; }
	}

	public sealed class NotificationEntry
	{
		public int Id { get; set; }
		public string Channel { get; set; }
		/// <summary>Employee number of the sender, null for the system.</summary>
		public int? Sender { get; set; }
		public DateTime TimeUtc { get; set; }
		public string Title { get; set; }
		public string Message { get; set; }
		public int Priority { get; set; }
	}

	public partial class LorvarelServer
	{
		[Command("nfGetChannels")]
		Reply GetChannels(Request r) => Reply.Json(Data.Channels.Select(c => new { id = c.Id, name = c.Name }));

		// Val: channel
		[Command("nfGetPosts")]
		Reply GetPostings(Request r)
		{
			var reader = r.User.Number;
			return Reply.Json(Data.Postings.Where(p => p.Channel.ToString() == r.Arg(0)).Select(p => new
			{
				id = p.Id, publish = p.Publish, author = p.Author,
				authorname = Data.Employees.Where(e => e.Number == p.Author).Select(e => e.Forename + " " + e.Surname).FirstOrDefault() ?? "",
				read = p.ReadBy.Contains(reader), status = p.Status, title = p.Title, text = p.Text,
				attachments = p.Attachments.Select(a => new
				{
					id = a.Id, meta = a.Meta, filename = a.FileName, filesize = Encoding.UTF8.GetByteCount(a.Content), download = a.Download,
					preview = a.Thumbnail != null, title = a.Title, type = a.Type,
				}),
			}));
		}

		// Val: attachment, 1 for the preview / 0 for the file
		[Command("nfDwnAttFile")]
		Reply DownloadAttachment(Request r)
		{
			var attachment = Data.Postings.SelectMany(p => p.Attachments).FirstOrDefault(a => a.Id.ToString() == r.Arg(0));
			var file = r.Arg(1) == "1" ? attachment?.Thumbnail : attachment?.Content;
			return file == null ? "false|Datei nicht gefunden" : Reply.File(Encoding.UTF8.GetBytes(file), "image/svg+xml");
		}

		// Val: employee, 0
		[Command("nfDwnAvatar")]
		Reply DownloadAvatar(Request r)
		{
			return int.TryParse(r.Arg(0), out var number) && Data.Avatars.TryGetValue(number, out var avatar)
				? Reply.File(Encoding.UTF8.GetBytes(avatar), "image/svg+xml")
				: "false|Kein Bild";
		}

		// Val: posting
		[Command("nfSetPRead")]
		Reply SetPostingRead(Request r)
		{
			var reader = r.User.Number;
			var posting = Data.Postings.FirstOrDefault(p => p.Id.ToString() == r.Arg(0));
			if (posting == null)
				return "false|Beitrag nicht gefunden";
			if (!posting.ReadBy.Contains(reader))
				posting.ReadBy.Add(reader);
			return Reply.True(posting.Id);
		}

		// Val: [last id]; the entries after it, 8 fields each as GetNotificationLogEntries reads them:
		// id, channel, sender, UTC date time, UTC time, title, message, priority.
		[Command("getNotLE")]
		Reply GetNotifications(Request r)
		{
			var after = int.TryParse(r.Arg(0), out var last) ? last : 0;
			return Reply.List(Data.Notifications.Where(n => n.Id > after), n => new object[]
			{
				n.Id, n.Channel, n.Sender, DbDate(n.TimeUtc), Time(n.TimeUtc.TimeOfDay), n.Title, n.Message, n.Priority,
			});
		}
	}
}
