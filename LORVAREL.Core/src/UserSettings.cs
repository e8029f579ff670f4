/*
 * Keeps per-user counters and a name in the user settings storage file, reading the stored values
 * on construction and rewriting the whole file as JSON whenever a property is set.
 */
using LORVAREL.Core.Util;

using System.IO;




namespace LORVAREL.Core
{
	public class UserSettings
	{
		/// <summary>
		/// Only kept in memory; Save writes no key for it.
		/// </summary>
		public int User { get; }

		public string UserName
		{
			get => UserNameVar;

			set
			{
				UserNameVar = value;
				Save();
			}
		}

		public int LastNewsPosting
		{
			get => LastNewsPostingVar;

			set
			{
				LastNewsPostingVar = value;
				Save();
			}
		}

		public int LastNotification
		{
			get => LastNotificationVar;

			set
			{
				LastNotificationVar = value;
				Save();
			}
		}


		public UserSettings(int user, string name)
		{
			User = user;

			// The path does not depend on user, so every instance reads and writes the same file.
			path = StorageManager.GetFile(StorageFile.UserSettings).FullName;

			// A missing file is read as null and handled like an empty one, so the defaults apply.
			string data = File.Exists(path) ? File.ReadAllText(path) : null;
			if (string.IsNullOrWhiteSpace(data))
			{
				LastNewsPostingVar = 0;
				LastNotificationVar = 77502;
			}
			else
			{
				JSONObject r                       = JSON.Parse(data);
				LastNewsPostingVar = r.HasDictKey(LastNewsPostingKey) ? r[LastNewsPostingKey].Int : 0;
				LastNotificationVar = r.HasDictKey(LastNotificationKey) ? r[LastNotificationKey].Int : 77502;
			}
			// This goes through the property, so it runs Save, and constructing an instance always
			// writes the file with the loaded or default counters and this name.
			UserName = name;
		}




		private void Save()
		{
			JSONObject j = new JSONMap
			{
				{ LastNewsPostingKey,  LastNewsPostingVar },
				{ LastNotificationKey, LastNotificationVar },
				{ UserNameKey,         UserNameVar },
			};

			File.WriteAllText(path, j.ToJson());
		}


		private string UserNameVar;
		private const string UserNameKey = "UserName";
		private int          LastNewsPostingVar;
		private const string LastNewsPostingKey = "LastNewsPosting";
		private int          LastNotificationVar;
		private const string LastNotificationKey = "LastNotification";

		private readonly string path;
	}
}
