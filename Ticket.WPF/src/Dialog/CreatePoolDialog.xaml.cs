/*
 * Collects the mail server settings for a new Pool. The constructor fills Pool with an empty
 * instance. On Save, the Strato and CustomMailProvider flags choose the path: the first writes
 * fixed IMAP and SMTP hosts and ports into Pool, and the second keeps whatever Pool already holds.
 * Either path closes with a true result. If neither flag is set, Save does nothing and the window
 * stays open, so callers should read Pool only after a true result.
 */
using Ticket.WPF.Data;
using System.Windows;
using System.Windows.Input;

namespace Ticket.WPF.Dialog
{
    /// <summary>
    /// Interaction logic for CreatePoolDialog.xaml
    /// </summary>
    public partial class CreatePoolDialog : Window
    {
        /// <summary>
        /// The registered default is null, so Pool has no value until the constructor assigns one.
        /// </summary>
        public static readonly DependencyProperty PoolProperty = DependencyProperty.Register(nameof(Pool), typeof(Pool), typeof(CreatePoolDialog), new PropertyMetadata()); 
        public Pool Pool
        {
            get => (Pool)GetValue(PoolProperty);
            set => SetValue(PoolProperty, value);
        }


        public static readonly DependencyProperty StratoProperty = DependencyProperty.Register(nameof(Strato), typeof(bool), typeof(CreatePoolDialog), new PropertyMetadata(false));
        public bool Strato
        {
            get => (bool)GetValue(StratoProperty);
            set => SetValue(StratoProperty, value);
        }

        public static readonly DependencyProperty CustomMailProviderProperty = DependencyProperty.Register(nameof(CustomMailProvider), typeof(bool), typeof(CreatePoolDialog), new PropertyMetadata(false));
        public bool CustomMailProvider
        {
            get => (bool)GetValue(CustomMailProviderProperty);
            set => SetValue(CustomMailProviderProperty, value);
        }


        public CreatePoolDialog()
        {
            InitializeComponent();
            // Pool is set here because the default is null, and the preset branch of Save writes
            // to Pool's fields.
            Pool = new Pool();
        }



        /// <summary>
        /// Move drag
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }


        /// <summary>
        /// Apply settings
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // The preset flag is tested first, so if both flags are true the fixed values win.
            if (Strato)
            {
                // These assignments overwrite any host or port already stored in Pool.
                Pool.IMAP_Port = 993;
                Pool.IMAP_Host = "imap.strato.de";

                Pool.SMTP_Port = 587;
                Pool.SMTP_Host = "smtp.strato.de";

                Finish();
            }
            else if (CustomMailProvider)
            {
                Finish();
            }
        }

        /// <summary>
        /// Both save paths share this step, which closes with a true result.
        /// </summary>
        private void Finish()
        {
            DialogResult = true;
            Close();
        }


        /// <summary>
        /// Cancel changes
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // A false result tells the caller to discard Pool, which may already hold partial
            // edits.
            DialogResult = false;
            Close();
        }
    }
}
