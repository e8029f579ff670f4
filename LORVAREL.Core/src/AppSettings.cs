/*
 * Holds application-wide settings as one shared instance that is created lazily and read from the
 * app settings storage file the first time Load is called. Each public setter stores its value in
 * a backing field and then rewrites the whole file as JSON through Save, so every change is
 * written to disk at once. An empty file, or keys missing from the file, fall back to fixed
 * defaults.
 */
using LORVAREL.Core.Util;

using System;
using System.IO;





namespace LORVAREL.Core
{
	public class AppSettings
	{
		public Version Version
		{
			get => VersionVar;

			set
			{
				VersionVar = value;
				Save();
			}
		}

		public DateTime LastUpdate
		{
			get => LastUpdateVar;

			set
			{
				LastUpdateVar = value;
				Save();
			}
		}

		public string UserName
		{
			get => UserNameVar;

			set
			{
				UserNameVar = value;
				Save();
			}
		}

		public string Password
		{
			get => PasswordVar;

			set
			{
				PasswordVar = value;
				Save();
			}
		}

		public bool ShowArrivalTooltip
		{
			get => ShowArrivalTooltipVar;

			set
			{
				ShowArrivalTooltipVar = value;
				Save();
			}
		}

		public DateTime ToolCacheUpdate
		{
			get => ToolCacheUpdateVar;

			set
			{
				ToolCacheUpdateVar = value;
				Save();
			}
		}

		public DateTime OfflineRouteRetrieval
		{
			get => OfflineRouteRetrievalVar;

			set
			{
				OfflineRouteRetrievalVar = value;

				Save();
			}
		}


		public static AppSettings Load()
		{
			// The first call builds the instance and reads the file; later calls return that same
			// instance, so the file is read only once per process.
			return settings ?? (settings = new AppSettings());
		}

		private AppSettings()
		{
			// The path is kept so that Save writes back to the same file that was read.
			path = StorageManager.GetFile(StorageFile.AppSettings).FullName;

			string data = File.ReadAllText(path);
			// An empty or whitespace-only file counts as having no settings: every field gets its
			// default, and nothing is written until a setter runs.
			if (String.IsNullOrWhiteSpace(data))
			{
				// Backing fields are assigned directly rather than through the properties, so
				// loading never triggers Save.
				VersionVar = new Version(0, 0, 0, 0);
				LastUpdateVar          = DateTime.Today;
				UserNameVar            = "";
				PasswordVar            = "";
				ShowArrivalTooltipVar  = true;
				ToolCacheUpdateVar     = DateTime.MinValue;
				OfflineRouteRetrievalVar = DateTime.MinValue;
			}
			else
			{
				JSONObject r = JSON.Parse(data);
				// Each key is optional, but a value that is present yet malformed makes
				// Version.Parse or DateTime.Parse throw out of the constructor.
				VersionVar = r.HasDictKey(VersionKey)                 ? Version.Parse(r[VersionKey].String) : new Version(0, 0, 0, 0);
				LastUpdateVar          = r.HasDictKey(LastUpdateKey)           ? DateTime.Parse(r[LastUpdateKey].String)                                     : DateTime.Today;
				UserNameVar            = r.HasDictKey(UserNameKey)             ?                r[UserNameKey].String                                        : "";
				PasswordVar            = r.HasDictKey(PasswordKey)             ?                r[PasswordKey].String                                        : "";
				// A missing key gives true, so the tooltip is on by default; otherwise the stored
				// Bool decides.
				ShowArrivalTooltipVar  = !r.HasDictKey(ShowArrivalTooltipKey)  ||               r[ShowArrivalTooltipKey].Bool                                 ;
				ToolCacheUpdateVar     = r.HasDictKey(ToolCacheUpdateKey)      ? DateTime.Parse(r[ToolCacheUpdateKey].String)                                : DateTime.MinValue;
				OfflineRouteRetrievalVar = r.HasDictKey(OfflineRouteRetrievalKey) ? DateTime.Parse(r[OfflineRouteRetrievalKey].String) : DateTime.MinValue;
			}
		}

		private void Save()
		{
			// LastUpdate and ToolCacheUpdate are stored as "yyyy.MM.dd", so their time of day is
			// lost on save; OfflineRouteRetrieval keeps minutes. DateTime.Parse on load must
			// accept these formats under the current culture. The password is kept in memory
			// only and never written in plain text; a file that still holds one loses it here.
			JSONObject j = new JSONMap
			{
				{ VersionKey,            VersionVar.ToString() },
				{ LastUpdateKey,         LastUpdateVar.ToString("yyyy.MM.dd") },
				{ UserNameKey,           UserNameVar },
				{ ShowArrivalTooltipKey, ShowArrivalTooltipVar },
				{ ToolCacheUpdateKey,    ToolCacheUpdateVar.ToString("yyyy.MM.dd") },
				{ OfflineRouteRetrievalKey,    OfflineRouteRetrievalVar.ToString("yyyy-MM-dd HH:mm") },
			};

			// The file is overwritten in full on every setter call, so setting three properties
			// writes it three times.
			File.WriteAllText(path, j.ToJson());
		}



		private       Version  VersionVar;
		private const string  VersionKey            = "Version";
		private       DateTime LastUpdateVar;
		private const string  LastUpdateKey         = "LastUpdate";
		private       string   UserNameVar;
		private const string  UserNameKey           = "UserName";
		private       string   PasswordVar;
		private const string  PasswordKey           = "Password";
		private       bool     ShowArrivalTooltipVar;
		private const string  ShowArrivalTooltipKey = "ShowArrivalTooltip";
		private       DateTime ToolCacheUpdateVar;
		private const string  ToolCacheUpdateKey    = "ToolCacheUpdate";
		private DateTime OfflineRouteRetrievalVar;
		private const string OfflineRouteRetrievalKey = "OfflineRouteRetrieval";

		/// <summary>
		/// This is the shared instance created by Load; it stays null until the first call.
		/// </summary>
		private static AppSettings settings;
		private readonly         string        path;
	}
}
