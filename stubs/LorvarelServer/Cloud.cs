// Part of the stand-in server (see LorvarelServer.cs): the "Claire" file cloud. Tag
// definitions come from the data file; files are stored as ccCreateF/ccUplF upload them. Tag paths
// arrive with tag names ("/auftrag:5/kunde:42") and go out with tag IDs ("/6:5/8:42"), as
// FileDefinition.Tags holds them; a query "/kunde:42/-flag" keeps the files that carry every
// plain tag (any value when none or "*" is given) and none of the tags marked with "-".
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Stubs
{
	public sealed partial class Data
	{
		public List<CloudTag> CloudTags { get; set; } = new List<CloudTag>();
		public List<CloudFile> CloudFiles { get; } = new List<CloudFile>();
	}

	public sealed class CloudTag
	{
		public int Id { get; set; }
		public string Name { get; set; }
		/// <summary>A TagValueType name: NONE, BOOL, INT or STR.</summary>
		public string Type { get; set; }
	}

	public sealed class CloudFile
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
		public string Notes { get; set; }
		/// <summary>(tag ID, value or null) pairs.</summary>
		public List<(int Tag, string Value)> Tags { get; set; }
		public byte[] Bytes { get; set; }
		public bool Deleted { get; set; }
		public int Version { get; set; } = 1;
		public int MetaVersion { get; set; } = 1;
		public int Creator { get; set; }
		public DateTime Created { get; set; }
		public int LastUploader { get; set; }
		public DateTime LastUpload { get; set; }
	}

	public partial class LorvarelServer
	{
		static readonly Regex TagPart = new Regex(@"/(?<o>-)?(?<k>[^/:]+)(:(?<v>[^/]*))?");

		/// <summary>"/name:value/-name" as (exclude, tag, value); an unknown tag name is refused.</summary>
		List<(bool Exclude, CloudTag Tag, string Value)> ParseTags(string path)
			=> TagPart.Matches(path ?? "").Select(m =>
			{
				var key = m.Groups["k"].Value.ToLowerInvariant();
				var tag = Data.CloudTags.FirstOrDefault(t => t.Name == key || t.Id.ToString() == key) ?? throw new InvalidOperationException("Unbekannter Tag " + key);
				return (m.Groups["o"].Success, tag, m.Groups["v"].Success ? m.Groups["v"].Value : null);
			}).ToList();

		static bool Matches(CloudFile file, (bool Exclude, CloudTag Tag, string Value) query)
			=> file.Tags.Any(t => t.Tag == query.Tag.Id && (query.Value == null || query.Value == "*" || query.Value == t.Value)) != query.Exclude;

		CloudFile FindFile(string guid) => Data.CloudFiles.FirstOrDefault(f => !f.Deleted && f.Id == Guid.Parse(guid)) ?? throw new InvalidOperationException("Datei nicht gefunden");

		[Command("ccGetTagT")]
		Reply GetCloudTags(Request r) => Reply.List(Data.CloudTags, t => new object[] { t.Id, t.Name, t.Type });

		// Header: the number of files found; then 13 fields per file in FileDefinition's order.
		[Command("ccQueryF")]
		Reply QueryCloudFiles(Request r)
		{
			var query = ParseTags(r.Arg(0));
			var files = Data.CloudFiles.Where(f => !f.Deleted && query.All(q => Matches(f, q))).ToList();
			// The count is of all matches; the rows are the page from offset Arg(1), at most Arg(2).
			return Reply.True(new object[] { files.Count }.Concat(files.Skip(int.Parse(r.Arg(1))).Take(int.Parse(r.Arg(2))).SelectMany(f => new object[]
			{
				f.Id, f.Name, false, f.Bytes.Length, f.Deleted, f.Notes, f.Version, f.MetaVersion, f.Creator, f.Created, f.LastUploader, f.LastUpload,
				string.Concat(f.Tags.Select(t => "/" + t.Tag + (t.Value == null ? "" : ":" + t.Value))),
			})).ToArray());
		}

		// The stand-in keeps no thumbnails (ccQueryF reports none).
		[Command("ccDownF")]
		Reply DownloadCloudFile(Request r)
		{
			var file = FindFile(r.Arg(0));
			return r.Arg(1) == "1" ? "false|Keine Vorschau vorhanden" : Reply.File(file.Bytes);
		}

		// Val: notes, tag path; the file comes as the upload part "file".
		[Command("ccCreateF")]
		Reply CreateCloudFile(Request r) => Reply.True(AddCloudFile(r, r.Arg(0), r.Arg(1)).Id);

		/// <summary>Stores the uploaded file as a new cloud file of the signed-in user.</summary>
		CloudFile AddCloudFile(Request r, string notes, string tagPath)
		{
			var file = new CloudFile
			{
				Id = Guid.NewGuid(), Name = r.File.FileName, Notes = notes, Tags = ParseTags(tagPath).Select(t => (t.Tag.Id, t.Value)).ToList(),
				Bytes = r.File.Bytes, Creator = r.User.Number, Created = DateTime.Now, LastUploader = r.User.Number, LastUpload = DateTime.Now,
			};
			Data.CloudFiles.Add(file);
			return file;
		}

		// A new version of the file's content.
		[Command("ccUplF")]
		Reply UploadCloudFile(Request r)
		{
			var user = r.User;
			var file = FindFile(r.Arg(0));
			file.Bytes = r.File.Bytes;
			file.Version++;
			(file.LastUploader, file.LastUpload) = (user.Number, DateTime.Now);
			return "true";
		}

		// Val: {"g":guid, "f":name, "t":tag path, "n":notes}, each but g optional.
		[Command("ccUpdFM")]
		Reply UpdateCloudFile(Request r)
		{
			var json = JsonNode.Parse(r["Val"]);
			var file = FindFile((string)json["g"]);
			file.Name = (string)json["f"] ?? file.Name;
			file.Notes = (string)json["n"] ?? file.Notes;
			if (json["t"] != null)
				file.Tags = ParseTags((string)json["t"]).Select(t => (t.Tag.Id, t.Value)).ToList();
			file.MetaVersion++;
			return "true";
		}

		[Command("ccDelF")]
		Reply DeleteCloudFile(Request r)
		{
			FindFile(r.Arg(0)).Deleted = true;
			return "true";
		}
	}
}
