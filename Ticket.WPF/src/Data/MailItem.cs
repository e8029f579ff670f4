/*
 * Extends TicketItem with the fields of an e-mail message, held as dependency properties for
 * binding. The GetJsonMap and ReadJson overrides add these fields to the JSON that the base class
 * produces and reads. CleanPlain tidies the plain-text body in place.
 */
using LORVAREL.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ticket.WPF.Data;

public class MailItem : TicketItem
{
    public int? ServerID { get; set; } = null;
    /// <summary>
    /// Gives the other party of the message: the To line for outgoing mail and the sender for
    /// incoming mail, chosen by the inherited IsOutgoing.
    /// </summary>
    public string Target => IsOutgoing ? To : From;

    public DateTime? Sent { get => (DateTime?)GetValue(SentProperty); set => SetValue(SentProperty, value); }
    public string From { get => (string)GetValue(FromProperty); set => SetValue(FromProperty, value); }
    public string To { get => (string)GetValue(ToProperty); set => SetValue(ToProperty, value); }
    public string CC { get => (string)GetValue(CCProperty); set => SetValue(CCProperty, value); }
    public string BCC { get => (string)GetValue(BCCProperty); set => SetValue(BCCProperty, value); }
    public string Subject { get => (string)GetValue(SubjectProperty); set => SetValue(SubjectProperty, value); }
    public string Plain { get => (string)GetValue(PlainProperty); set => SetValue(PlainProperty, value); }
    public string HTML { get => (string)GetValue(HTMLProperty); set => SetValue(HTMLProperty, value); }
    public bool ShowHeader { get => (bool)GetValue(ShowHeaderProperty); set => SetValue(ShowHeaderProperty, value); }

    public static readonly DependencyProperty SentProperty =
        DependencyProperty.Register("Sent", typeof(DateTime?), typeof(MailItem));
    public static readonly DependencyProperty FromProperty =
        DependencyProperty.Register("From", typeof(string), typeof(MailItem), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty ToProperty =
        DependencyProperty.Register("To", typeof(string), typeof(MailItem), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty CCProperty =
        DependencyProperty.Register("CC", typeof(string), typeof(MailItem), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty BCCProperty =
        DependencyProperty.Register("BCC", typeof(string), typeof(MailItem), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty SubjectProperty =
        DependencyProperty.Register("Subject", typeof(string), typeof(MailItem), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty PlainProperty =
        DependencyProperty.Register("Plain", typeof(string), typeof(MailItem), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty HTMLProperty =
        DependencyProperty.Register("HTML", typeof(string), typeof(MailItem), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty ShowHeaderProperty =
        DependencyProperty.Register("ShowHeader", typeof(bool), typeof(MailItem), new PropertyMetadata(false));

    /// <summary>
    /// Adds the mail fields to the base map; ShowHeader is not written. Sent is stored in UTC with
    /// minute precision, so a local 14:35:20 at UTC+2 is written as 12:35 and its seconds are lost.
    /// </summary>
    protected override JSONMap GetJsonMap()
    {
        JSONMap map = base.GetJsonMap();

        map["ServerID"] = ServerID.HasValue ? ServerID.GetValueOrDefault() : null;
        map["Sent"] = Sent.HasValue ? Sent.Value.ToUniversalTime().ToString("yyyy-MM-dd HH:mm") : null;
        map["From"] = From;
        map["To"] = To;
        map["CC"] = CC;
        map["BCC"] = BCC;
        map["Subject"] = Subject;
        map["Plain"] = Plain;
        map["HTML"] = HTML;

        return map;
    }

    /// <summary>
    /// ServerID and Sent may be absent or null, and are then read as null. Sent is read through
    /// DateTimeUTC and converted to local time, so a value written by GetJsonMap comes back with
    /// zero seconds. The remaining string fields are read without a presence check.
    /// </summary>
    protected override void ReadJson(JSONObject json)
    {
        ServerID = json.TryGetValue("ServerID", out JSONObject serverId) ? serverId.IntOrNull : null;
        Sent = json.TryGetValue("Sent", out JSONObject sent) && !sent.IsNull ? sent.DateTimeUTC.ToLocalTime() : null;
        From = json["From"].String;
        To = json["To"].String;
        CC = json["CC"].String;
        BCC = json["BCC"].String;
        Subject = json["Subject"].String;
        Plain = json["Plain"].String;
        HTML = json["HTML"].String;
    }

    /// <summary>
    /// Collapses each run of blank or whitespace-only lines to its first line and drops blank lines
    /// at the start. For example, "\n\na\n\n \nb" splits into "", "", "a", "", " ", "b", and the
    /// two leading blanks and the " " are skipped, giving "a\n\nb". A trailing run keeps one blank
    /// line, and a null body becomes an empty string.
    /// </summary>
    public void CleanPlain()
    {
        if (Plain == null) Plain = string.Empty;
        else
        {
            List<string> keywords = new()
            {
                "-- \n",
                "--\n",
                "____",
                "----",
                "___________________________________________________",
                "-----Original Message-----",
                "-----Ursprüngliche Nachricht-----",
                "Von:",
                "Gesendet:",
                "An:",
                "Betreff:",
            };

            List<string> lines = new();
            // Splits on "\n" only, so with "\r\n" line ends each line keeps its "\r". A line
            // holding only "\r" still counts as whitespace-only.
            string[] orgLines = Plain.Split("\n");

            foreach (string orgLine in orgLines)
            {
                if (string.IsNullOrWhiteSpace(orgLine))
                {
                    string? last = lines.LastOrDefault();
                    if (last == null || string.IsNullOrWhiteSpace(last)) continue;
                }
                lines.Add(orgLine);
            }

            Plain = string.Join("\n", lines);
        }
    }
}
