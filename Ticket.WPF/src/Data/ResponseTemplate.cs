/*
 * Reads a pool's response template from JSON. Name and Content are bindable, and ID is a plain
 * property.
 */
using LORVAREL.Core.Util;
using System.Windows;

namespace Ticket.WPF.Data;

/// <summary>
/// A ready answer of a pool; Content is xhtml as the editor writes it.
/// </summary>
public class ResponseTemplate : DependencyObject
{
    public int ID { get; set; } = 0;
    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }
    public string Content { get => (string)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

    public static readonly DependencyProperty NameProperty =
        DependencyProperty.Register("Name", typeof(string), typeof(ResponseTemplate), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty ContentProperty =
        DependencyProperty.Register("Content", typeof(string), typeof(ResponseTemplate), new PropertyMetadata(string.Empty));

    public static ResponseTemplate FromJson(JSONObject json)
    {
        // Content stays as the editor's xhtml. It is turned into a document or HTML only later, by
        // the converter.
        return new ResponseTemplate()
        {
            ID = json["ID"].Int,
            Name = json["Name"].String,
            Content = json["Content"].String,
        };
    }
}
