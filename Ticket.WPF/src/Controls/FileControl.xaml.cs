/*
 * A WPF control that shows one file attached to a ticket and lets the user copy, save or print it.
 * Left mouse presses are passed on to the host as a Click event. Each action gets the file's bytes
 * through Download, which stores them on the FileItem after the first server request so later
 * actions reuse them. Copy and print write the bytes to a temporary file first, while save-as
 * writes to a path the user picks. Any exception in an action is handed to App.LogException, so
 * none escapes the async void handlers.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Ticket.WPF.Connection;
using Ticket.WPF.Data;
using Ticket.WPF.Util;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.Controls
{
    /// <summary>
    /// Interaktionslogik für FileControl.xaml
    /// </summary>
    public partial class FileControl
    {
        /// <summary>
        /// Raised only for left-button presses; presses of other buttons do not raise it.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Download fetches only while this is set, because the server request needs its pool ID
        /// and root number.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(TicketViewModel), typeof(FileControl), new PropertyMetadata(null));
        public TicketViewModel ViewModel
        {
            get { return (TicketViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        public static readonly DependencyProperty ItemProperty =
            DependencyProperty.Register("Item", typeof(FileItem), typeof(FileControl), new PropertyMetadata(null));
        public FileItem Item
        {
            get { return (FileItem)GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }

        public FileControl()
        {
            InitializeComponent();
        }

        private void FileItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Checking ChangedButton keeps middle and right presses from counting as a click.
            if (e.ChangedButton == MouseButton.Left)
            {
                Click?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the cached bytes when present; otherwise asks the server for them by pool ID,
        /// root number and file ID and stores the result on the item, so the request runs at most
        /// once per successful fetch. If the bytes are still null afterwards, it throws.
        /// </summary>
        async Task<byte[]> Download(FileItem file)
        {
            if (file.Data == null && ViewModel != null)
            {
                file.Data = await ServerConnection.GetFile(ViewModel.Pool.Pool.ID, ViewModel.Root.Number, file.ID);
            }
            return file.Data ?? throw new Exception($"File data null for pool {ViewModel.Pool.Pool.ID}, container {ViewModel.Root.ID}, file {file.ID}");
        }

        async void Copy_Click(object sender, RoutedEventArgs e)
        {
            if (Item != null)
            {
                try
                {
                    var data = await Download(Item);
                    // Putting the ID before the filename gives two attachments that share a
                    // filename different temporary names.
                    var info = TempFile.Create($"{Item.ID}_{Item.Filename}", data);
                    Clipboard.SetFileDropList(new System.Collections.Specialized.StringCollection() { info.FullName });
                }
                catch (Exception ex)
                {
                    App.LogException(ex, true);
                }
            }
        }

        async void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            if (Item != null)
            {
                try
                {
                    // For "report.pdf" this yields ".pdf", so the filter offers "*.pdf" first and
                    // all files second.
                    var ext = Path.GetExtension(Item.Filename);
                    var dialog = new SaveFileDialog()
                    {
                        AddExtension = true,
                        DefaultExt = ext,
                        Filter = $"Datei (*{ext})|*{ext}|Alle Dateien (*.*)|*.*",
                        FileName = Item.Filename,
                        OverwritePrompt = true,
                        ValidateNames = true,
                    };

                    // The flag is cleared in the finally block, so it is reset even if the
                    // download or the write throws.
                    App.DialogOpen = true;
                    if (dialog.ShowDialog() == true)
                    {
                        
                        var path = dialog.FileName;
                        // The dialog's OverwritePrompt has already confirmed replacing an existing
                        // file; it is deleted only once the download has its data.
                        var data = await Download(Item);
                        if (File.Exists(path))
                            File.Delete(path);

                        File.WriteAllBytes(path, data);

                        // The saved file is opened straight away from the path the user chose.
                        TempFile.Open(path);
                    }
                }
                catch (Exception ex)
                {
                    App.LogException(ex, true);
                }
                finally
                {
                    App.DialogOpen = false;
                }
            }
        }


        async void Print_Click(object sender, RoutedEventArgs e)
        {
            if (Item != null)
            {
                try
                {
                    var data = await Download(Item);
                    var info = TempFile.Create($"{Item.ID}_{Item.Filename}", data);
                    // Printing works from a temporary copy named the same way as in Copy_Click.
                    TempFile.Print(info);
                }
                catch (Exception ex)
                {
                    App.LogException(ex, true);
                }
            }

            
        }
    }
}
