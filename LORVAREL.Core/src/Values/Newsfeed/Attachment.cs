/*
 * Attachment description whose raw meta string is parsed into JSON once at construction; only the
 * download flag and progress can change afterwards.
 */
using System;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Values.Newsfeed
{
	public class Attachment
	{
		public int ID { get; }

		public string MetaInformationString { get; }
		public JSONObject MetaJson { get; }

		public string FileName { get; }
		public long Size { get; }
		public bool AllowDownload { get; }
		public bool HasPreview { get; }

		public string Title { get; }
		public AttachmentType Type { get; }

		/// <summary>
		/// These two are the only settable members; everything else stays fixed after construction.
		/// </summary>
		public bool IsDownloading { get; set; }
		public int DownloadProgress { get; set; }

		public Attachment(int iD, string metaInformationString, string fileName, long size, bool allowDownload, bool hasPreview, string title, AttachmentType type)
		{
			ID = iD;
			MetaInformationString = metaInformationString ?? throw new ArgumentNullException(nameof(metaInformationString));
			// Null was rejected above, so a blank or whitespace-only string yields an empty map,
			// and any other string must parse as JSON.
			MetaJson = string.IsNullOrWhiteSpace(metaInformationString) ? JSONObject.EmptyMap() : JSON.Parse(metaInformationString);
			FileName = fileName ?? throw new ArgumentNullException(nameof(fileName));
			Size = size;
			AllowDownload = allowDownload;
			HasPreview = hasPreview;
			Title = title ?? throw new ArgumentNullException(nameof(title));
			Type = type;
		}
	}
}
