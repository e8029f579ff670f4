/*
 * Base class of the ticket entries and the factory that reads them. FromJson reads the Type number
 * first to create the matching subclass, then fills the shared fields, and finally calls the
 * subclass's ReadJson for its own fields. Writing goes the other way: ToJson serializes
 * GetJsonMap, which subclasses extend with base.GetJsonMap(). User and Identity are written as IDs
 * and resolved back through caller-supplied selectors. ChildItems is not part of the JSON.
 */
using LORVAREL.Core.Util;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Ticket.WPF.Data;

/// <summary>
/// One entry of a ticket (mail, file, comment or callback). Container is the ticket's ID, Parent the
/// ID of the item it belongs to (a mail's attachments), 0 for a top-level item. User and Identity
/// are sent as their IDs.
/// </summary>
public class TicketItem : DependencyObject, IJsonObject
{
    public int ID { get; set; } = 0;
    public int Pool { get; set; } = 0;
    public int Container { get; set; } = 0;
    /// <summary>
    /// 0 marks a top-level item. A missing or null Parent in the JSON is also read as 0.
    /// </summary>
    public int Parent { get; set; } = 0;

    public DateTime Created { get => (DateTime)GetValue(CreatedProperty); set => SetValue(CreatedProperty, value); }
    public bool IsOutgoing { get => (bool)GetValue(IsOutgoingProperty); set => SetValue(IsOutgoingProperty, value); }
    public User? User { get => (User)GetValue(UserProperty); set => SetValue(UserProperty, value); }
    public Identity? Identity { get => (Identity)GetValue(IdentityProperty); set => SetValue(IdentityProperty, value); }
    public TicketType Type { get => (TicketType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }
    public TicketVisibility Visibility { get => (TicketVisibility)GetValue(VisibilityProperty); set => SetValue(VisibilityProperty, value); }
    public bool IsCollapsed { get => (bool)GetValue(IsCollapsedProperty); set => SetValue(IsCollapsedProperty, value); }
    /// <summary>
    /// Neither GetJsonMap nor FromJson touches this collection, so children have to be attached
    /// after reading.
    /// </summary>
    public ObservableCollection<TicketItem> ChildItems { get; } = new();

    public static readonly DependencyProperty CreatedProperty =
        DependencyProperty.Register("Created", typeof(DateTime), typeof(TicketItem), new PropertyMetadata(DateTime.MinValue));
    public static readonly DependencyProperty IsOutgoingProperty =
        DependencyProperty.Register("IsOutgoing", typeof(bool), typeof(TicketItem), new PropertyMetadata(false));
    public static readonly DependencyProperty UserProperty =
        DependencyProperty.Register("User", typeof(User), typeof(TicketItem));
    public static readonly DependencyProperty IdentityProperty =
        DependencyProperty.Register("Identity", typeof(Identity), typeof(TicketItem));
    public static readonly DependencyProperty TypeProperty =
        DependencyProperty.Register("Type", typeof(TicketType), typeof(TicketItem), new PropertyMetadata(TicketType.EMail));
    public static readonly DependencyProperty VisibilityProperty =
        DependencyProperty.Register("Visibility", typeof(TicketVisibility), typeof(TicketItem), new PropertyMetadata(TicketVisibility.Visible));
    public static readonly DependencyProperty IsCollapsedProperty =
        DependencyProperty.Register("IsCollapsed", typeof(bool), typeof(TicketItem), new PropertyMetadata(false));

    protected virtual JSONMap GetJsonMap()
    {
        JSONMap map = new();

        map.Add("ID", ID);
        map.Add("Pool", Pool);
        map.Add("Container", Container);
        map.Add("Parent", Parent);
        // Sent in UTC to the minute. For example, a local 09:05:42 in UTC+1 becomes "... 08:05",
        // and FromJson turns it back into local time with the seconds at zero.
        map.Add("Created", Created.ToUniversalTime().ToString("yyyy-MM-dd HH:mm"));
        map.Add("IsOutgoing", IsOutgoing);
        // Only the ID goes out, or a JSON null when no object is set. FromJson reads it back
        // through the selectors.
        map.Add("User", User != null ? User.ID : JSONObject.Null);
        map.Add("Identity", Identity != null ? Identity.ID : JSONObject.Null);
        // Enums are sent as their integer values, and FromJson casts them back the same way.
        map.Add("Type", (int)Type);
        map.Add("Visibility", (int)Visibility);

        return map;
    }

    public JSONObject ToJson() => GetJsonMap().ToJson();

    /// <summary>
    /// Reads the fields of the own type; the base fields are read by FromJson.
    /// </summary>
    protected virtual void ReadJson(JSONObject json)
    {
    }

    /// <summary>
    /// Builds the item of the class its Type names. User and Identity are looked up by ID through
    /// the selectors (null when absent or unknown).
    /// </summary>
    public static TicketItem FromJson(JSONObject json, Func<int, User?> userSelector, Func<int, Identity?> identitySelector)
    {
        // Type has to be read before anything else because it decides which class is created.
        TicketType type = (TicketType)json["Type"].Int;
        // A type number with no matching case still gives an item, a plain TicketItem, and its
        // ReadJson reads nothing more.
        TicketItem item = type switch
        {
            TicketType.EMail => new MailItem(),
            TicketType.File => new FileItem(),
            TicketType.Comment => new CommentItem(),
            TicketType.Callback => new CallbackItem(),
            _ => new TicketItem(),
        };

        item.ID = json["ID"].Int;
        item.Pool = json["Pool"].Int;
        item.Container = json["Container"].Int;
        item.Parent = json.TryGetValue("Parent", out JSONObject parent) && !parent.IsNull ? parent.Int : 0;
        item.Created = json["Created"].DateTimeUTC.ToLocalTime();
        item.IsOutgoing = json["IsOutgoing"].Bool;
        item.User = json.TryGetValue("User", out JSONObject user) && !user.IsNull ? userSelector(user.Int) : null;
        item.Identity = json.TryGetValue("Identity", out JSONObject identity) && !identity.IsNull ? identitySelector(identity.Int) : null;
        // For the known types this matches the value the constructor already set. For the fallback
        // it keeps the number that was read.
        item.Type = type;
        item.Visibility = (TicketVisibility)json["Visibility"].Int;
        // Called last, after the shared fields, so the subclass reads its own keys on a fully
        // filled base item.
        item.ReadJson(json);

        return item;
    }
}
