/*
 * Shows an error to the user in a draggable window, either built from an exception or from a plain
 * message, with a details area that can be expanded and a button to report the error to the
 * server. The exception constructor fills the dependency properties the XAML binds to.
 * SendIT_Click later reads those same properties, so the report carries exactly what the dialog is
 * showing at that moment. HTMLException and message-only dialogs hide the report button. A failed
 * report keeps the window open and replaces its content with the failure.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LORVAREL.Core.Exceptions;
using Ticket.WPF.Connection;

namespace Ticket.WPF.Dialog
{
    public partial class ErrorDialog : Window
    {
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(nameof(Message), typeof(string), typeof(ErrorDialog), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Details start collapsed; TextBlock_MouseDown is the only code here that toggles them.
        /// </summary>
        public static readonly DependencyProperty ShowDetailsProperty = DependencyProperty.Register(nameof(ShowDetails), typeof(Visibility), typeof(ErrorDialog), new PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty StacktraceProperty = DependencyProperty.Register(nameof(Stacktrace), typeof(string), typeof(ErrorDialog), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty InnerProperty = DependencyProperty.Register(nameof(Inner), typeof(string), typeof(ErrorDialog), new PropertyMetadata(string.Empty));
        /// <summary>
        /// The report button starts visible and is only ever collapsed, never shown again.
        /// </summary>
        public static readonly DependencyProperty ShowITButtonProperty = DependencyProperty.Register(nameof(ShowITButton), typeof(Visibility), typeof(ErrorDialog), new PropertyMetadata(Visibility.Visible));

        public string Message { get => (string)GetValue(MessageProperty); set => SetValue(MessageProperty, value); }
        public Visibility ShowDetails { get => (Visibility)GetValue(ShowDetailsProperty); set => SetValue(ShowDetailsProperty, value); }
        public string Stacktrace { get => (string)GetValue(StacktraceProperty); set => SetValue(StacktraceProperty, value); }
        public string Inner { get => (string)GetValue(InnerProperty); set => SetValue(InnerProperty, value); }
        public Visibility ShowITButton { get => (Visibility)GetValue(ShowITButtonProperty); set => SetValue(ShowITButtonProperty, value); }

        /// <summary>
        /// Set only by the exception constructor; the message-only constructor leaves it null and
        /// collapses the report button instead.
        /// </summary>
        private readonly Exception exception;

        public ErrorDialog(Exception exception)
        {
            this.InitializeComponent();
            this.exception = exception;
            // FileTooShortException gets a fixed message in place of its own text; every other
            // exception shows its Message unchanged.
            this.Message = exception is FileTooShortException ? "Die Datei konnte nicht heruntergeladen werden." : exception.Message;
            // For HTMLException only the button is hidden; Stacktrace and Inner keep their empty
            // defaults.
            if (exception is HTMLException)
            {
                this.ShowITButton = Visibility.Collapsed;
            }
            else
            {
                this.Stacktrace = exception.StackTrace;
                if (exception.InnerException != null)
                {
                    // Only one level of inner exception is shown, as its message and stack trace
                    // separated by a newline.
                    this.Inner = exception.InnerException.Message + "\n" + exception.InnerException.StackTrace;
                }
                if (exception is FileTooShortException e)
                {
                    // The file bytes are decoded as UTF-8 and appended to the stack trace text, so
                    // they are also sent in a report.
                    this.Stacktrace += "\n\nFile: " + Encoding.UTF8.GetString(e.File);
                }
            }
        }

        public ErrorDialog(string message)
        {
            this.InitializeComponent();
            this.Message = message;
            this.ShowITButton = Visibility.Collapsed;
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private async void SendIT_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sends the original exception's type name together with the current texts; the
                // window closes only after the call succeeds.
                await ServerConnection.ReportError(this.exception.GetType().Name, this.Message, this.Stacktrace, this.Inner);
                this.Close();
            }
            catch (ServerException ex)
            {
                // On ServerException the dialog stays open, showing why sending failed; Inner is
                // left as it was, and the button is hidden so the report cannot be sent again.
                this.Message = string.Join('\n', "Fehler konnte nicht gesendet werden!", ex.Message);
                this.Stacktrace = ex.StackTrace;
                this.ShowITButton = Visibility.Collapsed;
            }
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The link text always names what the next click will do, so it reads the opposite of
            // the current state.
            if (e.ChangedButton == MouseButton.Left && sender is TextBlock textBlock)
            {
                if (Equals(this.ShowDetails, Visibility.Collapsed))
                {
                    textBlock.Text = "Weniger anzeigen...";
                    this.ShowDetails = Visibility.Visible;
                }
                else
                {
                    textBlock.Text = "Mehr anzeigen...";
                    this.ShowDetails = Visibility.Collapsed;
                }
            }
        }
    }
}
