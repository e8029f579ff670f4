using System.Windows;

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
}
