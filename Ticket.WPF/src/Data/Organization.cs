/*
 * Holds an organization's ID, code and name, with the code and name as dependency properties for
 * binding. It converts to and from a JSON object with the keys ID, Code and Name.
 */
using LORVAREL.Core.Util;
using System;
using System.Windows;

namespace Ticket.WPF.Data;

public class Organization : DependencyObject, IJsonObject
{
    public int ID { get; set; } = 0;
    public string Code { get => (string)GetValue(CodeProperty); set => SetValue(CodeProperty, value); }
    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }

    public static readonly DependencyProperty CodeProperty =
        DependencyProperty.Register("Code", typeof(string), typeof(Organization), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty NameProperty =
        DependencyProperty.Register("Name", typeof(string), typeof(Organization), new PropertyMetadata(string.Empty));

    /// <summary>
    /// Reads all three keys without a presence check; ToJson writes the same keys, so its output
    /// reads back unchanged.
    /// </summary>
    public static Organization FromJson(JSONObject json)
    {
        Organization organization = new()
        {
            ID = json["ID"].Int,
            Code = json["Code"].String,
            Name = json["Name"].String,
        };

        return organization;
    }

    public JSONObject ToJson()
    {
        JSONMap map = new();

        map.Add("ID", ID);
        map.Add("Code", Code);
        map.Add("Name", Name);

        return map.ToJson();
    }
}
