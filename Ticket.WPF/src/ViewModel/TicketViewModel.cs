/*
 * Backs the detail view of one ticket. The constructor derives only what the pool list needs from
 * the TicketContainer: the user, identity, tags and pool users. Initialize then fetches the items,
 * drafts and templates and nests attachments under their mails. Tickets.CollectionChanged keeps
 * the Mails and Files lists in step with every change. Most actions call ServerConnection first
 * and change local state only after the call returns. UpdateBrowser shows SelectedMail in the
 * WebView whenever SelectedMail changes, and dialog-driven actions set App.DialogOpen around the
 * dialog and clear it in finally.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using LORVAREL.Core.Util;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Win32;
using Ticket.WPF.Connection;
using Ticket.WPF.Controls;
using Ticket.WPF.Converter;
using Ticket.WPF.Data;
using Ticket.WPF.Dialog;
using Ticket.WPF.Util;

namespace Ticket.WPF.ViewModel
{
    /// <summary>
    /// One ticket of a pool: the ticket itself (Root) as the pool lists it, and once initialized its
    /// items, drafts and templates, the answer being written and the comment being written.
    /// </summary>
    public class TicketViewModel : DependencyObject
    {
        /// <summary>
        /// Font size (pt) of sent answers.
        /// </summary>
        public const int AnswerFontSize = 12;

        #region Dependency Properties
        public static readonly DependencyProperty IdentityProperty = DependencyProperty.Register("Identity", typeof(Identity), typeof(TicketViewModel));
        public static readonly DependencyProperty UserProperty = DependencyProperty.Register("User", typeof(User), typeof(TicketViewModel));
        public static readonly DependencyProperty UsersProperty = DependencyProperty.Register("Users", typeof(ObservableCollection<User>), typeof(TicketViewModel));
        public static readonly DependencyProperty TagsProperty = DependencyProperty.Register("Tags", typeof(ObservableCollection<TicketTag>), typeof(TicketViewModel));
        public static readonly DependencyProperty AvailableTagsProperty = DependencyProperty.Register("AvailableTags", typeof(List<TicketTag>), typeof(TicketViewModel));
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(TicketViewModel), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowUserPopupProperty = DependencyProperty.Register("ShowUserPopup", typeof(bool), typeof(TicketViewModel), new PropertyMetadata(false));
        public static readonly DependencyProperty IsCommentingProperty = DependencyProperty.Register("IsCommenting", typeof(bool), typeof(TicketViewModel), new PropertyMetadata(false));
        public static readonly DependencyProperty IsDragDroppingProperty = DependencyProperty.Register("IsDragDropping", typeof(bool), typeof(TicketViewModel), new PropertyMetadata(false));
        public static readonly DependencyProperty IsEditingTargetProperty = DependencyProperty.Register("IsEditingTarget", typeof(bool), typeof(TicketViewModel), new PropertyMetadata(false));
        public static readonly DependencyProperty IsEditingSignatureProperty = DependencyProperty.Register("IsEditingSignature", typeof(bool), typeof(TicketViewModel), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowSendOptionsProperty = DependencyProperty.Register("ShowSendOptions", typeof(bool), typeof(TicketViewModel), new PropertyMetadata(false));
        /// <summary>
        /// Defaults to true, so the signature goes with an answer unless it is switched off.
        /// </summary>
        public static readonly DependencyProperty UseSignatureProperty = DependencyProperty.Register("UseSignature", typeof(bool), typeof(TicketViewModel), new PropertyMetadata(true));
        public static readonly DependencyProperty SignatureProperty = DependencyProperty.Register("Signature", typeof(string), typeof(TicketViewModel), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Starts empty; AppendResponseEnding fills the answer only while it is blank.
        /// </summary>
        public static readonly DependencyProperty AnswerProperty = DependencyProperty.Register("Answer", typeof(string), typeof(TicketViewModel), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register("Target", typeof(string), typeof(TicketViewModel), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty CommentProperty = DependencyProperty.Register("Comment", typeof(string), typeof(TicketViewModel), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty TaggedUserProperty = DependencyProperty.Register("TaggedUser", typeof(User), typeof(TicketViewModel));
        public static readonly DependencyProperty DraftsProperty = DependencyProperty.Register("Drafts", typeof(ObservableCollection<ResponseDraft>), typeof(TicketViewModel));
        public static readonly DependencyProperty TemplatesProperty = DependencyProperty.Register("Templates", typeof(ObservableCollection<ResponseTemplate>), typeof(TicketViewModel));
        public static readonly DependencyProperty MailsProperty = DependencyProperty.Register("Mails", typeof(List<MailItem>), typeof(TicketViewModel));
        public static readonly DependencyProperty FilesProperty = DependencyProperty.Register("Files", typeof(List<FileItem>), typeof(TicketViewModel));
        public static readonly DependencyProperty TabIndexProperty = DependencyProperty.Register("TabIndex", typeof(int), typeof(TicketViewModel), new PropertyMetadata(0));
        /// <summary>
        /// SelectedMail registers OnSelectedMailChanged, so every assignment that changes it,
        /// including to null, refreshes the browser.
        /// </summary>
        public static readonly DependencyProperty SelectedMailProperty = DependencyProperty.Register("SelectedMail", typeof(MailItem), typeof(TicketViewModel), new PropertyMetadata(null, OnSelectedMailChanged));

        private static void OnSelectedMailChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TicketViewModel ticket) ticket.UpdateBrowser();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The container shared with the pool list; PoolViewModel.LoadUpdates edits its fields in
        /// place while this ticket is selected.
        /// </summary>
        public TicketContainer Root { get; }
        public PoolViewModel Pool { get; }
        public GeneralViewModel General => Pool.General;

        /// <summary>
        /// The person the ticket is with.
        /// </summary>
        public Identity? Identity { get => (Identity)GetValue(IdentityProperty); set => SetValue(IdentityProperty, value); }
        /// <summary>
        /// The user the ticket is assigned to, as Root.User.
        /// </summary>
        public User? User { get => (User)GetValue(UserProperty); set => SetValue(UserProperty, value); }
        /// <summary>
        /// The active users of the pool, filled by UpdateUserList.
        /// </summary>
        public ObservableCollection<User>? Users { get => (ObservableCollection<User>)GetValue(UsersProperty); set => SetValue(UsersProperty, value); }
        /// <summary>
        /// Returns the same collection as Users; as a plain getter it raises no change notification
        /// of its own.
        /// </summary>
        public ObservableCollection<User>? PoolUsers => Users;
        public ObservableCollection<TicketTag> Tags { get => (ObservableCollection<TicketTag>)GetValue(TagsProperty); set => SetValue(TagsProperty, value); }
        /// <summary>
        /// The tags of the pool that are not on the ticket.
        /// </summary>
        public List<TicketTag> AvailableTags { get => (List<TicketTag>)GetValue(AvailableTagsProperty); set => SetValue(AvailableTagsProperty, value); }
        /// <summary>
        /// Every pool of the main view model except this one, worked out again on each read;
        /// MoveTicket offers these as targets.
        /// </summary>
        public IEnumerable<PoolViewModel> OtherPools => App.MainViewModel.Pools.Where(x => x != Pool);

        /// <summary>
        /// False until Initialize first finishes. Initialize uses it to tell the first load from a
        /// reload, and ForwardLatest uses it to load on demand.
        /// </summary>
        public bool IsInitialized { get; private set; }
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
        public bool ShowUserPopup { get => (bool)GetValue(ShowUserPopupProperty); set => SetValue(ShowUserPopupProperty, value); }
        public bool IsCommenting { get => (bool)GetValue(IsCommentingProperty); set => SetValue(IsCommentingProperty, value); }
        public bool IsDragDropping { get => (bool)GetValue(IsDragDroppingProperty); set => SetValue(IsDragDroppingProperty, value); }
        public bool IsEditingTarget { get => (bool)GetValue(IsEditingTargetProperty); set => SetValue(IsEditingTargetProperty, value); }
        public bool IsEditingSignature { get => (bool)GetValue(IsEditingSignatureProperty); set => SetValue(IsEditingSignatureProperty, value); }
        public bool ShowSendOptions { get => (bool)GetValue(ShowSendOptionsProperty); set => SetValue(ShowSendOptionsProperty, value); }

        /// <summary>
        /// The answer in the editor's xhtml, sent to Target (addresses separated by commas) with the
        /// plain-text Signature when UseSignature is set, and with the Attachments.
        /// </summary>
        public string Answer { get => (string)GetValue(AnswerProperty); set => SetValue(AnswerProperty, value); }
        public string Target { get => (string)GetValue(TargetProperty); set => SetValue(TargetProperty, value); }
        public bool UseSignature { get => (bool)GetValue(UseSignatureProperty); set => SetValue(UseSignatureProperty, value); }
        public string Signature { get => (string)GetValue(SignatureProperty); set => SetValue(SignatureProperty, value); }
        public ObservableCollection<FileItem> Attachments { get; } = new ObservableCollection<FileItem>();
        public ObservableCollection<ResponseDraft> Drafts { get => (ObservableCollection<ResponseDraft>)GetValue(DraftsProperty); set => SetValue(DraftsProperty, value); }
        public ObservableCollection<ResponseTemplate> Templates { get => (ObservableCollection<ResponseTemplate>)GetValue(TemplatesProperty); set => SetValue(TemplatesProperty, value); }

        public string Comment { get => (string)GetValue(CommentProperty); set => SetValue(CommentProperty, value); }
        /// <summary>
        /// The user mentioned with @ in the comment.
        /// </summary>
        public User? TaggedUser { get => (User)GetValue(TaggedUserProperty); set => SetValue(TaggedUserProperty, value); }

        /// <summary>
        /// The top-level items, attachments being the ChildItems of their mail; Items shows them
        /// newest first without the removed (Invisible) ones.
        /// </summary>
        public ObservableCollection<TicketItem> Tickets { get; } = new ObservableCollection<TicketItem>();
        /// <summary>
        /// Sorted by Created, newest first, so the position at which AddItem inserts does not
        /// affect the order shown.
        /// </summary>
        public ICollectionView Items { get; }
        public List<MailItem> Mails { get => (List<MailItem>)GetValue(MailsProperty); set => SetValue(MailsProperty, value); }
        /// <summary>
        /// All files of the ticket, attachments included.
        /// </summary>
        public List<FileItem> Files { get => (List<FileItem>)GetValue(FilesProperty); set => SetValue(FilesProperty, value); }
        /// <summary>
        /// Follows Root.LastActivity, which AddItem and SetStatus set to local time.
        /// </summary>
        public DateTime LastResponse => Root.LastActivity;

        /// <summary>
        /// 0 shows SelectedMail in WebView, 1 the items.
        /// </summary>
        public int TabIndex { get => (int)GetValue(TabIndexProperty); set => SetValue(TabIndexProperty, value); }
        public MailItem? SelectedMail { get => (MailItem)GetValue(SelectedMailProperty); set => SetValue(SelectedMailProperty, value); }
        /// <summary>
        /// Null until assigned from outside; UpdateBrowser does nothing while it is null.
        /// </summary>
        public WebView2? WebView { get; set; }
        #endregion

        public TicketViewModel(PoolViewModel pool, TicketContainer root)
        {
            Pool = pool;
            Root = root;
            User = root.User;
            // Looked up in the pool's IdentityList, so the identity is null when the id is not
            // there, for instance if the pool's identities are not yet loaded.
            Identity = pool.IdentityList.FirstOrDefault(x => x.ID == root.Identity);
            // The tags are copied into a new collection, so SetTag and RemoveTag change this list
            // and not root.Tags.
            Tags = new ObservableCollection<TicketTag>(root.Tags);
            UpdateAvailableTags();
            // UpdateUserList completes at once, so not awaiting its task here loses nothing.
            UpdateUserList();

            // Items hides Invisible entries and sorts by creation time, descending.
            ListCollectionView items = new ListCollectionView(Tickets) { Filter = x => x is TicketItem item && item.Visibility != TicketVisibility.Invisible };
            items.SortDescriptions.Add(new SortDescription(nameof(TicketItem.Created), ListSortDirection.Descending));
            Items = items;
            // Mails and Files stay null until the first change to Tickets. Initialize relies on
            // Tickets.Clear raising a Reset, which sets Mails before it is read.
            Tickets.CollectionChanged += (s, e) => UpdateLists();
        }

        private User? FindUser(int id) => General.Users.FirstOrDefault(x => x.ID == id);

        private Identity? FindIdentity(int id) => Pool.IdentityList.FirstOrDefault(x => x.ID == id);

        /// <summary>
        /// Mails holds only top-level mails, newest first. Files walks each item followed by its
        /// children (Prepend puts the item first), so file attachments of mails count as well as
        /// files at the top level.
        /// </summary>
        private void UpdateLists()
        {
            Mails = Tickets.OfType<MailItem>().OrderByDescending(x => x.Created).ToList();
            Files = Tickets.SelectMany(x => x.ChildItems.Prepend(x)).OfType<FileItem>().ToList();
        }

        public void UpdateAvailableTags()
        {
            // Tags are compared by ID, because the pool's tag objects and the ticket's may be
            // different instances.
            AvailableTags = Pool.Tags.Where(x => !Tags.Any(t => t.ID == x.ID)).ToList();
        }

        /// <summary>
        /// Inserted at index 0 to match the newest-first lists. Items sorts by Created whatever the
        /// position, and the ticket's activity time is set to local now.
        /// </summary>
        private void AddItem(TicketItem item)
        {
            Tickets.Insert(0, item);
            Root.LastActivity = DateTime.Now;
        }

        /// <summary>
        /// Loads the items (attachments under their mail), drafts and templates; the newest mail
        /// is shown and answered. A later call reloads them and keeps the shown mail, target and
        /// signature being written.
        /// </summary>
        public async Task Initialize()
        {
            // The server returns a flat list in which Parent is 0 for top-level items and
            // otherwise the ID of the item they belong to.
            List<TicketItem> items = await ServerConnection.GetItems(Pool.Pool.ID, Root.Number, FindUser, FindIdentity);
            Drafts = new ObservableCollection<ResponseDraft>(await ServerConnection.GetDrafts(Pool.Pool.ID, Root.Number));
            Templates = new ObservableCollection<ResponseTemplate>(await ServerConnection.GetTemplates(Pool.Pool.ID));

            // The shown mail's ID is kept before Tickets is cleared, because clearing rebuilds
            // Mails.
            int? shown = SelectedMail?.ID;
            Tickets.Clear();
            // Only one level is built: an item is attached only to a top-level parent. Children
            // are added before the parent joins Tickets, so UpdateLists already sees them in
            // Files. For example, items 1 (Parent 0), 2 (Parent 1) and 3 (Parent 0) give Tickets
            // [1 with child 2, 3].
            foreach (TicketItem item in items.Where(x => x.Parent == 0))
            {
                foreach (TicketItem child in items.Where(x => x.Parent == item.ID)) item.ChildItems.Add(child);
                Tickets.Add(item);
            }

            // On a reload the same mail is shown again by ID, or none if it is gone. On the first
            // load the newest mail is shown, since Mails is sorted newest first.
            SelectedMail = IsInitialized ? Mails.FirstOrDefault(x => x.ID == shown) : Mails.FirstOrDefault();
            if (!IsInitialized)
            {
                // The target is the shown mail's Target, else the identity's first address, else
                // empty. Both this and the signature are set only on the first load, so a reload
                // from LoadUpdates keeps what the user has typed.
                Target = SelectedMail?.Target ?? Identity?.Mail.FirstOrDefault()?.Mail ?? string.Empty;
                // The ticket's own copy of the pool's working signature; edits made here do not
                // reach the pool.
                Signature = Pool.Signature;
            }
            await UpdateUserList();
            IsInitialized = true;
        }

        #region Status, user, tags
        /// <summary>
        /// With interactive, setting the status to Callback also asks for the callback to make.
        /// </summary>
        public async Task SetStatus(TicketStatus status, bool interactive)
        {
            await ServerConnection.SetStatus(Pool.Pool.ID, Root.Number, status);
            Root.Status = status;
            Root.LastActivity = DateTime.Now;

            // The callback dialog opens only for interactive calls, so SendAnswer closing a ticket
            // never prompts.
            if (interactive && status == TicketStatus.Callback)
            {
                await AddCallback();
            }
        }

        /// <summary>
        /// Closes an open ticket and opens a closed one.
        /// </summary>
        public Task ToggleStatus()
            => SetStatus(Root.Status == TicketStatus.Closed ? TicketStatus.Open : TicketStatus.Closed, true);

        public Task UpdateUserList()
        {
            // Only activated pool users are offered, as a new collection on each call so that the
            // binding is notified.
            Users = new ObservableCollection<User>(Pool.Users.Where(x => x.IsActivated));
            return Task.CompletedTask;
        }

        /// <summary>
        /// null leaves the ticket to nobody.
        /// </summary>
        public async Task SetUser(User? user)
        {
            // A null user sends a null id, which removes the assignment.
            await ServerConnection.SetTicketUser(Pool.Pool.ID, Root.Number, user?.ID);
            Root.User = user;
            User = user;
        }

        public async Task SetTag(TicketTag tag)
        {
            await ServerConnection.SetTicketTag(Pool.Pool.ID, Root.Number, tag.ID);
            Tags.Add(tag);
            UpdateAvailableTags();
        }

        public async Task RemoveTag(TicketTag tag)
        {
            await ServerConnection.RemoveTicketTag(Pool.Pool.ID, Root.Number, tag.ID);
            // The entry is found by ID because the tag passed in may come from the pool and not
            // from this list; First throws if no tag with that ID is on the ticket.
            Tags.Remove(Tags.First(x => x.ID == tag.ID));
            UpdateAvailableTags();
        }

        public async Task AddCallback()
        {
            try
            {
                App.DialogOpen = true;
                // The dialog is prefilled with the identity's simple name as the contact.
                CallbackDialog dialog = new CallbackDialog(new CallbackItem() { Contact = Identity?.GetSimpleName() });
                if (dialog.ShowDialog() == true)
                {
                    // The deadline is parsed from the dialog text with the current culture; text
                    // that cannot be parsed gives no deadline, and a blank contact is stored as
                    // null.
                    CallbackItem callback = new CallbackItem()
                    {
                        Pool = Pool.Pool.ID,
                        Container = Root.ID,
                        Created = DateTime.Now,
                        User = General.User,
                        Identity = Identity,
                        Deadline = DateTime.TryParse(dialog.When, out DateTime when) ? when : null,
                        Title = dialog.Topic,
                        Priority = dialog.Priority,
                        Status = dialog.Status,
                        Contact = string.IsNullOrWhiteSpace(dialog.Contact) ? null : dialog.Contact,
                        Notes = dialog.Notes,
                    };
                    await ServerConnection.CreateItem(Pool.Pool.ID, Root.Number, callback);
                    // Added to the local lists only after CreateItem returns.
                    AddItem(callback);
                }
            }
            finally
            {
                App.DialogOpen = false;
            }
        }
        #endregion

        #region Answer
        /// <summary>
        /// Puts the greeting and the user's name into an empty answer, above which the user writes;
        /// true when the answer was changed.
        /// </summary>
        public bool AppendResponseEnding()
        {
            // A non-blank answer is left untouched and false is returned.
            if (!string.IsNullOrWhiteSpace(Answer)) return false;

            // The user name is escaped so that a character such as '&' or '<' cannot break the
            // xhtml; "A&B" becomes "A&amp;B". The first paragraph holds a single space and gives
            // the user a place to type above the greeting.
            Answer = $"<xhtml><p><run> </run></p><p><run>Zauberhafte Grüße</run><br /><run>{System.Security.SecurityElement.Escape(General.User.Name)}</run></p></xhtml>";
            return true;
        }

        public void ApplyTemplate(ResponseTemplate template)
        {
            // Replaces the whole answer, including anything already written.
            Answer = template.Content;
        }

        public void ToggleSignature()
        {
            UseSignature = !UseSignature;
        }

        /// <summary>
        /// Shows or hides the signature for editing; the change holds for this ticket's answers.
        /// </summary>
        public void ChangeSignature()
        {
            // Toggles only the editing state; the edited Signature belongs to this ticket and is
            // not saved to the pool.
            IsEditingSignature = !IsEditingSignature;
        }

        public void SetTarget(string target)
        {
            Target = target;
        }

        /// <summary>
        /// Lets the user pick the person the ticket is with; the answer goes to the person's first
        /// mail address.
        /// </summary>
        public async Task ChangeIdentity()
        {
            try
            {
                App.DialogOpen = true;
                // The dialog starts with the current Target as its address.
                IdentityDialog dialog = new IdentityDialog(Pool.IdentityList) { MailAddress = Target };
                if (dialog.ShowDialog() == true && dialog.Identity != null)
                {
                    // The server is told first; the identity and container change only after that
                    // call returns.
                    await ServerConnection.SetTicketIdentity(Pool.Pool.ID, Root.Number, dialog.Identity.ID);
                    Identity = dialog.Identity;
                    Root.Identity = dialog.Identity.ID;
                    // Target changes only when the new identity has an address; otherwise the old
                    // target stays.
                    if (Identity.Mail.Count > 0) SetTarget(Identity.Mail[0].Mail);
                }
            }
            finally
            {
                App.DialogOpen = false;
            }
        }

        public void UpdateIdentities(IdentityControl.IdentitiesMergedArgs args)
        {
            // This ticket's identity is replaced first, then the pool updates its lists and all of
            // its other tickets.
            if (Identity?.ID == args.Source.ID) Identity = args.Target;
            Pool.UpdateIdentities(args);
        }

        public async Task AddAttachment()
        {
            // Several files can be picked; they are read one after another, in the dialog's order.
            OpenFileDialog dialog = new OpenFileDialog() { Title = "Anhang hinzufügen", Filter = "Alle Dateien (*.*)|*.*", Multiselect = true };
            if (dialog.ShowDialog() == true)
            {
                foreach (string file in dialog.FileNames)
                {
                    await AddAttachment(file);
                }
            }
        }

        public async Task AddAttachment(string path)
        {
            // The whole file is read into memory, and only its name, without the folder, is kept.
            Attachments.Add(new FileItem() { Filename = Path.GetFileName(path), Data = await File.ReadAllBytesAsync(path) });
        }

        /// <summary>
        /// Returns a completed task so that it has the same shape as the other asynchronous
        /// actions.
        /// </summary>
        public Task RemoveAttachment(FileItem file)
        {
            Attachments.Remove(file);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Creates the answer as mail with its attachments, sends it and, with close, closes the
        /// ticket. The subject carries the ticket number so replies find the ticket.
        /// </summary>
        public async Task SendAnswer(bool close)
        {
            // Only a blank target is rejected; the addresses themselves are not checked.
            if (string.IsNullOrWhiteSpace(Target))
            {
                new ErrorDialog("Gib mindestens einen Empfänger an.").ShowDialog();
                return;
            }

            string signature = UseSignature ? Signature : string.Empty;
            // The plain-text body is the text of the rendered FlowDocument, which drops all
            // formatting.
            FlowDocument document = CustomRichtextConverter.LoadFromText(Answer);
            string plain = new TextRange(document.ContentStart, document.ContentEnd).Text;
            // For example ticket 1234 titled "Drucker" gives the subject "[#1234] Drucker". The
            // plain body gets the signature after a line break only when one is used, and the HTML
            // signature is encoded the way SaveDefaultSignature does it.
            MailItem mail = new MailItem()
            {
                Pool = Pool.Pool.ID,
                Container = Root.ID,
                Created = DateTime.Now,
                IsOutgoing = true,
                User = General.User,
                Identity = Identity,
                Type = TicketType.EMail,
                Subject = $"[#{Root.Number}] {Root.Title}",
                From = Pool.Pool.Login,
                To = Target,
                Plain = string.IsNullOrWhiteSpace(signature) ? plain : plain + "\n" + signature,
                HTML = CustomRichtextConverter.ToHtml(Answer, AnswerFontSize,
                    string.IsNullOrWhiteSpace(signature) ? string.Empty : "<p>" + WebUtility.HtmlEncode(signature).Replace("\r\n", "\n").Replace("\n", "<br />") + "</p>"),
            };
            // mail.ID is read only after CreateItem returns, both for the attachments' Parent and
            // for SendItem.
            await ServerConnection.CreateItem(Pool.Pool.ID, Root.Number, mail);

            foreach (FileItem attachment in Attachments)
            {
                attachment.Pool = Pool.Pool.ID;
                attachment.Parent = mail.ID;
                attachment.Container = Root.ID;
                attachment.Created = DateTime.Now;
                attachment.IsOutgoing = true;
                attachment.User = General.User;
                attachment.Identity = Identity;
                await ServerConnection.CreateItem(Pool.Pool.ID, Root.Number, attachment);
                mail.ChildItems.Add(attachment);
            }

            // The mail is sent only after every attachment has been created under it.
            await ServerConnection.SendItem(Pool.Pool.ID, Root.Number, mail.ID);

            // The sent mail is shown, and the answer and attachments are cleared only once sending
            // has succeeded.
            AddItem(mail);
            SelectedMail = mail;
            Answer = string.Empty;
            Attachments.Clear();

            if (close)
            {
                // Closing passes interactive false, so no callback dialog appears after sending.
                await SetStatus(TicketStatus.Closed, false);
            }
        }

        public async Task SaveDraft()
        {
            // The new draft goes to the top of the list.
            Drafts.Insert(0, await ServerConnection.CreateDraft(Pool.Pool.ID, Root.Number, Answer));
        }

        public async Task CreateComment()
        {
            // A blank comment is ignored.
            if (string.IsNullOrWhiteSpace(Comment)) return;

            CommentItem comment = new CommentItem()
            {
                Pool = Pool.Pool.ID,
                Container = Root.ID,
                Created = DateTime.Now,
                User = General.User,
                Identity = Identity,
                Comment = Comment,
                TaggedUser = TaggedUser?.ID,
            };
            // The comment and the tagged user are cleared only after the server has stored the
            // item.
            await ServerConnection.CreateItem(Pool.Pool.ID, Root.Number, comment);

            AddItem(comment);
            Comment = string.Empty;
            TaggedUser = null;
            IsCommenting = false;
        }
        #endregion

        #region Moving and forwarding
        public async Task MoveTicket()
        {
            try
            {
                App.DialogOpen = true;
                // The dialog offers every other pool as a target.
                MoveTicketDialog dialog = new MoveTicketDialog(Root.Title, OtherPools);
                if (dialog.ShowDialog() == true && dialog.Pool != null)
                {
                    // A null title keeps the ticket's title.
                    await MoveTicket(dialog.Pool, dialog.CloseTicket, dialog.Comment, null);
                }
            }
            finally
            {
                App.DialogOpen = false;
            }
        }

        /// <summary>
        /// Moves the ticket into pool, where it shows with the pool's next update; title null keeps
        /// the title.
        /// </summary>
        public async Task MoveTicket(PoolViewModel pool, bool close, string? comment, string? title)
        {
            await ServerConnection.MoveTicket(Pool.Pool.ID, Root.Number, pool.Pool.ID, close, comment, title);
            // The ticket leaves this pool's list. The target pool shows it at once only if it is
            // initialized; otherwise it arrives with that pool's first load.
            Pool.TicketModels?.Remove(this);
            if (pool.IsInitialized) await pool.LoadUpdates();
        }

        public async Task MoveItem(TicketItem item, TicketViewModel target)
        {
            // The item moves from this ticket's lists to the target's, and AddItem also updates
            // the target's activity time.
            await ServerConnection.MoveItem(Pool.Pool.ID, Root.Number, item.ID, target.Root.Number);
            Tickets.Remove(item);
            item.Container = target.Root.ID;
            target.AddItem(item);
        }

        public async Task Forward(TicketItem item)
        {
            if (item is MailItem mail)
            {
                try
                {
                    App.DialogOpen = true;
                    // The subject is prefilled with "WG: " in front of the original subject.
                    ForwardDialog dialog = new ForwardDialog() { Subject = $"WG: {mail.Subject}" };
                    if (dialog.ShowDialog() == true)
                    {
                        JSONObject sent = await ServerConnection.ForwardItem(Pool.Pool.ID, Root.Number, mail.ID, dialog.To, dialog.CC, dialog.BCC, dialog.Subject, dialog.Message);
                        // The forwarded mail comes back from the server as JSON and is turned into
                        // an item with the same resolvers used for loading.
                        AddItem(TicketItem.FromJson(sent, FindUser, FindIdentity));
                    }
                }
                finally
                {
                    App.DialogOpen = false;
                }
            }
        }

        public async Task ForwardLatest()
        {
            // The ticket is loaded on demand so that Mails exists; its first entry is the newest
            // mail.
            if (!IsInitialized) await Initialize();
            MailItem? latest = Mails.FirstOrDefault();
            if (latest != null) await Forward(latest);
        }
        #endregion

        #region Items
        /// <summary>
        /// Private items stay for the team only, Invisible ones are removed from the ticket.
        /// </summary>
        public async Task SetItemVisibility(TicketItem item, TicketVisibility visibility)
        {
            await ServerConnection.SetItemVisibility(Pool.Pool.ID, Root.Number, item.ID, visibility);
            item.Visibility = visibility;
            // The view is refreshed so that an item made Invisible disappears and a restored one
            // comes back.
            Items.Refresh();
        }

        /// <summary>
        /// Loads the file's bytes on first use and opens it.
        /// </summary>
        public async Task DownloadFile(FileItem file)
        {
            // The bytes are fetched only when the file has none, and they stay cached on the file
            // for later opens.
            file.Data ??= await ServerConnection.GetFile(Pool.Pool.ID, Root.Number, file.ID);
            OpenItem(file);
        }

        public void OpenItem(FileItem file)
        {
            // The ID in front of the name keeps files with the same name from different items
            // apart.
            TempFile.CreateAndOpen($"{file.ID}_{file.Filename}", file.Data);
        }

        public Task ShowTicketFile(FileItem file) => DownloadFile(file);

        public Task ShowMailAttachment(FileItem file) => DownloadFile(file);

        /// <summary>
        /// Opens the mail's HTML in the system browser.
        /// </summary>
        public void ShowMail(MailItem mail)
        {
            if (!string.IsNullOrWhiteSpace(mail.HTML))
            {
                // The file name is made of the first 20 characters of the subject; "Angebot für
                // Projekt Neubau" gives "Angebot für Projekt .html". Mails without HTML are not
                // opened.
                TempFile.CreateAndOpen(mail.Subject.Substring(0, Math.Min(20, mail.Subject.Length)) + ".html", System.Text.Encoding.UTF8.GetBytes(mail.HTML));
            }
        }

        /// <summary>
        /// Saves the shown mail's HTML to a file the user picks.
        /// </summary>
        public void SaveMailHTML()
        {
            if (SelectedMail != null)
            {
                try
                {
                    App.DialogOpen = true;
                    // The full subject is offered as the file name, and overwriting an existing
                    // file asks for confirmation.
                    SaveFileDialog dialog = new SaveFileDialog() { DefaultExt = ".html", Filter = "HTML (*.html)|*.html", FileName = SelectedMail.Subject + ".html", OverwritePrompt = true };
                    if (dialog.ShowDialog() == true)
                    {
                        File.WriteAllText(dialog.FileName, SelectedMail.HTML);
                    }
                }
                finally
                {
                    App.DialogOpen = false;
                }
            }
        }

        /// <summary>
        /// Shows the selected mail in WebView while its tab is open; a mail without HTML shows as
        /// its plain text, no mail as an empty page.
        /// </summary>
        public void UpdateBrowser()
        {
            // Runs only while a WebView is assigned and the mail tab is shown.
            if (WebView != null && TabIndex == 0)
            {
                // No mail gives an empty page. A mail without HTML shows its encoded plain text in
                // a pre block that wraps long lines. Otherwise the mail's own HTML is shown.
                WebUtils.SetMailHTML(WebView, SelectedMail == null ? string.Empty : string.IsNullOrWhiteSpace(SelectedMail.HTML)
                    ? $"<html><head><meta charset=\"utf-8\"></head><body><pre style=\"white-space: pre-wrap;\">{WebUtility.HtmlEncode(SelectedMail.Plain)}</pre></body></html>"
                    : SelectedMail.HTML);
            }
        }
        #endregion
    }
}
