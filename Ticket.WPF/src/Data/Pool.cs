/*
 * Holds one ticket pool's settings as a WPF DependencyObject, so that its mail, signature and
 * organization fields can be data-bound and notify bindings when changed. FromJson builds a pool
 * from a server record, using a caller-supplied lookup to turn an organization ID into an
 * Organization. ToJson writes the editable fields back under the same keys. The ticket counters
 * are read in but never written out.
 */
using System.Windows;
using LORVAREL.Core.Util;

namespace Ticket.WPF.Data
{
	/// <summary>
	/// Because it derives from DependencyObject, its dependency properties can only be read or set
	/// on the thread that created the instance.
	/// </summary>
	public class Pool : DependencyObject, IJsonObject
	{
		/// <summary>
		/// ID and the three counters below are plain auto-properties, not dependency properties, so
		/// bindings are not notified when they change after construction.
		/// </summary>
		public int ID { set; get; }

		/// <summary>
		/// Filled only by FromJson and omitted by ToJson, so a pool rebuilt from its own ToJson
		/// output has all three counters at 0.
		/// </summary>
		public int OpenTickets { set; get; }
		public int TotalTickets { set; get; }
		public int AssignedTickets { set; get; }

		/// <summary>
		/// Registered without metadata, so its default is null. Code, IMAP_Host, SMTP_Host and
		/// Password are likewise null until set, while the string properties with
		/// PropertyMetadata(string.Empty) start empty.
		/// </summary>
		public static readonly DependencyProperty OrganizationProperty = DependencyProperty.Register("Organization", typeof(Organization), typeof(Pool));
		public Organization Organization { set { this.SetValue(OrganizationProperty, value); } get { return (Organization)this.GetValue(OrganizationProperty); } }

		public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(Pool), new PropertyMetadata(string.Empty));
		public string Name { set { this.SetValue(NameProperty, value); } get { return (string)this.GetValue(NameProperty); } }

		public static readonly DependencyProperty CodeProperty = DependencyProperty.Register("Code", typeof(string), typeof(Pool));
		public string Code { set { this.SetValue(CodeProperty, value); } get { return (string)this.GetValue(CodeProperty); } }

		public static readonly DependencyProperty PublicNameProperty = DependencyProperty.Register("PublicName", typeof(string), typeof(Pool), new PropertyMetadata(string.Empty));
		public string PublicName { set { this.SetValue(PublicNameProperty, value); } get { return (string)this.GetValue(PublicNameProperty); } }

		/// <summary>
		/// The integer properties need an explicit int default in their metadata, because a
		/// dependency property's default value must match its registered type.
		/// </summary>
		public static readonly DependencyProperty LastTicketProperty = DependencyProperty.Register("LastTicket", typeof(int), typeof(Pool), new PropertyMetadata(0));
		public int LastTicket { set { this.SetValue(LastTicketProperty, value); } get { return (int)this.GetValue(LastTicketProperty); } }

		public static readonly DependencyProperty IsIssueTrackerProperty = DependencyProperty.Register("IsIssueTracker", typeof(bool), typeof(Pool), new PropertyMetadata(false));
		public bool IsIssueTracker { set { this.SetValue(IsIssueTrackerProperty, value); } get { return (bool)this.GetValue(IsIssueTrackerProperty); } }

		public static readonly DependencyProperty IMAP_HostProperty = DependencyProperty.Register("IMAP_Host", typeof(string), typeof(Pool));
		public string IMAP_Host { set { this.SetValue(IMAP_HostProperty, value); } get { return (string)this.GetValue(IMAP_HostProperty); } }

		public static readonly DependencyProperty IMAP_PortProperty = DependencyProperty.Register("IMAP_Port", typeof(int), typeof(Pool), new PropertyMetadata(0));
		public int IMAP_Port { set { this.SetValue(IMAP_PortProperty, value); } get { return (int)this.GetValue(IMAP_PortProperty); } }

		public static readonly DependencyProperty SMTP_HostProperty = DependencyProperty.Register("SMTP_Host", typeof(string), typeof(Pool));
		public string SMTP_Host { set { this.SetValue(SMTP_HostProperty, value); } get { return (string)this.GetValue(SMTP_HostProperty); } }

		public static readonly DependencyProperty SMTP_PortProperty = DependencyProperty.Register("SMTP_Port", typeof(int), typeof(Pool), new PropertyMetadata(0));
		public int SMTP_Port { set { this.SetValue(SMTP_PortProperty, value); } get { return (int)this.GetValue(SMTP_PortProperty); } }

		public static readonly DependencyProperty LoginProperty = DependencyProperty.Register("Login", typeof(string), typeof(Pool), new PropertyMetadata(string.Empty));
		public string Login { set { this.SetValue(LoginProperty, value); } get { return (string)this.GetValue(LoginProperty); } }

		public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password", typeof(string), typeof(Pool));
		public string Password { set { this.SetValue(PasswordProperty, value); } get { return (string)this.GetValue(PasswordProperty); } }

		public static readonly DependencyProperty AliasProperty = DependencyProperty.Register("Alias", typeof(string), typeof(Pool), new PropertyMetadata(string.Empty));
		public string Alias { set { this.SetValue(AliasProperty, value); } get { return (string)this.GetValue(AliasProperty); } }

		public static readonly DependencyProperty DefaultSignaturePlainProperty = DependencyProperty.Register("DefaultSignaturePlain", typeof(string), typeof(Pool), new PropertyMetadata(string.Empty));
		public string DefaultSignaturePlain { set { this.SetValue(DefaultSignaturePlainProperty, value); } get { return (string)this.GetValue(DefaultSignaturePlainProperty); } }

		public static readonly DependencyProperty DefaultSignatureHTMLProperty = DependencyProperty.Register("DefaultSignatureHTML", typeof(string), typeof(Pool), new PropertyMetadata(string.Empty));
		public string DefaultSignatureHTML { set { this.SetValue(DefaultSignatureHTMLProperty, value); } get { return (string)this.GetValue(DefaultSignatureHTMLProperty); } }

		/// <summary>
		/// Builds a pool from a server record. ID, Name, LastTicket, IsIssueTracker, Login, Alias
		/// and both signatures are read with the indexer, so those keys are expected to be present;
		/// the other keys may be absent. PublicName falls back to an empty string when missing.
		/// </summary>
		public static Pool FromJson(JSONObject json, System.Func<int, Organization> orgSelector)
		{
			// The object initializer runs each setter in the order listed. For the optional keys,
			// an absent key gives null for strings and 0 for counters. The ports also fall back to
			// 0 when the key is present with a JSON null, so "IMAP_Port": null and a missing key
			// both yield 0, while 993 yields 993. Organization is passed to orgSelector only when
			// it is present and non-null; otherwise it stays null and orgSelector is never called.
			return new Pool
			{
				ID = json["ID"].Int,
				Name = json["Name"].String,
				Code = json.TryGetValue("Code", out var code) ? code.String : null,
				PublicName = json.TryGetValue("PublicName", out var publicName) ? publicName.String : string.Empty,

				LastTicket = json["LastTicket"].Int,
				IsIssueTracker = json["IsIssueTracker"].Bool,

				IMAP_Host = json.TryGetValue("IMAP_Host", out var imap) ? imap.String : null,
				IMAP_Port = (json.TryGetValue("IMAP_Port", out var imapPort) && !imapPort.IsNull) ? imapPort.Int : 0,

				SMTP_Host = json.TryGetValue("SMTP_Host", out var smtp) ? smtp.String : null,
				SMTP_Port = (json.TryGetValue("SMTP_Port", out var smtpPort) && !smtpPort.IsNull) ? smtpPort.Int : 0,

				Login = json["Login"].String,
				Password = json.TryGetValue("Password", out var password) ? password.String : null,
				Alias = json["Alias"].String,

				DefaultSignaturePlain = json["DefaultSignaturePlain"].String,
				DefaultSignatureHTML = json["DefaultSignatureHTML"].String,

				Organization = (json.TryGetValue("Organization", out var organization) && !organization.IsNull) ? orgSelector(organization.Int) : null,

				TotalTickets = json.TryGetValue("TotalTickets", out var t) ? t.Int : 0,
				OpenTickets = json.TryGetValue("OpenTickets", out var o) ? o.Int : 0,
				AssignedTickets = json.TryGetValue("AssignedTickets", out var assigned) ? assigned.Int : 0
			};
		}

		/// <summary>
		/// Writes the editable settings, keyed by the same names FromJson reads.
		/// </summary>
		public JSONObject ToJson()
		{
			// Captures the linked organization's ID, or null when no organization is set. With an
			// Organization whose ID is 5, this writes "Organization": 5. With no organization, the
			// key is still written, with a null value.
			int? organizationId = Organization?.ID;

			// The map includes the Password and both port values even when they are null or 0.
			// FromJson treats a null port as 0, so a pool with port 0 reads back with port 0.
			return new JSONMap
			{
				{ "ID", ID },

				{ "Organization", organizationId.HasValue ? (JSONObject)organizationId.Value : null },

				{ "Name", Name },
				{ "Code", Code },
				{ "PublicName", PublicName },

				{ "LastTicket", LastTicket },
				{ "IsIssueTracker", IsIssueTracker },

				{ "IMAP_Port", IMAP_Port },
				{ "IMAP_Host", IMAP_Host },
				{ "SMTP_Port", SMTP_Port },
				{ "SMTP_Host", SMTP_Host },
				{ "Login", Login },
				{ "Password", Password },
				{ "Alias", Alias },

				{ "DefaultSignaturePlain", DefaultSignaturePlain },
				{ "DefaultSignatureHTML", DefaultSignatureHTML },
			}.ToJson();
		}
	}
}
