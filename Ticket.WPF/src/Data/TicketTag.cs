/*
 * Reads a pool tag from JSON and writes it back. FromJson and ToJson use the same three keys: ID,
 * Pool and Name. ID and Pool are plain properties, and only Name is bindable.
 */
using LORVAREL.Core.Util;
using System.Windows;

namespace Ticket.WPF.Data;

/// <summary>
/// A tag of a pool that can be put on its tickets.
/// </summary>
public class TicketTag : DependencyObject, IJsonObject
{
    public int ID { get; set; } = 0;
    public int Pool { get; set; } = 0;
    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }

    public static readonly DependencyProperty NameProperty =
        DependencyProperty.Register("Name", typeof(string), typeof(TicketTag), new PropertyMetadata(string.Empty));

    /// <summary>
    /// TicketContainer.FromJson uses this for each entry of a ticket's Tags array.
    /// </summary>
    public static TicketTag FromJson(JSONObject json)
    {
        return new TicketTag()
        {
            ID = json["ID"].Int,
            Pool = json["Pool"].Int,
            Name = json["Name"].String,
        };
    }

    /// <summary>
    /// Writes exactly the keys that FromJson reads, so a tag survives the round trip.
    /// </summary>
    public JSONObject ToJson()
    {
        JSONMap map = new();

        map.Add("ID", ID);
        map.Add("Pool", Pool);
        map.Add("Name", Name);

        return map.ToJson();
    }
}
