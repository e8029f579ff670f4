using System.Collections.ObjectModel;
using System.Linq;
using LORVAREL.Core.Util;
using System.Windows;

namespace Ticket.WPF.Data;

/// <summary>
/// A named set of permissions that is given to users of a pool.
/// </summary>
public class Role : DependencyObject
{
    public int ID { get; set; } = 0;
    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }
    public ObservableCollection<Permission> Permissions { get; set; } = new();

    public static readonly DependencyProperty NameProperty =
        DependencyProperty.Register("Name", typeof(string), typeof(Role), new PropertyMetadata(string.Empty));

    /// <summary>
    /// {"ID": 1, "Name": "...", "Permissions": [{"Name": "...", "HasPermission": true}, ...]}; the
    /// permission list may be absent.
    /// </summary>
    public static Role FromJson(JSONObject json)
    {
        return new Role
        {
            ID = json["ID"].Int,
            Name = json["Name"].String,
            Permissions = json.TryGetValue("Permissions", out var p) && !p.IsNull
                ? new ObservableCollection<Permission>(p.Array.Select(Permission.FromJson))
                : new ObservableCollection<Permission>()
        };
    }

    public JSONObject ToJson()
    {
        return new JSONMap
        {
            { "ID", ID },
            { "Name", Name },
            { "Permissions", JSON.Array(Permissions.Select(x => x.ToJson()).ToArray()) }
        }.ToJson();
    }
}
