/*
 * Holds one stored file's metadata, with a constructor that sets every field and a copy
 * constructor. Tags is the file's tag path keyed by numeric IDs, which
 * ClaireUtils.CheckIfQueryMatchesFile parses in USE_NUMBER mode.
 */
using System;
using LORVAREL.Core.Materials.Cloud;

namespace LORVAREL.Core.Materials.Cloud {
	public class FileDefinition {
		/// <summary>
		/// FileGuid, HasThumbnail and FileSize are get-only, so they are set only by the
		/// constructors.
		/// </summary>
		public Guid FileGuid { get; }
		public string Filename { get; set; }
		public bool HasThumbnail { get; }
		public long FileSize { get; }
		public bool Deleted { get; set; }
		public string Notes { get; set; }
		public int FileVersion { get; set; }
		public int MetaVersion { get; set; }
		public int Creator { get; set; }
		public DateTime CreationTime { get; set; }
		public int LastUploader { get; set; }
		public DateTime LastUploadTime { get; set; }
		public string Tags { get; set; }

		public FileDefinition(Guid fileGuid, string filename, bool hasThumbnail, long fileSize, bool deleted, string notes, int fileVersion, int metaVersion, int creator, DateTime creationTime, int lastUploader, DateTime lastUploadTime, string tags) {
			this.FileGuid = fileGuid;
			this.Filename = filename;
			this.HasThumbnail = hasThumbnail;
			this.FileSize = fileSize;
			this.Deleted = deleted;
			this.Notes = notes;
			this.MetaVersion = metaVersion;
			this.FileVersion = fileVersion;
			this.Creator = creator;
			this.CreationTime = creationTime;
			this.LastUploader = lastUploader;
			this.LastUploadTime = lastUploadTime;
			this.Tags = tags;
		}

		/// <summary>
		/// Copies the value fields and makes new string instances for the name, notes and tags;
		/// string.Copy throws ArgumentNullException if any of those three is null.
		/// </summary>
		public FileDefinition(FileDefinition other) {
			this.FileGuid = other.FileGuid;
			this.Filename = string.Copy(other.Filename);
			this.HasThumbnail = other.HasThumbnail;
			this.FileSize = other.FileSize;
			this.Deleted = other.Deleted;
			this.Notes = string.Copy(other.Notes);
			this.MetaVersion = other.MetaVersion;
			this.FileVersion = other.FileVersion;
			this.Creator = other.Creator;
			this.CreationTime = other.CreationTime;
			this.LastUploader = other.LastUploader;
			this.LastUploadTime = other.LastUploadTime;
			this.Tags = string.Copy(other.Tags);
		}
	}
}
