/*
 * Turns a permission between a bindable object and JSON. FromJson reads the name and the flag, and
 * ToJson writes the same two keys back, so an object sent and read again keeps both fields.
 */
using System.Windows;
using LORVAREL.Core.Util;

namespace Ticket.WPF.Data;

/// <summary>
/// A permission by name, and whether it is granted.
/// </summary>
public class Permission : DependencyObject
{
    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }
    public bool HasPermission { get => (bool)GetValue(HasPermissionProperty); set => SetValue(HasPermissionProperty, value); }

    public static readonly DependencyProperty NameProperty =
        DependencyProperty.Register("Name", typeof(string), typeof(Permission), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty HasPermissionProperty =
        DependencyProperty.Register("HasPermission", typeof(bool), typeof(Permission), new PropertyMetadata(false));

    /// <summary>
    /// {"Name": "...", "HasPermission": true}; a missing HasPermission means not granted.
    /// </summary>
    public static Permission FromJson(JSONObject json)
    {
        // HasPermission is true only when the key is present and its value reads as true. A
        // missing key gives false.
        return new Permission
        {
            Name = json["Name"].String,
            HasPermission = json.TryGetValue("HasPermission", out var has) && has.Bool
        };
    }

    /// <summary>
    /// HasPermission is always written, so a false value goes out as false rather than being left
    /// out.
    /// </summary>
    public JSONObject ToJson()
    {
        return new JSONMap
        {
            { "Name", Name },
            { "HasPermission", HasPermission }
        }.ToJson();
    }
}
