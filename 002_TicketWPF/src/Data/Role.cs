using System.Collections.ObjectModel;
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
}
