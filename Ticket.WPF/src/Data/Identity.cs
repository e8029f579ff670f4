/*
 * Models a contact identity as a WPF DependencyObject so its scalar fields can be bound in the UI.
 * It also holds three observable lists, as nested types, for mail addresses, phone numbers and
 * other entries. FromJson and ToJson convert the whole graph to and from JSONObject; the nested
 * types serialize themselves, and when read through the parent they take their owner ID from it.
 * Display helpers build a full name, a short name and initials from the name fields, falling back
 * to the first mail address. Update overwrites one identity from another behind ID and pool
 * checks, Merge appends another identity's contact entries, and IsHit matches a search query
 * against the names and entries.
 */
using LORVAREL.Core.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Ticket.WPF.Data;

public class Identity : DependencyObject, IJsonObject
{
    public enum IdentitySalutation
    {
        None,
        Male,
        Female,
        Family
    }

    public const int SpamThreshold = 0;

    public int ID { get; set; } = 0;
    public int Pool { get; set; } = 0;

    public DateTime Created { get => (DateTime)GetValue(CreatedProperty); set => SetValue(CreatedProperty, value); }
    public bool IsExtern { get => (bool)GetValue(IsExternProperty); set => SetValue(IsExternProperty, value); }
    public string? ExternalTag { get => (string)GetValue(ExternalTagProperty); set => SetValue(ExternalTagProperty, value); }
    public bool IsIssueTracker { get => (bool)GetValue(IsIssueTrackerProperty); set => SetValue(IsIssueTrackerProperty, value); }
    public int SpamLevel { get => (int)GetValue(SpamLevelProperty); set => SetValue(SpamLevelProperty, value); }
    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public IdentitySalutation Salutation { get => (IdentitySalutation)GetValue(SalutationProperty); set => SetValue(SalutationProperty, value); }
    public string Firstname { get => (string)GetValue(FirstnameProperty); set => SetValue(FirstnameProperty, value); }
    public string Lastname { get => (string)GetValue(LastnameProperty); set => SetValue(LastnameProperty, value); }
    public ObservableCollection<IdentityPhone> Phone { get; } = new();
    public ObservableCollection<IdentityMail> Mail { get; set; } = new();
    public ObservableCollection<IdentityOther> Other { get; set; } = new();

    /// <summary>
    /// The default is evaluated once when the type is initialised, so the constructor sets Created
    /// to give every Identity its own creation time.
    /// </summary>
    public static readonly DependencyProperty CreatedProperty =
        DependencyProperty.Register("Created", typeof(DateTime), typeof(Identity), new PropertyMetadata(DateTime.Now));
    public static readonly DependencyProperty IsExternProperty =
        DependencyProperty.Register("IsExtern", typeof(bool), typeof(Identity), new PropertyMetadata(false));
    public static readonly DependencyProperty ExternalTagProperty =
        DependencyProperty.Register("ExternalTag", typeof(string), typeof(Identity));
    public static readonly DependencyProperty IsIssueTrackerProperty =
        DependencyProperty.Register("IsIssueTracker", typeof(bool), typeof(Identity), new PropertyMetadata(false));
    public static readonly DependencyProperty SpamLevelProperty =
        DependencyProperty.Register("SpamLevel", typeof(int), typeof(Identity), new PropertyMetadata(0));
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register("Title", typeof(string), typeof(Identity), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty SalutationProperty =
        DependencyProperty.Register("Salutation", typeof(IdentitySalutation), typeof(Identity), new PropertyMetadata(IdentitySalutation.None));
    public static readonly DependencyProperty FirstnameProperty =
        DependencyProperty.Register("Firstname", typeof(string), typeof(Identity), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty LastnameProperty =
        DependencyProperty.Register("Lastname", typeof(string), typeof(Identity), new PropertyMetadata(string.Empty));

    public Identity()
    {
        Created = DateTime.Now;
    }

    /// <summary>
    /// Maps a salutation to its German display word. None, and any value outside the enum such as
    /// an integer 7 cast in FromJson, gives an empty string, or the "Keine Anrede" label when
    /// includeNone is true.
    /// </summary>
    public static string SalutationToString(IdentitySalutation salutation, bool includeNone = false) => salutation switch
    {
        IdentitySalutation.None => includeNone ? "Keine Anrede" : string.Empty,
        IdentitySalutation.Male => "Herr",
        IdentitySalutation.Female => "Frau",
        IdentitySalutation.Family => "Familie",
        _ => includeNone ? "Keine Anrede" : string.Empty
    };

    /// <summary>
    /// Joins the non-blank parts with single spaces in the order title, salutation, first name,
    /// last name. For example, Title "Dr.", Female, "Anna" and "Berg" give "Dr. Frau Anna Berg",
    /// while an identity with only "Berg" gives "Berg". When there are no parts the result is an
    /// empty string.
    /// </summary>
    public string GetFullName()
    {
        List<string> parts = new();

        if (!string.IsNullOrWhiteSpace(Title)) parts.Add(Title);
        if (Salutation != IdentitySalutation.None) parts.Add(SalutationToString(Salutation));
        if (!string.IsNullOrWhiteSpace(Firstname)) parts.Add(Firstname);
        if (!string.IsNullOrWhiteSpace(Lastname)) parts.Add(Lastname);

        return parts.Count > 0 ? string.Join(" ", parts) : string.Empty;
    }

    /// <summary>
    /// Prefers "First Last", then whichever single name is non-blank, then the first mail address.
    /// It returns null only when both names are blank and the Mail list is empty.
    /// </summary>
    public string? GetSimpleName()
    {
        bool noFirstname = string.IsNullOrWhiteSpace(Firstname);
        bool noLastname = string.IsNullOrWhiteSpace(Lastname);

        if (!noFirstname && !noLastname) return Firstname + " " + Lastname;
        if (!noFirstname && noLastname) return Firstname;
        if (noFirstname && !noLastname) return Lastname;
        if (Mail.Count > 0) return Mail[0].Mail;

        return null;
    }

    /// <summary>
    /// When both names are present, their first letters are used, so "Anna Berg" gives "AB".
    /// Otherwise the last name, first name or first mail address, checked in that order, goes
    /// through TakeString(2). When none of them is available the result is "-".
    /// </summary>
    public string GetInitials()
    {
        bool noFirstname = string.IsNullOrWhiteSpace(Firstname);
        bool noLastname = string.IsNullOrWhiteSpace(Lastname);

        if (!noFirstname && !noLastname) return $"{Firstname?[0]}{Lastname[0]}";
        if (noFirstname && !noLastname) return Lastname.TakeString(2);
        if (!noFirstname && noLastname) return Firstname.TakeString(2);
        if (Mail.Count > 0) return Mail[0].Mail.TakeString(2);

        return "-";
    }

    /// <summary>
    /// ID, Pool, the two flags, ExternalTag and SpamLevel are read without a presence check, while
    /// Title and the name fields default to an empty string and Salutation to None when absent.
    /// Created is not read, so it keeps its default.
    /// </summary>
    public static Identity FromJson(JSONObject json)
    {
        // Salutation is cast straight from the stored integer with no range check;
        // SalutationToString treats unknown values like None.
        Identity identity = new()
        {
            ID = json["ID"].Int,
            Pool = json["Pool"].Int,
            IsExtern = json["IsExtern"].Bool,
            ExternalTag = json["ExternalTag"].String,
            IsIssueTracker = json["IsIssueTracker"].Bool,
            SpamLevel = json["SpamLevel"].Int,
            Title = json.TryGetValue("Title", out JSONObject? valTitle) ? valTitle.String : string.Empty,
            Firstname = json.TryGetValue("Firstname", out JSONObject? valFirstname) ? valFirstname.String : string.Empty,
            Lastname = json.TryGetValue("Lastname", out JSONObject? valLastname) ? valLastname.String : string.Empty,
            Salutation = json.TryGetValue("Salutation", out JSONObject? valSalutation) ? (IdentitySalutation)valSalutation.Int : IdentitySalutation.None,
        };

        // Children are read through the overloads that take the owner ID, so each entry's Identity
        // becomes this identity's ID whatever its own JSON says. A missing Mail, Phone or Other
        // key leaves that list empty.
        if (json.HasDictKey("Mail")) foreach (JSONObject entry in json["Mail"].Array)
            {
                IdentityMail mail = IdentityMail.FromJson(identity.ID, entry);
                identity.Mail.Add(mail);
            }

        if (json.HasDictKey("Phone")) foreach (JSONObject entry in json["Phone"].Array)
            {
                identity.Phone.Add(IdentityPhone.FromJson(identity.ID, entry));
            }

        if (json.HasDictKey("Other")) foreach (JSONObject entry in json["Other"].Array)
            {
                IdentityOther other = IdentityOther.FromJson(identity.ID, entry);
                identity.Other.Add(other);
            }

        return identity;
    }

    /// <summary>
    /// Writes Created nowhere, so a round trip through ToJson and FromJson resets it to its
    /// default.
    /// </summary>
    public JSONObject ToJson()
    {
        // Salutation is stored as its integer value, the reverse of the cast in FromJson. All
        // three lists are always written, as empty arrays when they hold nothing, and each child
        // is written through its own ToJson, which includes its owner ID.
        JSONMap map = new();

        map.Add("ID", ID);
        map.Add("Pool", Pool);
        map.Add("IsExtern", IsExtern);
        map.Add("ExternalTag", ExternalTag);
        map.Add("IsIssueTracker", IsIssueTracker);
        map.Add("SpamLevel", SpamLevel);
        map.Add("Title", Title);
        map.Add("Salutation", (int)Salutation);
        map.Add("Firstname", Firstname);
        map.Add("Lastname", Lastname);
        map.Add("Phone", JSON.Array(Phone.Select(x => x.ToJson()).ToArray()));
        map.Add("Mail", JSON.Array(Mail.Select(x => x.ToJson()).ToArray()));
        map.Add("Other", JSON.Array(Other.Select(x => x.ToJson()).ToArray()));

        return map.ToJson();
    }

    /// <summary>
    /// A zero ID or Pool on this instance counts as unset and accepts any source. Otherwise both
    /// values must match, or InvalidOperationException is thrown before anything is changed. ID,
    /// Pool, ExternalTag and SpamLevel are not copied, so an unset target keeps ID 0 after the
    /// update.
    /// </summary>
    public void Update(Identity other)
    {
        if (ID != 0 && ID != other.ID) throw new InvalidOperationException("Can not update identity with mismatching IDs");
        if (Pool != 0 && Pool != other.Pool) throw new InvalidOperationException("Can not update identity with identity from another pool");

        Created = other.Created;

        IsExtern = other.IsExtern;
        IsIssueTracker = other.IsIssueTracker;
        Title = other.Title;
        Salutation = other.Salutation;
        Firstname = other.Firstname;
        Lastname = other.Lastname;

        // The lists are cleared and refilled in place rather than replaced, so existing bindings
        // to these collection instances stay attached. Afterwards the same child objects are held
        // by both identities.
        Mail.Clear();
        foreach (IdentityMail mail in other.Mail) Mail.Add(mail);

        Phone.Clear();
        foreach (IdentityPhone phone in other.Phone) Phone.Add(phone);

        Other.Clear();
        foreach (IdentityOther other_ in other.Other) Other.Add(other_);
    }

    /// <summary>
    /// Appends the other identity's entries without checking for duplicates, so an address present
    /// in both ends up twice. Scalar fields are left unchanged, and so is the other identity.
    /// </summary>
    public void Merge(Identity other)
    {
        foreach (IdentityMail mail in other.Mail) Mail.Add(mail);
        foreach (IdentityPhone phone in other.Phone) Phone.Add(phone);
        foreach (IdentityOther other_ in other.Other) Other.Add(other_);
    }

    /// <summary>
    /// Strict mode needs a whole, case-insensitive match against one entry, or against "First Last"
    /// when both names are set. Loose mode matches any case-insensitive substring of the first
    /// name, the last name or an entry. As a result, "Anna Berg" matches through the names only in
    /// strict mode, and an empty loose query matches every identity whose first name is not null.
    /// </summary>
    public bool IsHit(string query, bool strict = false)
    {
        if (strict)
        {
            return Mail.Any(x => x.Mail.Equals(query, StringComparison.OrdinalIgnoreCase)) ||
                Phone.Any(x => x.Phonenumber.Equals(query, StringComparison.OrdinalIgnoreCase)) ||
                Other.Any(x => x.Entry.Equals(query, StringComparison.OrdinalIgnoreCase)) ||
                (!string.IsNullOrWhiteSpace(Firstname) &&
                    !string.IsNullOrWhiteSpace(Lastname) &&
                    (Firstname + " " + Lastname).Equals(query, StringComparison.OrdinalIgnoreCase));
        }
        else
        {
            return (Firstname?.Contains(query, StringComparison.OrdinalIgnoreCase) ?? false) ||
                (Lastname?.Contains(query, StringComparison.OrdinalIgnoreCase) ?? false) ||
                Mail.Any(x => x.Mail.Contains(query, StringComparison.OrdinalIgnoreCase)) ||
                Phone.Any(x => x.Phonenumber.Contains(query, StringComparison.OrdinalIgnoreCase)) ||
                Other.Any(x => x.Entry.Contains(query, StringComparison.OrdinalIgnoreCase));
        }
    }




    /// <summary>
    /// Holds one mail address of an identity, and Identity holds the owner's ID. The one-argument
    /// FromJson reads that owner ID from the JSON, while the two-argument one takes it from the
    /// caller. ToJson writes the owner ID back, so either overload can read what ToJson produced.
    /// </summary>
    public class IdentityMail : DependencyObject, IJsonObject
    {
        public int ID { get; set; } = 0;
        public string Mail { get => (string)GetValue(MailProperty); set => SetValue(MailProperty, value); }
        public int Identity { get; set; } = 0;

        public static readonly DependencyProperty MailProperty =
            DependencyProperty.Register("Mail", typeof(string), typeof(IdentityMail), new PropertyMetadata(string.Empty));

        public static IdentityMail FromJson(JSONObject json)
        {
            IdentityMail mail = new()
            {
                ID = json["ID"].Int,
                Identity = json["Identity"].Int,
                Mail = json["Mail"].String,
            };

            return mail;
        }

        public static IdentityMail FromJson(int identity, JSONObject json)
        {
            IdentityMail mail = new()
            {
                ID = json["ID"].Int,
                Identity = identity,
                Mail = json["Mail"].String,
            };

            return mail;
        }

        public JSONObject ToJson()
        {
            JSONMap map = new();

            map.Add("ID", ID);
            map.Add("Identity", Identity);
            map.Add("Mail", Mail);

            return map.ToJson();
        }
    }

    /// <summary>
    /// Same shape and JSON handling as IdentityMail, holding one phone number under the key
    /// Phonenumber.
    /// </summary>
    public class IdentityPhone : DependencyObject, IJsonObject
    {
        public int ID { get; set; } = 0;
        public string Phonenumber { get => (string)GetValue(PhonenumberProperty); set => SetValue(PhonenumberProperty, value); }
        public int Identity { get; set; } = 0;

        public static readonly DependencyProperty PhonenumberProperty =
            DependencyProperty.Register("Phonenumber", typeof(string), typeof(IdentityPhone), new PropertyMetadata(string.Empty));

        public static IdentityPhone FromJson(JSONObject json)
        {
            IdentityPhone phone = new()
            {
                ID = json["ID"].Int,
                Identity = json["Identity"].Int,
                Phonenumber = json["Phonenumber"].String,
            };

            return phone;
        }

        public static IdentityPhone FromJson(int identity, JSONObject json)
        {
            IdentityPhone phone = new()
            {
                ID = json["ID"].Int,
                Identity = identity,
                Phonenumber = json["Phonenumber"].String,
            };

            return phone;
        }

        public JSONObject ToJson()
        {
            JSONMap map = new();

            map.Add("ID", ID);
            map.Add("Identity", Identity);
            map.Add("Phonenumber", Phonenumber);

            return map.ToJson();
        }
    }

    /// <summary>
    /// Same shape and JSON handling as IdentityMail, holding one free-form entry under the key
    /// Entry.
    /// </summary>
    public class IdentityOther : DependencyObject, IJsonObject
    {
        public int ID { get; set; } = 0;
        public string Entry { get => (string)GetValue(EntryProperty); set => SetValue(EntryProperty, value); }
        public int Identity { get; set; } = 0;

        public static readonly DependencyProperty EntryProperty =
            DependencyProperty.Register("Entry", typeof(string), typeof(IdentityOther), new PropertyMetadata(string.Empty));

        public static IdentityOther FromJson(JSONObject json)
        {
            IdentityOther other = new()
            {
                ID = json["ID"].Int,
                Identity = json["Identity"].Int,
                Entry = json["Entry"].String,
            };

            return other;
        }

        public static IdentityOther FromJson(int identity, JSONObject json)
        {
            IdentityOther other = new()
            {
                ID = json["ID"].Int,
                Identity = identity,
                Entry = json["Entry"].String,
            };

            return other;
        }

        public JSONObject ToJson()
        {
            JSONMap map = new();

            map.Add("ID", ID);
            map.Add("Identity", Identity);
            map.Add("Entry", Entry);

            return map.ToJson();
        }
    }

}
