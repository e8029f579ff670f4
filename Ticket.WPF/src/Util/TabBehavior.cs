using System.Windows;

namespace Ticket.WPF.Util
{
    /// <summary>
    /// Attached to a tab's view model: a closable tab shows a close button in its header, which
    /// runs the tab's Close command.
    /// </summary>
    public static class TabBehavior
    {
        public static readonly DependencyProperty IsClosableProperty =
            DependencyProperty.RegisterAttached("IsClosable", typeof(bool), typeof(TabBehavior), new PropertyMetadata(false));

        public static bool GetIsClosable(DependencyObject obj) => (bool)obj.GetValue(IsClosableProperty);

        public static void SetIsClosable(DependencyObject obj, bool value) => obj.SetValue(IsClosableProperty, value);
    }
}
