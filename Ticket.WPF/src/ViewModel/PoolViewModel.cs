/*
 * Presents one pool of tickets as a tab. The constructor keeps only the pool record; Initialize
 * fetches users, identities, tags and the first ticket page from ServerConnection, and only then
 * sets IsInitialized. LoadMoreTickets grows the list page by page, using the number already held
 * as the offset. LoadUpdates patches the list with changes since lastUpdate. The three filter
 * properties drive a filter on the default collection view of TicketModels, which is re-run
 * whenever one of them changes. Tag and pool edits call the server first and change the local
 * collections afterwards; the in/out box is paged separately and its request can be cancelled.
 */
using LORVAREL.Core.Exceptions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Ticket.WPF.Connection;
using Ticket.WPF.Controls;
using Ticket.WPF.Data;
using Ticket.WPF.Dialog;
using Ticket.WPF.Util;

namespace Ticket.WPF.ViewModel
{
    /// <summary>
    /// A pool as a tab: its tickets (loaded page by page and refreshed with LoadUpdates), users,
    /// identities, tags, settings and in/out box. Initialize loads it the first time it is used.
    /// </summary>
    public class PoolViewModel : DependencyObject, ITabModel
    {
        /// <summary>
        /// Tickets and mails per request.
        /// </summary>
        private const int PageSize = 50;

        #region Dependency Properties
        /// <summary>
        /// The shared view model whose Users list is used to resolve user ids for this pool and its
        /// tickets.
        /// </summary>
        public static readonly DependencyProperty GeneralProperty = DependencyProperty.Register("General", typeof(GeneralViewModel), typeof(PoolViewModel));
        public static readonly DependencyProperty PoolProperty = DependencyProperty.Register("Pool", typeof(Pool), typeof(PoolViewModel));
        /// <summary>
        /// Replaced as a whole by Initialize rather than refilled, so the change reaches bindings
        /// and TicketViewModel.UpdateUserList.
        /// </summary>
        public static readonly DependencyProperty UsersProperty = DependencyProperty.Register("Users", typeof(ObservableCollection<User>), typeof(PoolViewModel));
        public static readonly DependencyProperty TicketModelsProperty = DependencyProperty.Register("TicketModels", typeof(ObservableCollection<TicketViewModel>), typeof(PoolViewModel));
        public static readonly DependencyProperty SelectedTicketProperty = DependencyProperty.Register("SelectedTicket", typeof(TicketViewModel), typeof(PoolViewModel));
        public static readonly DependencyProperty SelectedIdentityProperty = DependencyProperty.Register("SelectedIdentity", typeof(Identity), typeof(PoolViewModel));
        public static readonly DependencyProperty PageIndexProperty = DependencyProperty.Register("PageIndex", typeof(int), typeof(PoolViewModel), new PropertyMetadata(0));
        public static readonly DependencyProperty ShowFilterProperty = DependencyProperty.Register("ShowFilter", typeof(bool), typeof(PoolViewModel), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowPasswordProperty = DependencyProperty.Register("ShowPassword", typeof(bool), typeof(PoolViewModel), new PropertyMetadata(false));
        public static readonly DependencyProperty SignatureProperty = DependencyProperty.Register("Signature", typeof(string), typeof(PoolViewModel), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty NewTagNameProperty = DependencyProperty.Register("NewTagName", typeof(string), typeof(PoolViewModel), new PropertyMetadata(string.Empty));
        /// <summary>
        /// FilterQuery, FilterAssigned and FilterShowClosed all register OnFilterChanged, so
        /// editing any one of them re-filters the ticket list at once.
        /// </summary>
        public static readonly DependencyProperty FilterQueryProperty = DependencyProperty.Register("FilterQuery", typeof(string), typeof(PoolViewModel), new PropertyMetadata(string.Empty, OnFilterChanged));
        public static readonly DependencyProperty FilterAssignedProperty = DependencyProperty.Register("FilterAssigned", typeof(bool), typeof(PoolViewModel), new PropertyMetadata(false, OnFilterChanged));
        public static readonly DependencyProperty FilterShowClosedProperty = DependencyProperty.Register("FilterShowClosed", typeof(bool), typeof(PoolViewModel), new PropertyMetadata(false, OnFilterChanged));

        /// <summary>
        /// Before Initialize TicketModels is null and there is nothing to filter. Afterwards
        /// GetDefaultView returns the same view that Initialize gave FilterTicket, so Refresh runs
        /// FilterTicket again on every ticket.
        /// </summary>
        private static void OnFilterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PoolViewModel pool && pool.TicketModels != null)
            {
                CollectionViewSource.GetDefaultView(pool.TicketModels).Refresh();
            }
        }
        #endregion
        #region Properties
        public GeneralViewModel General { get => (GeneralViewModel)GetValue(GeneralProperty); set => SetValue(GeneralProperty, value); }
        public Pool Pool { get => (Pool)GetValue(PoolProperty); set => SetValue(PoolProperty, value); }
        public ObservableCollection<User> Users { get => (ObservableCollection<User>)GetValue(UsersProperty); set => SetValue(UsersProperty, value); }

        /// <summary>
        /// Null until Initialize has run. The lists bound to it show only the tickets that pass
        /// the filter.
        /// </summary>
        public ObservableCollection<TicketViewModel> TicketModels { get => (ObservableCollection<TicketViewModel>)GetValue(TicketModelsProperty); set => SetValue(TicketModelsProperty, value); }
        public TicketViewModel SelectedTicket { get => (TicketViewModel)GetValue(SelectedTicketProperty); set => SetValue(SelectedTicketProperty, value); }
        /// <summary>
        /// A plain property, not a dependency property, so setting it raises no change
        /// notification.
        /// </summary>
        public IEnumerable<TicketViewModel> TicketSelection { get; set; }
        public Identity SelectedIdentity { get => (Identity)GetValue(SelectedIdentityProperty); set => SetValue(SelectedIdentityProperty, value); }
        public int PageIndex { get => (int)GetValue(PageIndexProperty); set => SetValue(PageIndexProperty, value); }
        public bool ShowFilter { get => (bool)GetValue(ShowFilterProperty); set => SetValue(ShowFilterProperty, value); }
        public bool ShowPassword { get => (bool)GetValue(ShowPasswordProperty); set => SetValue(ShowPasswordProperty, value); }

        /// <summary>
        /// The signature of answers from this pool; it starts as the pool's default signature.
        /// </summary>
        public string Signature { get => (string)GetValue(SignatureProperty); set => SetValue(SignatureProperty, value); }
        public string NewTagName { get => (string)GetValue(NewTagNameProperty); set => SetValue(NewTagNameProperty, value); }
        public string FilterQuery { get => (string)GetValue(FilterQueryProperty); set => SetValue(FilterQueryProperty, value); }
        public bool FilterAssigned { get => (bool)GetValue(FilterAssignedProperty); set => SetValue(FilterAssignedProperty, value); }
        public bool FilterShowClosed { get => (bool)GetValue(FilterShowClosedProperty); set => SetValue(FilterShowClosedProperty, value); }

        public ObservableCollection<Identity> IdentityList { get; } = new ObservableCollection<Identity>();
        /// <summary>
        /// A sorted view over IdentityList, so additions and removals there show up in it;
        /// UpdateIdentities refreshes it after a merge so the sort is applied again.
        /// </summary>
        public ICollectionView Identities { get; }
        public ObservableCollection<Identity> IssueTrackers { get; } = new ObservableCollection<Identity>();
        public ObservableCollection<TicketTag> Tags { get; } = new ObservableCollection<TicketTag>();
        public ObservableCollection<MailItem> InOutItems { get; } = new ObservableCollection<MailItem>();

        /// <summary>
        /// Set only at the very end of Initialize, so a failure part-way leaves it false.
        /// MainViewModel.ShowPool then calls Initialize again, and MainViewModel.Update skips the
        /// pool.
        /// </summary>
        public bool IsInitialized { get; private set; }

        public string Name { get => Pool.Name; }
        /// <summary>
        /// Before Initialize this uses the server's Pool.OpenTickets. After it, it counts only the
        /// loaded tickets whose status is below Closed, that is, the pages fetched so far.
        /// </summary>
        public int Count { get => TicketModels?.Count(x => x.Root.Status < TicketStatus.Closed) ?? Pool.OpenTickets; }

        /// <summary>
        /// True while a page request is in flight, so repeated LoadMoreTickets calls during that
        /// time return at once.
        /// </summary>
        private bool loadingTickets;
        /// <summary>
        /// Set once a page comes back shorter than PageSize; further LoadMoreTickets calls then do
        /// nothing until Initialize resets it.
        /// </summary>
        private bool allTicketsLoaded;
        /// <summary>
        /// UTC time sent to GetTicketUpdates as the start of the next window of changes.
        /// </summary>
        private DateTime lastUpdate;
        /// <summary>
        /// Non-null while a mail page is loading; it serves both as the busy flag and as the handle
        /// CancelInOutLoading cancels.
        /// </summary>
        private CancellationTokenSource inOutLoading;
        private bool allInOutLoaded;
        #endregion
        #region Constructors
        public PoolViewModel(GeneralViewModel general, Pool pool)
        {
            General = general;
            Pool = pool;
            Users = new ObservableCollection<User>();
            // The identities are sorted by IdentitySort through the view; IdentityList itself
            // keeps the server's order.
            Identities = new ListCollectionView(IdentityList) { CustomSort = new IdentitySort() };
        }
        #endregion
        #region Methods
        /// <summary>
        /// Loads the pool's users, identities, tags and the first page of tickets.
        /// </summary>
        public async Task Initialize()
        {
            // The server returns user ids only. They are matched against General.Users, so the
            // pool shares the same User instances, and ids without a match there are left out.
            // ToList keeps Contains from re-enumerating the server result for every user.
            var userIds = (await ServerConnection.GetPoolUsers(Pool.ID)).ToList();
            Users = new ObservableCollection<User>(General.Users.Where(x => userIds.Contains(x.ID)));

            // The lists are cleared first, so running Initialize again after a failure does not
            // add the identities twice.
            IdentityList.Clear();
            IssueTrackers.Clear();
            foreach (Identity identity in await ServerConnection.GetIdentities(Pool.ID))
            {
                IdentityList.Add(identity);
                // IssueTrackers is the subset of IdentityList whose flag is set; AddIssueTracker
                // and RemoveIssueTracker keep it in step later.
                if (identity.IsIssueTracker)
                    IssueTrackers.Add(identity);
            }

            Tags.Clear();
            foreach (TicketTag tag in await ServerConnection.GetTags(Pool.ID))
            {
                Tags.Add(tag);
            }

            // The working signature falls back to the pool default on every Initialize, which
            // drops unsaved edits.
            Signature = Pool.DefaultSignaturePlain;

            // The timestamp is taken before the first page is requested, so a change made while it
            // loads falls into the next LoadUpdates window; LoadUpdates replaces an entry it
            // already holds, so seeing a ticket twice is harmless.
            lastUpdate = DateTime.UtcNow;
            allTicketsLoaded = false;
            // A fresh collection with allTicketsLoaded reset is needed, because LoadMoreTickets
            // returns early while TicketModels is null or everything is marked as loaded.
            TicketModels = new ObservableCollection<TicketViewModel>();
            // The filter is set on the default view, so every control bound directly to
            // TicketModels shares it.
            CollectionViewSource.GetDefaultView(TicketModels).Filter = FilterTicket;
            await LoadMoreTickets();

            IsInitialized = true;
        }

        /// <summary>
        /// Passed to ServerConnection to turn user ids into User objects; it returns null for an id
        /// not in General.Users.
        /// </summary>
        private User FindUser(int id) => General.Users.FirstOrDefault(x => x.ID == id);

        private Identity FindIdentity(int id) => IdentityList.FirstOrDefault(x => x.ID == id);

        /// <summary>
        /// Rejects closed tickets unless FilterShowClosed is set, because statuses from Closed
        /// upward count as closed. With FilterAssigned, an unassigned ticket is also rejected,
        /// since its null id never equals the user's. The query then decides alone. For example "
        /// #42 " is trimmed to "#42", which matches a title containing "#42" or ticket number 42
        /// once the '#' is stripped.
        /// </summary>
        private bool FilterTicket(object obj)
        {
            if (obj is not TicketViewModel ticket)
                return false;
            if (!FilterShowClosed && ticket.Root.Status >= TicketStatus.Closed)
                return false;
            if (FilterAssigned && ticket.Root.User?.ID != General.User.ID)
                return false;
            if (!string.IsNullOrWhiteSpace(FilterQuery))
                return ticket.Root.Title.Contains(FilterQuery.Trim(), StringComparison.OrdinalIgnoreCase)
                    || ticket.Root.Number.ToString() == FilterQuery.Trim().TrimStart('#');
            return true;
        }

        /// <summary>
        /// Appends the next page of tickets, newest activity first, until the server has no more.
        /// </summary>
        public async Task LoadMoreTickets()
        {
            // Stops overlapping calls, calls after the last page, and calls before Initialize.
            if (loadingTickets || allTicketsLoaded || TicketModels == null)
                return;
            loadingTickets = true;
            try
            {
                // The offset is the number of tickets held, for example 100 after two pages, so
                // the request asks for tickets 100 to 149. LoadUpdates and CreateTicket also add
                // to that count, so a page can repeat tickets already listed; the ID check below
                // skips them.
                var tickets = (await ServerConnection.GetTickets(Pool.ID, TicketModels.Count, PageSize, FindUser)).ToList();
                foreach (var root in tickets)
                {
                    if (!TicketModels.Any(x => x.Root.ID == root.ID))
                        TicketModels.Add(new TicketViewModel(this, root));
                }
                // A page of 37 means the end has been reached. A full page of 50 allows one more
                // request, which may come back empty and then sets the flag.
                allTicketsLoaded = tickets.Count < PageSize;
            }
            finally
            {
                // Reset in finally so that a failed request, whose exception goes on to the
                // caller, does not block all later pages.
                loadingTickets = false;
            }
        }

        /// <summary>
        /// Loads the tickets changed since the last load: new ones go to the top, changed ones
        /// replace their entry, and the opened ticket is reloaded in place.
        /// </summary>
        public async Task LoadUpdates()
        {
            if (TicketModels == null)
                return;
            // The window starts at the previous call's time. lastUpdate moves to now before the
            // request, so changes arriving during the request fall into the next window.
            DateTime since = lastUpdate;
            lastUpdate = DateTime.UtcNow;
            foreach (var root in await ServerConnection.GetTicketUpdates(Pool.ID, since, FindUser))
            {
                TicketViewModel existing = TicketModels.FirstOrDefault(x => x.Root.ID == root.ID);
                if (existing == null)
                {
                    // A ticket not yet listed is put at the top.
                    TicketModels.Insert(0, new TicketViewModel(this, root));
                }
                else if (existing == SelectedTicket)
                {
                    // The selected ticket is updated in place rather than replaced. SelectedTicket
                    // keeps pointing at the same object, along with its answer, comment and
                    // attachments. Its Initialize call then reloads the items and keeps the mail
                    // being shown.
                    existing.Root.Title = root.Title;
                    existing.Root.Status = root.Status;
                    existing.Root.FlagColor = root.FlagColor;
                    existing.Root.LastActivity = root.LastActivity;
                    // Both the container and the bound User property are set, because the
                    // constructor copies User only once.
                    existing.Root.User = existing.User = root.User;
                    await existing.Initialize();
                }
                else
                {
                    // Any other ticket gets a fresh view model at the same index, which works out
                    // its identity, tags and users again from the new container.
                    TicketModels[TicketModels.IndexOf(existing)] = new TicketViewModel(this, root);
                }
            }
        }

        /// <summary>
        /// Creates a ticket at the top of the list; with initialize the new ticket is also opened.
        /// </summary>
        public async Task<TicketViewModel> CreateTicket(string title, bool initialize)
        {
            var root = await ServerConnection.CreateTicket(Pool.ID, title, FindUser);
            // The pool's last ticket number follows the ticket the server just created.
            Pool.LastTicket = root.Number;
            TicketViewModel ticket = new TicketViewModel(this, root);
            // Before Initialize the ticket is created on the server but not listed, because
            // TicketModels is still null.
            TicketModels?.Insert(0, ticket);
            if (initialize)
            {
                // This only sets SelectedTicket; Initialize is not called on the new ticket here.
                SelectedTicket = ticket;
            }
            return ticket;
        }

        /// <summary>
        /// After a merge the source identity is gone: it leaves the lists, and tickets of it now
        /// belong to the target.
        /// </summary>
        public void UpdateIdentities(IdentityControl.IdentitiesMergedArgs args)
        {
            // The source is removed by reference from both lists; Remove does nothing for a list
            // that does not hold it.
            IdentityList.Remove(args.Source);
            IssueTrackers.Remove(args.Source);
            foreach (TicketViewModel ticket in TicketModels ?? Enumerable.Empty<TicketViewModel>())
            {
                // Tickets are compared by ID because they may hold a different Identity instance
                // than the one in args.
                if (ticket.Identity?.ID == args.Source.ID)
                    ticket.Identity = args.Target;
            }
            Identities.Refresh();
        }

        #region Tags
        public async Task CreateTag()
        {
            // A blank name is ignored; otherwise the name is trimmed, and the box is cleared only
            // after the server accepted the tag.
            if (string.IsNullOrWhiteSpace(NewTagName))
                return;
            try
            {
                Tags.Add(await ServerConnection.CreateTag(Pool.ID, NewTagName.Trim()));
                NewTagName = string.Empty;
            }
            catch (ServerException ex)
            {
                // Only ServerException is caught here; any other exception goes on to the caller.
                App.LogException(ex, true);
            }
        }

        /// <summary>
        /// Renames the tag to the name typed into the new-tag box.
        /// </summary>
        public async Task EditTag(TicketTag tag)
        {
            // The new-tag box also supplies the new name, and a blank box does nothing. The local
            // tag is renamed only after UpdateTag succeeds.
            if (string.IsNullOrWhiteSpace(NewTagName))
                return;
            try
            {
                string name = NewTagName.Trim();
                await ServerConnection.UpdateTag(Pool.ID, tag.ID, name);
                tag.Name = name;
                NewTagName = string.Empty;
            }
            catch (ServerException ex)
            {
                App.LogException(ex, true);
            }
        }

        public async Task DeleteTag(TicketTag tag)
        {
            try
            {
                // The tag is deleted only after the user confirms, and it leaves Tags only after
                // the server call returns.
                if (new YesNoDialog($"Tag \"{tag.Name}\" löschen?").ShowDialog() == true)
                {
                    await ServerConnection.DeleteTag(Pool.ID, tag.ID);
                    Tags.Remove(tag);
                }
            }
            catch (ServerException ex)
            {
                App.LogException(ex, true);
            }
        }
        #endregion

        #region Settings
        /// <summary>
        /// Picks an identity of the pool and marks it as issue tracker.
        /// </summary>
        public async Task AddIssueTracker()
        {
            try
            {
                App.DialogOpen = true;
                // The dialog offers only identities that are not yet issue trackers. The flag is
                // set before UpdateIdentity because that call sends the identity with the flag.
                IdentityDialog dialog = new IdentityDialog(IdentityList.Where(x => !x.IsIssueTracker));
                if (dialog.ShowDialog() == true && dialog.Identity != null)
                {
                    dialog.Identity.IsIssueTracker = true;
                    await ServerConnection.UpdateIdentity(Pool.ID, dialog.Identity);
                    IssueTrackers.Add(dialog.Identity);
                }
            }
            catch (ServerException ex)
            {
                App.LogException(ex, true);
            }
            finally
            {
                // Cleared in finally, so the flag drops even when the dialog or the server call
                // throws.
                App.DialogOpen = false;
            }
        }

        public async Task RemoveIssueTracker(Identity identity)
        {
            try
            {
                // The flag is cleared before the call because UpdateIdentity sends the identity as
                // it is.
                identity.IsIssueTracker = false;
                await ServerConnection.UpdateIdentity(Pool.ID, identity);
                IssueTrackers.Remove(identity);
            }
            catch (ServerException ex)
            {
                App.LogException(ex, true);
            }
        }

        /// <summary>
        /// Throws away edits to the working signature and takes up the saved default again.
        /// </summary>
        public void UseDefaultSignature()
        {
            Signature = Pool.DefaultSignaturePlain;
        }

        /// <summary>
        /// Stores the signature as the pool's default, as plain text and as HTML.
        /// </summary>
        public async Task SaveDefaultSignature()
        {
            Pool.DefaultSignaturePlain = Signature;
            // CRLF is folded to LF before each LF becomes a break, so a Windows line ends as one
            // <br /> and not as a stray "\r" followed by <br />. For example "A & B\r\nC" becomes
            // "A &amp; B<br />C".
            Pool.DefaultSignatureHTML = WebUtility.HtmlEncode(Signature).Replace("\r\n", "\n").Replace("\n", "<br />");
            // Saving goes through SavePool, so a ServerException is logged there instead of
            // reaching the caller.
            await SavePool();
        }

        public async Task SavePool()
        {
            try
            {
                await ServerConnection.UpdatePool(Pool);
                // Cleared only after a successful save.
                ShowPassword = false;
            }
            catch (ServerException ex)
            {
                App.LogException(ex, true);
            }
        }
        #endregion

        #region In/Out box
        /// <summary>
        /// Appends the next page of the pool's sent and received mails, newest first.
        /// </summary>
        public async Task LoadInOutMore()
        {
            // A non-null inOutLoading means a page is already loading, so a second call returns
            // instead of fetching the same offset twice.
            if (inOutLoading != null || allInOutLoaded)
                return;
            inOutLoading = new CancellationTokenSource();
            try
            {
                // The offset is the number of mails held, and the token lets CancelInOutLoading
                // stop the request.
                var mails = (await ServerConnection.GetPoolMails(Pool.ID, InOutItems.Count, PageSize, FindUser, FindIdentity, inOutLoading.Token)).ToList();
                foreach (MailItem mail in mails)
                {
                    InOutItems.Add(mail);
                }
                // The same short-page rule as for tickets: fewer than 50 mails means the last
                // page.
                allInOutLoaded = mails.Count < PageSize;
            }
            catch (Exception ex)
            {
                // Every failure, cancellation included, is passed to App.LogException with true
                // and is not rethrown.
                App.LogException(ex, true);
            }
            finally
            {
                // Cleared in finally so the next call can start after success, failure or
                // cancellation.
                inOutLoading = null;
            }
        }

        public void CancelInOutLoading()
        {
            // Does nothing when no page is loading.
            inOutLoading?.Cancel();
        }
        #endregion
        #endregion
    }
}
