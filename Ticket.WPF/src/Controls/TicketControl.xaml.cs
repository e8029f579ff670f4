using Microsoft.Web.WebView2.Wpf;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using Ticket.WPF.Controls;
using Ticket.WPF.Converter;
using Ticket.WPF.Dialog;
using Ticket.WPF.ViewModel;
using Xceed.Wpf.Toolkit;


namespace Ticket.WPF.Controls {
    /// <summary>
    /// TicketControl
    /// </summary>
    public partial class TicketControl : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// Cached DataContext. Most handlers use it without a null check.
        /// </summary>
        private TicketViewModel model;
        
        /// <summary>
        /// True while the caret is inside an '@' mention in the comment box.
        /// </summary>
        private bool isTagging;
        
        public TicketControl() {
            InitializeComponent();
        }
        
        /// <summary>
        /// Detaching the WebView from the previous model leaves only the current model holding the
        /// browser. Initialize runs once per model, and UpdateBrowser runs on every switch. Errors
        /// are logged because an exception escaping this async void handler would not reach any
        /// caller.
        /// </summary>
        private async void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (e.OldValue is TicketViewModel old) {
                old.WebView = null;
            }
            model = DataContext as TicketViewModel;
            if (model != null) {
                model.WebView = Web;
            }
            Scroller.ScrollToHome();
            try {
                if (model != null && !model.IsInitialized) {
                    await model.Initialize();
                }
                model?.UpdateBrowser();
            } catch (Exception ex) {
                App.LogException(ex, true);
            }
        }
        
        private async void AssignToMe_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            if (sender is FrameworkElement frame && frame.DataContext is Data.User user) {
                await model.SetUser(user);
            }
        }
        
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (model != null) {
                model.UpdateBrowser();
            }
        }
        
        private async void SetStatus_Click(object sender, RoutedEventArgs e) {
            await model.ToggleStatus();
        }
        
        private void OpenOperations_Click(object sender, RoutedEventArgs e) {
            OperationsPopup.IsOpen = true;
        }
        
        /// <summary>
        /// Closing any child popup also closes the operations popup.
        /// </summary>
        private void UserListPopup_Closed(object sender, EventArgs e) {
            OperationsPopup.IsOpen = false;
        }
        
        private async void ShowUserList_Click(object sender, RoutedEventArgs e) {
            // The popup opens before the list refresh, so it shows while users load.
            UserListPopup.IsOpen = true;
            await model.UpdateUserList();
        }
        
        private async void ClearUser_Click(object sender, RoutedEventArgs e) {
            UserListPopup.IsOpen = false;
            await model.SetUser(null);
        }
        
        private async void SetUser_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            UserListPopup.IsOpen = false;
            if (sender is FrameworkElement frame && frame.DataContext is Data.User user) {
                await model.SetUser(user);
            }
        }
        
        private async void AddCallback_Click(object sender, RoutedEventArgs e) {
            // A ticket already in Callback status gets another callback. Otherwise the status is
            // switched to Callback.
            if (model.Root.Status == Data.TicketStatus.Callback) {
                await model.AddCallback();
            } else {
                await model.SetStatus(Data.TicketStatus.Callback, true);
            }
        }
        
        private void ShowDrafts_Click(object sender, RoutedEventArgs e) {
            DraftsPopup.IsOpen = true;
        }
        
        private void DraftsPopup_Closed(object sender, EventArgs e) {
            OperationsPopup.IsOpen = false;
        }
        
        private void Draft_Click(object sender, RoutedEventArgs e) {
            if (sender is FrameworkElement frame && frame.DataContext is Data.ResponseDraft draft) {
                // The draft replaces whatever answer text was there.
                model.Answer = draft.Content;
            }
        }
        
        private async void ShowPoolList_Click(object sender, RoutedEventArgs e) {
            OperationsPopup.IsOpen = false;
            await model.MoveTicket();
        }
        
        private void MovePopup_Closed(object sender, EventArgs e) {
            OperationsPopup.IsOpen = false;
        }
        
        private async void Pool_Click(object sender, RoutedEventArgs e) {
            MovePopup.IsOpen = false;
            if (sender is FrameworkElement frame && frame.DataContext is PoolViewModel pool) {
                await model.MoveTicket(pool, true, null, null);
            }
        }
        
        private void CancelDragDrop_Click(object sender, RoutedEventArgs e) {
            model.IsDragDropping = false;
        }
        
        /// <summary>
        /// The overlay turns on only for file drops. Other drag data leaves it unchanged.
        /// </summary>
        private void Ticket_DragEnter(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                model.IsDragDropping = true;
            }
        }
        
        private void Ticket_DragLeave(object sender, DragEventArgs e) {
            model.IsDragDropping = false;
        }
        
        private void Ticket_DragOver(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                model.IsDragDropping = true;
            }
        }
        
        /// <summary>
        /// Files are added one at a time in the order dropped. An exception stops the remaining
        /// files. The drop overlay is cleared in every case.
        /// </summary>
        private async void Ticket_Drop(object sender, DragEventArgs e) {
            try {
                if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                    e.Effects = DragDropEffects.Copy;
                    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                    foreach (string file in files) {
                        await model.AddAttachment(file);
                    }
                }
            } catch (Exception ex) {
                App.LogException(ex, true);
            } finally {
                model.IsDragDropping = false;
            }
        }
        
        private async void RemoveTag_Click(object sender, RoutedEventArgs e) {
            if (sender is FrameworkElement frame && frame.DataContext is Data.TicketTag tag) {
                await model.RemoveTag(tag);
            }
        }
        
        private void SendButton_MouseEnter(object sender, MouseEventArgs e) {
            model.ShowSendOptions = true;
        }
        
        private void SendOptions_MouseLeave(object sender, MouseEventArgs e) {
            model.ShowSendOptions = false;
        }
        
        private void Response_PreviewKeyDown(object sender, KeyEventArgs e) {
            // AppendResponseEnding runs only for keys outside this list, and it runs before the
            // sender check. The document is reloaded from Answer only when it returns true.
            if (e.Key != Key.Escape && e.Key != Key.Enter && e.Key != Key.Delete
                && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up && e.Key != Key.Down
                && e.Key != Key.LeftShift && e.Key != Key.RightShift
                && e.Key != Key.LeftAlt && e.Key != Key.RightAlt
                && e.Key != Key.LeftCtrl && e.Key != Key.RightCtrl
                && model.AppendResponseEnding()
                && sender is CustomRichtextBox box) {
                box.RTB.Document = CustomRichtextConverter.LoadFromText(model.Answer);
            }
        }
        
        private void ToggleSignature_Click(object sender, RoutedEventArgs e) {
            model.ToggleSignature();
        }
        
        private void EditTarget_Click(object sender, RoutedEventArgs e) {
            model.IsEditingTarget = !model.IsEditingTarget;
        }
        
        private void Target_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Space appends a comma unless the trimmed text already ends with one. The key is not
            // marked handled, so the space itself is still typed after the comma.
            if (sender is System.Windows.Controls.TextBox box && e.Key == Key.Space) {
                if (box.Text?.Trim().LastOrDefault() != ',') {
                    box.Text += ",";
                    box.CaretIndex = box.Text.Length;
                    // Pushes the edited text to the bound source now rather than waiting for the
                    // binding's own trigger.
                    box.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
                }
            }
        }
        
        private async void AddAttachment_Click(object sender, RoutedEventArgs e) {
            await model.AddAttachment();
        }
        
        private void ChangeSignature_Click(object sender, RoutedEventArgs e) {
            model.ChangeSignature();
        }
        
        private async void SendAnswer_Click(object sender, RoutedEventArgs e) {
            try {
                await model.SendAnswer(false);
                // The view scrolls to the top only after a successful send.
                Scroller.ScrollToHome();
            } catch (Exception ex) {
                App.LogException(ex, true);
            }
        }
        
        private async void SaveDraft_Click(object sender, RoutedEventArgs e) {
            try {
                await model.SaveDraft();
            } catch (Exception ex) {
                App.LogException(ex, true);
            }
        }
        
        private async void SendAndClose_Click(object sender, RoutedEventArgs e) {
            try {
                await model.SendAnswer(true);
                Scroller.ScrollToHome();
            } catch (Exception ex) {
                App.LogException(ex, true);
            }
        }
        
        private async void Attachment_Click(object sender, EventArgs e) {
            if (sender is FrameworkElement frame && frame.DataContext is Data.FileItem file) {
                await model.RemoveAttachment(file);
            }
        }
        
        private void CreateComment_Click(object sender, RoutedEventArgs e) {
            OperationsPopup.IsOpen = false;
            model.IsCommenting = true;
        }
        
        private void CancelComment_Click(object sender, RoutedEventArgs e) {
            model.IsCommenting = false;
        }
        
        private async void SendComment_Click(object sender, RoutedEventArgs e) {
            try {
                await model.CreateComment();
            } catch (Exception ex) {
                App.LogException(ex, true);
            }
        }
        
        private async void Comment_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Ctrl+Alt+Q starts tagging only while the text has no '@'. The handlers are attached
            // before the await, so text typed while the user list loads is already tracked.
            if (e.Key == Key.Q && e.KeyboardDevice.Modifiers == (ModifierKeys.Alt | ModifierKeys.Control) && !CommentBox.Text.Contains('@')) {
                isTagging = true;
                CommentTagPopup.IsOpen = true;
                CommentBox.TextChanged += CommentBox_TextChanged;
                CommentBox.SelectionChanged += CommentBox_SelectionChanged;
                await model.UpdateUserList();
                CommentUserList.ItemsSource = model.PoolUsers;
            } else if (e.Key == Key.Escape) {
                CommentTagPopup.IsOpen = false;
            } else if (e.Key == Key.Tab && isTagging) {
                string text = CommentBox.Text;
                int start = text.IndexOf('@') + 1;
                int end = GetEndOfTag(text, start);
                if (start > 0 && start < end && end < text.Length) {
                    string query = text.Substring(start, end - start + 1);
                    Data.User user = model.PoolUsers.FirstOrDefault(x => x.IsHit(query));
                    if (user != null) {
                        SetTaggedUser(user);
                        e.Handled = true;
                    }
                } else {
                    Data.User user = model.PoolUsers.FirstOrDefault();
                    if (user != null) {
                        SetTaggedUser(user);
                    }
                    e.Handled = true;
                }
            }
        }
        
        private void CommentBox_SelectionChanged(object sender, RoutedEventArgs e) {
            System.Windows.Controls.TextBox box = sender as System.Windows.Controls.TextBox;
            int start = box.Text.IndexOf('@');
            int end = GetEndOfTag(box.Text, start);
            int caret = box.CaretIndex;
            bool wasTagging = isTagging;
            // Tagging holds while the caret is between the '@' and one past the end of the tag.
            // The popup reopens only when the caret enters the tag, so after Escape it stays
            // closed while the caret moves inside the tag.
            isTagging = start <= caret && caret - 1 <= end;
            if (!isTagging) {
                CommentTagPopup.IsOpen = false;
            } else if (!wasTagging) {
                CommentTagPopup.IsOpen = true;
            }
        }
        
        private void CommentBox_TextChanged(object sender, TextChangedEventArgs e) {
            System.Windows.Controls.TextBox box = sender as System.Windows.Controls.TextBox;
            string text = box.Text;
            if (text.Contains('@')) {
                if (model.PoolUsers != null) {
                    int start = text.IndexOf('@') + 1;
                    int end = GetEndOfTag(text, start);
                    if (start > 0 && start < end && end < text.Length) {
                        string query = text.Substring(start, end - start + 1);
                        // This is a deferred query, so the list and Count() each evaluate it
                        // against the current PoolUsers.
                        var hits = model.PoolUsers.Where(x => x.IsHit(query));
                        CommentUserList.ItemsSource = hits;
                        CommentTagNotFound.Visibility = hits.Count() == 0 ? Visibility.Visible : Visibility.Collapsed;
                    } else {
                        CommentUserList.ItemsSource = model.PoolUsers;
                        CommentTagNotFound.Visibility = model.PoolUsers.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            } else {
                // Once the '@' is gone, tag tracking stops and TaggedUser is cleared, so a deleted
                // mention is not kept.
                box.TextChanged -= CommentBox_TextChanged;
                box.SelectionChanged -= CommentBox_SelectionChanged;
                isTagging = false;
                CommentTagPopup.IsOpen = false;
                model.TaggedUser = null;
            }
        }
        
        private void TagUser_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            if (sender is FrameworkElement frame && frame.DataContext is Data.User user) {
                SetTaggedUser(user);
            }
        }
        
        private void SetTaggedUser(Data.User user) {
            isTagging = false;
            // TextChanged is detached before Comment is rewritten, so the new text is not filtered
            // again. It is not reattached here.
            CommentBox.TextChanged -= CommentBox_TextChanged;
            CommentTagPopup.IsOpen = false;
            model.TaggedUser = user;
            string text = CommentBox.Text;
            int start = text.IndexOf('@');
            string comment;
            int caret = 0;
            if (start == -1) {
                comment = $"@{user.Firstname}_{user.Lastname}{text}";
            } else {
                int end = GetEndOfTag(text, start);
                string before = text.Substring(0, start);
                string after = end < text.Length ? text.Substring(end + 1, text.Length - 1 - end) : "";
                comment = $"{before}@{user.Firstname}_{user.Lastname}{after}";
                caret = $"{before}@{user.Firstname}_{user.Lastname}".Length;
            }
            // SelectionChanged is detached while the text and caret change, so those moves do not
            // toggle isTagging or the popup. It is attached again afterwards.
            CommentBox.SelectionChanged -= CommentBox_SelectionChanged;
            model.Comment = comment;
            CommentBox.CaretIndex = caret;
            CommentBox.SelectionChanged += CommentBox_SelectionChanged;
        }
        
        private int GetEndOfTag(string text, int offset = 0) {
            if (text.Length > 0 && offset >= 0 && offset < text.Length) {
                for (int i = offset; i < text.Length; i++) {
                    char c = text[i];
                    if (c == ' ' || c == '\n' || c == '\t') {
                        return i - 1;
                    }
                }
            }
            return text.Length - 1;
        }
        
        private void IdentityCreated(object sender, IdentityControl.IdentityCreatedArgs e) {
            model.Pool.IdentityList.Add(e.Identity);
            model.Pool.Identities.Refresh();
        }
        
        private void IdentityControl_IdentitiesMerged(object sender, IdentityControl.IdentitiesMergedArgs e) {
            model.UpdateIdentities(e);
        }
        
        private void IdentityControl_MailClick(object sender, IdentityControl.MailClickArgs e) {
            model.SetTarget(e.Mail.Mail);
        }
        
        private void Identity_Click(object sender, RoutedEventArgs e) {
            if (sender is Hyperlink link && link.DataContext is string target) {
                model.SetTarget(target);
            }
        }
        
        private async void ChangeRecipient_Click(object sender, RoutedEventArgs e) {
            try {
                await model.ChangeIdentity();
            } catch (Exception ex) {
                App.LogException(ex, true);
            }
        }
        
        private async void BrowserAttachment_Click(object sender, EventArgs e) {
            if (sender is FrameworkElement frame && frame.DataContext is Data.FileItem file) {
                await model.ShowMailAttachment(file);
            }
        }
        
        private void SaveHTML_Click(object sender, RoutedEventArgs e) {
            model.SaveMailHTML();
        }
        
        private void TicketItem_ShowMail(object sender, ShowMailArgs e) {
            model.ShowMail(e.Mail);
        }
        
        private void CollapseItem_Click(object sender, RoutedEventArgs e) {
            if (sender is FrameworkElement frame && frame.DataContext is Data.TicketItem item) {
                item.IsCollapsed = !item.IsCollapsed;
            }
        }
        
        private async void MarkItemPrivate_Click(object sender, RoutedEventArgs e) {
            if (sender is FrameworkElement frame && frame.DataContext is Data.TicketItem item) {
                // Any visibility other than Private, Invisible included, becomes Private.
                if (item.Visibility == Data.TicketVisibility.Private) {
                    await model.SetItemVisibility(item, Data.TicketVisibility.Visible);
                } else {
                    await model.SetItemVisibility(item, Data.TicketVisibility.Private);
                }
            }
        }
        
        private async void ForwardMail_Click(object sender, RoutedEventArgs e) {
            if (sender is FrameworkElement frame && frame.DataContext is Data.TicketItem item) {
                await model.Forward(item);
            } else {
                await model.ForwardLatest();
            }
        }
        
        private async void MoveItem_Click(object sender, RoutedEventArgs e) {
            if (sender is FrameworkElement frame && frame.DataContext is Data.TicketItem item) {
                try {
                    App.DialogOpen = true;
                    // With no mail target and no identity, the filter is a single space, because
                    // null concatenates as empty.
                    string filter = item is Data.MailItem mail
                        ? mail.Target
                        : item.Identity?.Firstname + " " + item.Identity?.Lastname;
                    SelectTicketDialog dialog = new SelectTicketDialog(model.Pool.TicketModels) { Searchquery = filter };
                    if (dialog.ShowDialog() == true) {
                        if (dialog.NewTicket) {
                            CreateTicketDialog create = new CreateTicketDialog() {
                                TicketNumber = $"[#{model.Pool.Pool.LastTicket + 1}]",
                                TicketTitle = model.Root.Title,
                                TicketTo = filter
                            };
                            if (create.ShowDialog() == true) {
                                TicketViewModel ticket = await model.Pool.CreateTicket(create.TicketTitle, false);
                                // The new ticket is initialized before its identity and target are
                                // set and before the item is moved into it. Only then is it
                                // selected.
                                await ticket.Initialize();
                                ticket.Identity = model.Pool.IdentityList.FirstOrDefault(x => x.IsHit(filter, true));
                                ticket.SetTarget(create.TicketTo);
                                await model.MoveItem(item, ticket);
                                model.Pool.SelectedTicket = ticket;
                            }
                        } else if (dialog.Ticket != null) {
                            await model.MoveItem(item, dialog.Ticket);
                            model.Pool.SelectedTicket = dialog.Ticket;
                        }
                    }
                } catch (Exception ex) {
                    App.LogException(ex, true);
                } finally {
                    // DialogOpen is cleared whether the dialog was confirmed, cancelled or failed.
                    App.DialogOpen = false;
                }
            }
        }
        
        private async void RemoveItem_Click(object sender, RoutedEventArgs e) {
            if (sender is FrameworkElement frame && frame.DataContext is Data.TicketItem item) {
                App.DialogOpen = true;
                ConfirmDialog dialog = new ConfirmDialog("Inhalt wirklich löschen?");
                if (dialog.ShowDialog() == true) {
                    // Removing sets the item to Invisible instead of deleting it.
                    await model.SetItemVisibility(item, Data.TicketVisibility.Invisible);
                }
                App.DialogOpen = false;
            }
        }
        
        private async void TicketItem_DownloadItem(object sender, DownloadClickArgs e) {
            await model.DownloadFile(e.File);
        }
        
        private async void TicketItem_OpenItem(object sender, OpenItemClickArgs e) {
            if (e.Item is Data.FileItem file) {
                // A file without loaded data is downloaded instead of opened.
                if (file.Data == null) {
                    await model.DownloadFile(file);
                } else {
                    model.OpenItem(file);
                }
            }
        }
        
        private void TemplatePopup_Closed(object sender, EventArgs e) {
            OperationsPopup.IsOpen = false;
        }
        
        private void ShowTemplateOptions_Click(object sender, RoutedEventArgs e) {
            TemplatePopup.IsOpen = true;
        }
        
        private void Template_Click(object sender, RoutedEventArgs e) {
            TemplatePopup.IsOpen = false;
            if (sender is FrameworkElement frame && frame.DataContext is Data.ResponseTemplate template) {
                model.ApplyTemplate(template);
            }
        }
        
        private void TemplateStorno_Click(object sender, RoutedEventArgs e) {
            TemplatePopup.IsOpen = false;
            // A missing identity leaves the name empty in the salutation. The whole answer is
            // replaced by this template.
            string name = model.Identity?.GetSimpleName();
            model.Answer = $"<xhtml><p><run>Sehr geehrte(r) Frau/Herr {name},</run></p><p><run>hiermit bestätigen wir den Eingang Ihrer Stornierung. Schade, dass wir an dieser Stelle nicht zusammenfinden konnten. Dennoch bedanken wir uns für Ihr entgegengebrachtes Vertrauen und hoffen, Ihnen in Zukunft erneut unsere Unterstützung anbieten zu dürfen.</run></p><p><run>Gerne würden wir unseren Service stetig verbessern. Aus diesem Grund würden wir uns sehr darüber freuen, wenn Sie uns mitteilen könnten, was der Grund Ihrer Stornierung war. Inwiefern konnten wir Ihren Erwartungen nicht genügen? Gibt es generell etwas, dass wir verbessern können?</run></p><p><run>Datenschutzhinweis: Ihre Daten werden gemäß unseren Datenschutzbestimmungen gespeichert und nach Ablauf der festgelegten bzw. gesetzlichen Fristen gelöscht bzw. unkenntlich gemacht. Haben Sie weiteres Interesse zu erfahren, wie wir mit Ihren Daten umgehen? Dann schauen Sie sich doch einfach einmal auf unserer Datenschutzerklärung unter dem Link https://www.datenschutz.example/ vorbei.</run></p><p><run>Zauberhafte Grüße</run><br /><run>{model.General.User.Name}</run></p></xhtml>";
        }
        
        private async void FileItem_Click(object sender, EventArgs e) {
            if (sender is FrameworkElement frame && frame.DataContext is Data.FileItem file) {
                await model.ShowTicketFile(file);
            }
        }
    }
}
