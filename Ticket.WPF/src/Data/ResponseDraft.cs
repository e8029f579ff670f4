/*
 * Reads a saved draft from JSON into a bindable object. ID is a plain property, while Content and
 * Created are dependency properties for binding.
 */
using LORVAREL.Core.Util;
using System;
using System.Windows;

namespace Ticket.WPF.Data;

/// <summary>
/// A saved, unsent answer of a ticket; Content is the editor's xhtml.
/// </summary>
public class ResponseDraft : DependencyObject
{
    public int ID { get; set; } = 0;
    public string Content { get => (string)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public DateTime Created { get => (DateTime)GetValue(CreatedProperty); set => SetValue(CreatedProperty, value); }

    public static readonly DependencyProperty ContentProperty =
        DependencyProperty.Register("Content", typeof(string), typeof(ResponseDraft), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty CreatedProperty =
        DependencyProperty.Register("Created", typeof(DateTime), typeof(ResponseDraft), new PropertyMetadata(DateTime.MinValue));

    public static ResponseDraft FromJson(JSONObject json)
    {
        // Created arrives in UTC and is converted to local time for display. A draft that was
        // never set keeps DateTime.MinValue.
        return new ResponseDraft()
        {
            ID = json["ID"].Int,
            Content = json["Content"].String,
            Created = json["Created"].DateTimeUTC.ToLocalTime(),
        };
    }
}
