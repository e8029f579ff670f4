using LORVAREL.Core.Util;
using System;
using System.Linq;
using System.Windows;

namespace Ticket.WPF.Data
{
    /// <summary>
    /// Represents a user that belongs to an organization.
    /// </summary>
    public class User : DependencyObject
    {
        #region Dependency Properties

        /// <summary>
        /// User is activated or waiting for a confirmation link.
        /// </summary>
        public static readonly DependencyProperty IsActivatedProperty
            = DependencyProperty.Register("IsActivated", typeof(bool), typeof(User),
            new PropertyMetadata(false));

        /// <summary>
        /// E-Mail Address of the user.
        /// </summary>
        public static readonly DependencyProperty MailProperty
            = DependencyProperty.Register("Mail", typeof(string), typeof(User),
            new PropertyMetadata(string.Empty));
        
        /// <summary>
        /// Temporary password, that might have to be changed.
        /// </summary>
        public static readonly DependencyProperty IsTemporaryPasswordProperty
            = DependencyProperty.Register("IsTemporaryPassword", typeof(bool), typeof(User),
            new PropertyMetadata(false));

        /// <summary>
        /// Salted and hashed version of the password.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty
            = DependencyProperty.Register("Password", typeof(string), typeof(User),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Title of the user.
        /// </summary>
        public static readonly DependencyProperty TitleProperty
            = DependencyProperty.Register("Title", typeof(string), typeof(User),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Given name (Vorname) of the user.
        /// </summary>
        public static readonly DependencyProperty FirstnameProperty
            = DependencyProperty.Register("Firstname", typeof(string), typeof(User),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Last name of the user.
        /// </summary>
        public static readonly DependencyProperty LastnameProperty
            = DependencyProperty.Register("Lastname", typeof(string), typeof(User),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Creation date of the account.
        /// </summary>
        public static readonly DependencyProperty CreatedProperty
            = DependencyProperty.Register("Created", typeof(DateTime), typeof(User),
            new PropertyMetadata(DateTime.MinValue));

        /// <summary>
        /// Last login date of the user.
        /// </summary>
        public static readonly DependencyProperty LastLoginProperty
            = DependencyProperty.Register("LastLogin", typeof(DateTime?), typeof(User));
        
        /// <summary>
        /// Roles that the user is part of.
        /// </summary>
        public static readonly DependencyProperty RolesConcatProperty
            = DependencyProperty.Register("RolesConcat", typeof(string), typeof(User),
            new PropertyMetadata(string.Empty));
                
        /// <summary>
        /// Roles that the user is part of.
        /// </summary>
        public static readonly DependencyProperty RolesProperty
            = DependencyProperty.Register(nameof(Roles),
                typeof(System.Collections.ObjectModel.ObservableCollection<Role>), typeof(User));

        /// <summary>
        /// Permissions that are specific to the user.
        /// </summary>
        public static readonly DependencyProperty PermissionsProperty
            = DependencyProperty.Register(nameof(Permissions),
                typeof(System.Collections.ObjectModel.ObservableCollection<Permission>), typeof(User));

        /// <summary>
        /// Profile image of the user.
        /// </summary>
        public static readonly DependencyProperty ImageProperty
            = DependencyProperty.Register(nameof(Image), typeof(byte[]), typeof(User));

        #endregion

        /// <summary>
        /// Identifier of this user.
        /// </summary>
        public int ID { get; }

        /// <summary>
        /// ID of the organization this user belongs to.
        /// </summary>
        public int Organization { get; }

        /// <summary>
        /// Username of this user.
        /// </summary>
        public string Username { get; }


        /// <summary>
        /// Title + first and last name concatenated to one string.
        /// </summary>
        public string Name { get => string.IsNullOrWhiteSpace(Title) ? Firstname + " " + Lastname :
                $"{Title} {Firstname} {Lastname}"; }

        /// <summary>
        /// Firstname and Lastname Initials.
        /// </summary>
        public string Initials
        {
            // The empty string forces string concatenation, because char + char would add the two
            // codes as integers. An empty name part becomes a space, so "Anna" and "" give "A ".
            get => (Firstname.Length > 0 ? Firstname[0] : ' ')
                + "" + (Lastname.Length > 0 ? Lastname[0] : ' ');
        }

        /// <summary>
        /// User is activated or waiting for a confirmation link.
        /// </summary>
        public bool IsActivated { get => (bool)GetValue(IsActivatedProperty);
            set => SetValue(IsActivatedProperty, value); }

        /// <summary>
        /// E-Mail Address of the user.
        /// </summary>
        public string Mail { get => (string)GetValue(MailProperty);
            set => SetValue(MailProperty, value); }

        /// <summary>
        /// Temporary password, that might have to be changed.
        /// </summary>
        public bool IsTemporaryPassword { get => (bool)GetValue(IsTemporaryPasswordProperty);
            set => SetValue(IsTemporaryPasswordProperty, value); }

        /// <summary>
        /// Salted and hashed version of the password.
        /// </summary>
        public string Password { get => (string)GetValue(PasswordProperty);
            set => SetValue(PasswordProperty, value); }

        /// <summary>
        /// Title of the user.
        /// </summary>
        public string Title { get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value); }

        /// <summary>
        /// Given name (Vorname) of the user.
        /// </summary>
        public string Firstname { get => (string)GetValue(FirstnameProperty);
            set => SetValue(FirstnameProperty, value); }

        /// <summary>
        /// Last name of the user.
        /// </summary>
        public string Lastname { get => (string)GetValue(LastnameProperty);
            set => SetValue(LastnameProperty, value); }

        /// <summary>
        /// Creation date of the account.
        /// </summary>
        public DateTime Created { get => (DateTime)GetValue(CreatedProperty);
            set => SetValue(CreatedProperty, value); }

        /// <summary>
        /// Last login date of the user.
        /// </summary>
        public DateTime? LastLogin { get => (DateTime?)GetValue(LastLoginProperty);
            set => SetValue(LastLoginProperty, value); }
        
        /// <summary>
        /// Roles that the user is part of.
        /// </summary>
        public string RolesConcat { get => (string)GetValue(RolesConcatProperty);
            set => SetValue(RolesConcatProperty, value); }

        /// <summary>
        /// Roles that the user is part of.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Role>? Roles
        {
            // Roles has no default value and stays null until assigned. HasPermission allows for
            // that.
            get => (System.Collections.ObjectModel.ObservableCollection<Role>)GetValue(RolesProperty);
            set => SetValue(RolesProperty, value);
        }

        /// <summary>
        /// Permissions that are specific to the user.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Permission>? Permissions
        {
            // Permissions also has no default and stays null until assigned.
            get => (System.Collections.ObjectModel.ObservableCollection<Permission>)GetValue(PermissionsProperty);
            set => SetValue(PermissionsProperty, value);
        }

        /// <summary>
        /// Profile image of the user.
        /// </summary>
        public byte[]? Image
        {
            // The image is kept only in memory, because ToJson and FromJson do not include it.
            get => (byte[])GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        /// <summary>
        /// Instantiates a new user.
        /// </summary>
        /// <param name="id">This user's identifier.</param>
        /// <param name="organization">Organization that this user belongs to.</param>
        /// <param name="username">Username of the user.</param>
        public User(int id, int organization, string? mail, string username, bool isActivated)
        {
            // ID, Organization and Username are plain get-only values fixed here. The remaining
            // state lives in dependency properties, which belong to the thread that created this
            // object.
            ID = id;
            Organization = organization;
            Mail = mail;
            // Only username is checked for null. Mail is stored exactly as passed.
            Username = username ?? throw new ArgumentNullException(nameof(username));
            IsActivated = isActivated;
        }

        public bool HasPermission(string permission)
        {
            // With neither roles nor permissions assigned, the check falls through to false.
            bool has = false;

            if (Roles != null)
                has = Roles.Any(x => x.Permissions.Any(z => z.Name == permission));

            // User-specific permissions are only consulted when no role grants the permission, so
            // an entry here with HasPermission false cannot take away a role grant. Only the first
            // entry with a matching name counts, and a missing entry means false.
            if (!has && Permissions != null)
                has = Permissions.FirstOrDefault(x => x.Name == permission)?.HasPermission ?? false;

            return has;
        }
        /// <summary>
        /// Dates are written as UTC with minute precision, so after a round trip through FromJson
        /// the seconds are lost and the values come back in local time. Roles, Permissions, Image
        /// and RolesConcat are not written, so a round trip leaves RolesConcat empty.
        /// </summary>
        public JSONObject ToJson()
        {
            return new JSONMap()
            {
                { "ID", ID },
                { "Organization", Organization },
                { "Mail", Mail },
                { "Username", Username },
                { "IsActivated", IsActivated },
                { "IsTemporaryPassword", IsTemporaryPassword },
                { "Title", Title },
                { "Firstname", Firstname },
                { "Lastname", Lastname },
                { "Created", Created.ToUniversalTime().ToString("yyyy-MM-dd HH:mm") },
                { "LastLogin", LastLogin?.ToUniversalTime().ToString("yyyy-MM-dd HH:mm") }
            }.ToJson();
        }
        /// <summary>
        /// ID, Organization, Mail, Username, IsActivated, Firstname, Lastname and Created must be
        /// present. IsTemporaryPassword, Title, LastLogin and Roles are optional. A LastLogin that
        /// is absent or JSON null becomes null.
        /// </summary>
        public static User FromJson(JSONObject json)
        {
            return new User(
                json["ID"].Int,
                json["Organization"].Int,
                json["Mail"].String,
                json["Username"].String,
                json["IsActivated"].Bool)
            {
                IsTemporaryPassword = json.TryGetValue("IsTemporaryPassword", out var o) ? o.Bool : false,
                Title = json.TryGetValue("Title", out var t) ? t.String : string.Empty,
                Firstname = json["Firstname"].String,
                Lastname = json["Lastname"].String,
                Created = json["Created"].DateTimeUTC.ToLocalTime(),
                LastLogin = json.TryGetValue("LastLogin", out var l) && !l.IsNull
                    ? l.DateTimeUTC.ToLocalTime() : null,
                RolesConcat = json.TryGetValue("Roles", out var r) ? r.String : string.Empty
            };
        }

        /// <summary>
        /// Check if this user matches the query.
        /// </summary>
        public bool IsHit(string query)
        {
            // This is a case-insensitive ordinal substring search over first name, last name, mail
            // and username. Title is not searched. An empty query matches every user, because
            // Contains("") is true.
            if (Firstname.Contains(query, StringComparison.OrdinalIgnoreCase)) return true;
            else if (Lastname.Contains(query, StringComparison.OrdinalIgnoreCase)) return true;
            else if (Mail != null && Mail.Contains(query, StringComparison.OrdinalIgnoreCase)) return true;
            else if (Username.Contains(query, StringComparison.OrdinalIgnoreCase)) return true;
            else return false;
        }

        #region Object Stuff

        /// <summary>
        /// For example, this gives "Anna Berg (aberg, 7)". Title is left out, unlike Name.
        /// </summary>
        public override string ToString()
        {
            return $"{Firstname} {Lastname} ({Username}, {ID})";
        }

        public static bool operator ==(User left, User right)
        {
            if (ReferenceEquals(left, right)) return true;
            // Equality is by ID only, so two separate instances with the same ID compare equal. If
            // only one side is null, a null int? is compared with an int and the result is false.
            // Two nulls are caught by the reference check above.
            return left?.ID == right?.ID;
        }
        public static bool operator !=(User left, User right)
        {
            // This is defined through == so that both operators always agree.
            return !(left == right);
        }

        #endregion

    }
}
