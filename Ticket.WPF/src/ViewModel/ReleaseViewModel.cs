/*
 * View model for a release-notes tab: it holds a URL, a fixed tab name and a zero count, and a
 * Close command that hands itself and the command parameter to the callback given at construction.
 */
using System;
using System.Windows;
using Ticket.WPF.Util;

namespace Ticket.WPF.ViewModel
{
    public class ReleaseViewModel : DependencyObject, ITabModel
    {
        #region Dependency Properties
        public static readonly DependencyProperty CloseProperty = DependencyProperty.Register("Close", typeof(FunctionCommand), typeof(ReleaseViewModel));
        #endregion
        #region Properties
        public string Name { get => "Release Notes"; }
        public int Count { get => 0; }
        public FunctionCommand Close { get => (FunctionCommand)GetValue(CloseProperty); set => SetValue(CloseProperty, value); }


        public static readonly DependencyProperty URLProperty = DependencyProperty.Register("URL", typeof(string), typeof(ReleaseViewModel));
        public string URL { get => (string)GetValue(URLProperty); set => SetValue(URLProperty, value); }
        #endregion
        #region Constructors
        public ReleaseViewModel(Action<ReleaseViewModel, object> onClose)
        {
            // The lambda captures this, so the owner's callback learns which tab asked to close
            // without keeping its own reference.
            this.Close = new FunctionCommand(parameter => onClose(this, parameter), null);
            TabBehavior.SetIsClosable(this, true);
        }
        #endregion
    }
}
