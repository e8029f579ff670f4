using LORVAREL.Core.Util;
using System.Windows;

namespace Ticket.WPF.Data;

/// <summary>
/// A file of a ticket, on its own or as a mail's attachment (Parent). Data holds the bytes once
/// they are loaded or picked; they travel apart from the item's JSON.
/// </summary>
public class FileItem : TicketItem
{
    public string Filename { get => (string)GetValue(FilenameProperty); set => SetValue(FilenameProperty, value); }
    public byte[]? Data { get; set; } = null;

    public static readonly DependencyProperty FilenameProperty =
        DependencyProperty.Register("Filename", typeof(string), typeof(FileItem), new PropertyMetadata(string.Empty));

    public FileItem()
    {
        Type = TicketType.File;
    }

    protected override JSONMap GetJsonMap()
    {
        JSONMap map = base.GetJsonMap();

        map["Filename"] = Filename;

        return map;
    }

    protected override void ReadJson(JSONObject json)
    {
        Filename = json["Filename"].String;
    }
}
