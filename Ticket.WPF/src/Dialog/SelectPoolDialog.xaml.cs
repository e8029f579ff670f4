/*
 * Shows a draggable dialog that lists pools and reports through DialogResult whether the user
 * confirmed or cancelled. The constructor copies the given pools into an observable collection
 * held by the Pools dependency property, and SelectedPool holds the chosen entry. Confirm closes
 * with true and Cancel with false, which is what ShowDialog returns.
 */
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ticket.WPF.ViewModel;
using Ticket.WPF.Data;

namespace Ticket.WPF.Dialog
{
    /// <summary>
    /// Interaction logic for SelectPoolDialog.xaml
    /// </summary>
    public partial class SelectPoolDialog : Window
    {
        /// <summary>
        /// Being a dependency property lets bindings see when the value changes; the constructor
        /// fills it with a new collection, so adding to it leaves the caller's sequence unchanged.
        /// </summary>
        public ObservableCollection<PoolViewModel> Pools
        {
            get { return (ObservableCollection<PoolViewModel>)GetValue(PoolsProperty); }
            set { SetValue(PoolsProperty, value); }
        }

        public static readonly DependencyProperty PoolsProperty =
            DependencyProperty.Register("Pools", typeof(ObservableCollection<PoolViewModel>), typeof(SelectPoolDialog), new PropertyMetadata(null));


        /// <summary>
        /// No handler in this class writes this, so on confirm it holds whatever value it was last
        /// given, which may still be null.
        /// </summary>
        public PoolViewModel SelectedPool
        {
            get { return (PoolViewModel)GetValue(SelectedPoolProperty); }
            set { SetValue(SelectedPoolProperty, value); }
        }

        public static readonly DependencyProperty SelectedPoolProperty =
            DependencyProperty.Register("SelectedPool", typeof(PoolViewModel), typeof(SelectPoolDialog), new PropertyMetadata(null));

        public SelectPoolDialog(IEnumerable<PoolViewModel> pools)
        {
            InitializeComponent();
            Pools = new ObservableCollection<PoolViewModel>(pools);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Topmost = false;
        }

        private void Border_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only the left button starts a drag, because DragMove works only while the left
            // button is pressed.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left) DragMove();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
