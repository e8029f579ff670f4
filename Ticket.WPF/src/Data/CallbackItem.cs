/*
 * Holds a ticket's callback and sends it to the server in two cases. One is when the inline notes
 * editing ends, which the IsEditing change callback detects. The other is when Update is called
 * with save set. Save starts the server update without waiting for it and logs any failure.
 * GetJsonMap and ReadJson add the callback fields on top of the base item's JSON, and turn
 * Deadline into a UTC string to the minute and back.
 */
using LORVAREL.Core.Util;
using System;
using System.Windows;
using Ticket.WPF.Connection;

namespace Ticket.WPF.Data;

/// <summary>
/// A callback to make for a ticket: topic (Title), when (Deadline), Priority and Status (list
/// positions of the dialog), who to call (Contact) and Notes. Ending the inline notes editing
/// (IsEditing back to false) and Update with save send the callback to the server.
/// </summary>
public class CallbackItem : TicketItem
{
    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public DateTime? Deadline { get => (DateTime?)GetValue(DeadlineProperty); set => SetValue(DeadlineProperty, value); }
    public int Priority { get => (int)GetValue(PriorityProperty); set => SetValue(PriorityProperty, value); }
    public int Status { get => (int)GetValue(StatusProperty); set => SetValue(StatusProperty, value); }
    public string? Contact { get => (string)GetValue(ContactProperty); set => SetValue(ContactProperty, value); }
    public string Notes { get => (string)GetValue(NotesProperty); set => SetValue(NotesProperty, value); }
    public bool IsEditing { get => (bool)GetValue(IsEditingProperty); set => SetValue(IsEditingProperty, value); }

    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register("Title", typeof(string), typeof(CallbackItem), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty DeadlineProperty =
        DependencyProperty.Register("Deadline", typeof(DateTime?), typeof(CallbackItem));
    public static readonly DependencyProperty PriorityProperty =
        DependencyProperty.Register("Priority", typeof(int), typeof(CallbackItem), new PropertyMetadata(0));
    public static readonly DependencyProperty StatusProperty =
        DependencyProperty.Register("Status", typeof(int), typeof(CallbackItem), new PropertyMetadata(0));
    public static readonly DependencyProperty ContactProperty =
        DependencyProperty.Register("Contact", typeof(string), typeof(CallbackItem));
    public static readonly DependencyProperty NotesProperty =
        DependencyProperty.Register("Notes", typeof(string), typeof(CallbackItem), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty IsEditingProperty =
        DependencyProperty.Register("IsEditing", typeof(bool), typeof(CallbackItem), new PropertyMetadata(false, OnIsEditingChanged));

    public CallbackItem()
    {
        // With this Type, the base map writes the callback type number, which TicketItem.FromJson
        // reads to build a CallbackItem again.
        Type = TicketType.Callback;
    }

    private static void OnIsEditingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Only a change from true to false saves, so starting an edit sends nothing and finishing
        // one sends the item.
        if (d is CallbackItem callback && (bool)e.OldValue && !(bool)e.NewValue)
        {
            callback.Save();
        }
    }

    /// <summary>
    /// Takes over the callback fields of other (not its IDs); with save the result goes to the server.
    /// </summary>
    public void Update(CallbackItem other, bool save)
    {
        Title = other.Title;
        Deadline = other.Deadline;
        Priority = other.Priority;
        Status = other.Status;
        Contact = other.Contact;
        Notes = other.Notes;

        // Save is not awaited, so Update returns before the server answers and no error reaches
        // the caller.
        if (save) Save();
    }

    private async void Save()
    {
        try
        {
            // Exceptions from the request are caught below. In an async void method they would
            // otherwise go unobserved by any caller.
            await ServerConnection.UpdateItem(Pool, this);
        }
        catch (Exception ex)
        {
            App.LogException(ex, true);
        }
    }

    protected override JSONMap GetJsonMap()
    {
        JSONMap map = base.GetJsonMap();

        map["Title"] = Title;
        // Example: a local 14:30 in a UTC+2 zone is written as "... 12:30". Seconds are dropped,
        // and no deadline is written as a JSON null.
        map["Deadline"] = Deadline.HasValue ? Deadline.Value.ToUniversalTime().ToString("yyyy-MM-dd HH:mm") : JSONObject.Null;
        map["Priority"] = Priority;
        map["Status"] = Status;
        map["Contact"] = Contact;
        map["Notes"] = Notes;

        return map;
    }

    protected override void ReadJson(JSONObject json)
    {
        Title = json["Title"].String;
        // This is the inverse of the writing side. A missing or null Deadline gives null, and
        // anything else is read as UTC and shown in local time.
        Deadline = json.TryGetValue("Deadline", out JSONObject deadline) && !deadline.IsNull ? deadline.DateTimeUTC.ToLocalTime() : null;
        Priority = json["Priority"].Int;
        Status = json["Status"].Int;
        // Contact is optional in the JSON. When the key is missing it becomes null rather than an
        // empty string.
        Contact = json.TryGetValue("Contact", out JSONObject contact) ? contact.String : null;
        Notes = json["Notes"].String;
    }
}
