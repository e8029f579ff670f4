using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using Ticket.WPF.Data;

namespace Ticket.WPF.Converter
{
    /// <summary>
    /// Hands a UserList its own copy of a pool's users: the list adds a new user to its own
    /// collection and to the pool's, which would add it twice to one shared collection.
    /// </summary>
    public class UserListCopyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable<User> users ? new ObservableCollection<User>(users) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
