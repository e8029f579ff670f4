/*
 * Maps ticket kinds to icon resource paths and ticket statuses to integer indices for WPF
 * bindings. TicketIconConverter accepts either a TicketType value or a TicketItem instance and
 * gives both the same pack URI for matching kinds, so a type and an item of that type show one
 * icon. TicketStatusToIndexConverter casts a status to its underlying int and back within a fixed
 * range.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using Ticket.WPF.Data;

namespace Ticket.WPF.Converter
{
    public class TicketIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                // The enum branch is checked before the item branch; any other input, including
                // null, leaves the target unchanged through DoNothing.
                case TicketType type:
                    switch (type)
                    {
                        case TicketType.EMail:
                            return @"pack://application:,,,/Ticket;component/Assets/email.png";
                        case TicketType.File:
                            return @"pack://application:,,,/Ticket;component/Assets/file.png";
                        case TicketType.Comment:
                            return @"pack://application:,,,/Ticket;component/Assets/comment.png";
                        default:
                            return System.Drawing.Brushes.Transparent;
                    }
                // Type patterns match subclasses too, so an item deriving from MailItem gets the
                // mail icon.
                case TicketItem item:
                    switch (item)
                    {
                        case MailItem:
                            return @"pack://application:,,,/Ticket;component/Assets/email.png";
                        case FileItem:
                            return @"pack://application:,,,/Ticket;component/Assets/file.png";
                        case CommentItem:
                            return @"pack://application:,,,/Ticket;component/Assets/comment.png";
                        default:
                            return System.Drawing.Brushes.Transparent;
                    }
                default:
                    return global::System.Windows.Data.Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return global::System.Windows.Data.Binding.DoNothing;
        }
    }
    public class TicketStatusToIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TicketStatus status)
            {
                // Uses the enum's numeric value directly, so the index equals the declared value
                // of the status.
                return (int)status;
            }
            return global::System.Windows.Data.Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only indices 0 to 5 convert back; negative, larger or non-int values leave the
            // source untouched.
            if (value is int index && index >= 0 && index < 6)
            {
                return (TicketStatus)index;
            }
            return global::System.Windows.Data.Binding.DoNothing;
        }
    }
}
