using System;

namespace Ticket.WPF.Data;

/// <summary>
/// One entry of the activity log: when, by whom (a name, empty for the system) and what.
/// </summary>
public record Activity(DateTime Created, string User, string Text);
