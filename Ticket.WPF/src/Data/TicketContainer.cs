/*
 * Reads a ticket from JSON into an object with plain IDs and bindable display fields. FromJson
 * maps every key, turns LastActivity into local time, and resolves the user ID through a selector
 * the caller passes in. Optional keys get defaults: FlagColor becomes null, User and Identity
 * become null, and Tags becomes an empty list.
 */
using LORVAREL.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ticket.WPF.Data;

/// <summary>
/// The ticket itself, the container its items name by ID. Number counts the tickets of a pool
/// ([#Number] in mail subjects); Identity is the ID of the person the ticket is with, Tags the
/// pool tags put on it.
/// </summary>
public class TicketContainer : DependencyObject
{
    public int ID { get; set; } = 0;
    public int Pool { get; set; } = 0;
    public int Number { get; set; } = 0;
    /// <summary>
    /// Only the ID is kept here, unlike TicketItem, which resolves its identity to an object.
    /// </summary>
    public int? Identity { get; set; } = null;
    /// <summary>
    /// This is a plain List, so adding or removing tags later does not notify bindings.
    /// </summary>
    public List<TicketTag> Tags { get; set; } = new();

    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public TicketStatus Status { get => (TicketStatus)GetValue(StatusProperty); set => SetValue(StatusProperty, value); }
    public string? FlagColor { get => (string)GetValue(FlagColorProperty); set => SetValue(FlagColorProperty, value); }
    public DateTime LastActivity { get => (DateTime)GetValue(LastActivityProperty); set => SetValue(LastActivityProperty, value); }
    /// <summary>
    /// An object from userSelector. It is null when the key is missing, the value is null, or the
    /// selector finds no user.
    /// </summary>
    public User? User { get => (User)GetValue(UserProperty); set => SetValue(UserProperty, value); }

    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register("Title", typeof(string), typeof(TicketContainer), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty StatusProperty =
        DependencyProperty.Register("Status", typeof(TicketStatus), typeof(TicketContainer), new PropertyMetadata(TicketStatus.Open));
    public static readonly DependencyProperty FlagColorProperty =
        DependencyProperty.Register("FlagColor", typeof(string), typeof(TicketContainer));
    public static readonly DependencyProperty LastActivityProperty =
        DependencyProperty.Register("LastActivity", typeof(DateTime), typeof(TicketContainer), new PropertyMetadata(DateTime.MinValue));
    public static readonly DependencyProperty UserProperty =
        DependencyProperty.Register("User", typeof(User), typeof(TicketContainer));

    /// <summary>
    /// User is read as an ID and looked up through userSelector.
    /// </summary>
    public static TicketContainer FromJson(JSONObject json, Func<int, User?> userSelector)
    {
        // Status is cast from the integer without a check, so a number with no TicketStatus member
        // keeps that raw value.
        return new TicketContainer()
        {
            ID = json["ID"].Int,
            Pool = json["Pool"].Int,
            Number = json["Number"].Int,
            Title = json["Title"].String,
            Status = (TicketStatus)json["Status"].Int,
            FlagColor = json.TryGetValue("FlagColor", out JSONObject flag) ? flag.String : null,
            LastActivity = json["LastActivity"].DateTimeUTC.ToLocalTime(),
            User = json.TryGetValue("User", out JSONObject user) && !user.IsNull ? userSelector(user.Int) : null,
            Identity = json.TryGetValue("Identity", out JSONObject identity) ? identity.IntOrNull : null,
            Tags = json.TryGetValue("Tags", out JSONObject tags) ? tags.Array.Select(TicketTag.FromJson).ToList() : new(),
        };
    }
}
