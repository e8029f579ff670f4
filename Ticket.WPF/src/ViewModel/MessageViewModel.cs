/*
 * Builds and sends an outgoing message from a SendMessageHandler, exposing everything as
 * dependency properties for WPF binding. The constructor takes the sender identity, subject,
 * attachments and body from the handler, then picks a pool. Setting Pool runs PoolChanged, which
 * ranks the pool's identities against the sender and may set Match. Setting Match runs
 * MatchChanged, which fills the old/new data choosers and the recipient line. TrySendMail must run
 * first: it validates, stores the identity through MigrateIdentity and either sends into a new
 * ticket or keeps identity and HTML in fields so CreateTicket or UseExistingTicket can finish the
 * send.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.Win32;
using Ticket.WPF.Connection;
using Ticket.WPF.Connection.IPC;
using Ticket.WPF.Data;
using Ticket.WPF.Dialog;
using Ticket.WPF.Util;

namespace Ticket.WPF.ViewModel
{
    public class MessageViewModel : DependencyObject
    {
        /// <summary>
        /// Wraps an identity mail address with an IsSelected flag so the user can tick which
        /// addresses are kept when the identity is saved.
        /// </summary>
        public class MailChooser : Identity.IdentityMail
        {
            public static readonly DependencyProperty IsSelectedProperty =
                DependencyProperty.Register("IsSelected", typeof(bool), typeof(MailChooser), new PropertyMetadata(false));

            public bool IsSelected
            {
                get { return (bool)GetValue(IsSelectedProperty); }
                set { SetValue(IsSelectedProperty, value); }
            }

            /// <summary>
            /// Copies ID, owner and address into a new chooser object, so changing IsSelected here
            /// never touches the source entry's flag.
            /// </summary>
            public MailChooser(Identity.IdentityMail mail, bool isSelected = false)
            {
                ID = mail.ID;
                Identity = mail.Identity;
                Mail = mail.Mail;
                IsSelected = isSelected;
            }
        }

        /// <summary>
        /// Same pattern as MailChooser, but for an identity's other entries, keyed by Entry instead
        /// of Mail.
        /// </summary>
        public class OtherChooser : Identity.IdentityOther
        {
            public static readonly DependencyProperty IsSelectedProperty =
                DependencyProperty.Register("IsSelected", typeof(bool), typeof(OtherChooser), new PropertyMetadata(false));

            public bool IsSelected
            {
                get { return (bool)GetValue(IsSelectedProperty); }
                set { SetValue(IsSelectedProperty, value); }
            }

            public OtherChooser(Identity.IdentityOther other, bool isSelected = false)
            {
                ID = other.ID;
                Identity = other.Identity;
                Entry = other.Entry;
                IsSelected = isSelected;
            }
        }

        public static readonly DependencyProperty GeneralProperty =
            DependencyProperty.Register("General",
                                        typeof(GeneralViewModel), typeof(MessageViewModel),
                                        new PropertyMetadata(null));
        public GeneralViewModel General
        {
            get { return (GeneralViewModel)GetValue(GeneralProperty); }
            set { SetValue(GeneralProperty, value); }
        }
        public static readonly DependencyProperty MainProperty =
            DependencyProperty.Register("Main",
                                        typeof(MainViewModel), typeof(MessageViewModel),
                                        new PropertyMetadata(null));
        public MainViewModel Main
        {
            get { return (MainViewModel)GetValue(MainProperty); }
            set { SetValue(MainProperty, value); }
        }
        public static readonly DependencyProperty HandlerProperty =
            DependencyProperty.Register("Handler",
                                        typeof(SendMessageHandler), typeof(MessageViewModel),
                                        new PropertyMetadata(null));
        public SendMessageHandler Handler
        {
            get { return (SendMessageHandler)GetValue(HandlerProperty); }
            set { SetValue(HandlerProperty, value); }
        }
        /// <summary>
        /// True while TrySendMail or SendMail is working; both reset it in finally blocks, so it
        /// also clears on early returns and exceptions.
        /// </summary>
        public static readonly DependencyProperty IsSendingProperty =
            DependencyProperty.Register("IsSending",
                                        typeof(bool), typeof(MessageViewModel),
                                        new PropertyMetadata(false));
        public bool IsSending
        {
            get { return (bool)GetValue(IsSendingProperty); }
            set { SetValue(IsSendingProperty, value); }
        }
        public static readonly DependencyProperty ShowSendOptionsProperty =
            DependencyProperty.Register("ShowSendOptions",
                                        typeof(bool), typeof(MessageViewModel),
                                        new PropertyMetadata(false));
        public bool ShowSendOptions
        {
            get { return (bool)GetValue(ShowSendOptionsProperty); }
            set { SetValue(ShowSendOptionsProperty, value); }
        }

        #region Pool
        /// <summary>
        /// Changing this runs PoolChanged, which needs Handler and NewIdentity to be set already;
        /// the constructor sets both before it assigns a pool.
        /// </summary>
        public static readonly DependencyProperty PoolProperty =
            DependencyProperty.Register("Pool",
                                        typeof(PoolViewModel), typeof(MessageViewModel),
                                        new PropertyMetadata(null, PoolChanged));
        public PoolViewModel? Pool
        {
            get { return (PoolViewModel?)GetValue(PoolProperty); }
            set { SetValue(PoolProperty, value); }
        }
        /// <summary>
        /// Property-changed callbacks cannot be awaited, so this is fire-and-forget: the Pool
        /// setter returns before the pool is initialized and the matches are ready. The instance
        /// method catches and logs its own exceptions.
        /// </summary>
        private static async void PoolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MessageViewModel vm)
            {
                await vm.PoolChanged();
            }
        }

        /// <summary>
        /// Holt den Identitätsabgleich im aktuellen Pool und übernimmt ihn rein ins Modell.
        /// </summary>
        private async Task PoolChanged()
        {
            try
            {
                // Setting Match to null also triggers MatchChanged if it held a value, which
                // clears the old data lists and resets To and CC from the handler.
                if (Pool == null)
                {
                    Match = null;
                    Matches = null;
                }
                else
                {
                    // The pool's identity list is used right below, so it has to be loaded first.
                    if (!Pool.IsInitialized)
                    {
                        await Pool.Initialize();
                    }
                    // Stamped before matching so that, if NewIdentity is later created on the
                    // server, SynchronizeIdentity sends it to this pool.
                    NewIdentity.Pool = Pool.Pool.ID;

                    // The result is used as a list: its Count property, LINQ counts and Insert are
                    // all applied to it. Lower MatchQuality values rank as closer matches here,
                    // and -1 marks the placeholder that stands for the sender's own new identity.
                    var matches = Handler.GetMatchingIdentities(Pool.IdentityList);
                    // No candidate at all: the only choice offered is the new identity, and it is
                    // selected right away.
                    if (matches.Count == 0)
                    {
                        var match = new SendMessageHandler.IdentityMatch(NewIdentity, -1);
                        Matches = new ObservableCollection<SendMessageHandler.IdentityMatch>(new[] { match });
                        Match = match;
                    }
                    else if (matches.Count(x => x.MatchQuality == 0) == 1)
                    {
                        Matches = new ObservableCollection<SendMessageHandler.IdentityMatch>(matches);
                        Match = matches.First(x => x.MatchQuality == 0);
                    }
                    else if (matches.Count(x => x.MatchQuality == 0) == 0 && matches.Count(x => x.MatchQuality > 0 && x.MatchQuality <= 2) == 1)
                    {
                        Matches = new ObservableCollection<SendMessageHandler.IdentityMatch>(matches);
                        Match = matches.First(x => x.MatchQuality > 0 && x.MatchQuality <= 2);
                    }
                    else if (matches.Count(x => x.MatchQuality < 3) == 0)
                    {
                        matches.Insert(0, new SendMessageHandler.IdentityMatch(NewIdentity, -1));
                        Matches = new ObservableCollection<SendMessageHandler.IdentityMatch>(matches);
                        Match = null;
                    }
                    else
                    {
                        // Several equally good candidates, e.g. two of quality 0 or two of quality
                        // 1 and 2: all are listed and the user must choose.
                        Matches = new ObservableCollection<SendMessageHandler.IdentityMatch>(matches);
                        Match = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including pool initialization, is only logged; Match and Matches
                // then keep whatever they held before.
                App.LogException(ex, true);
            }
        }
        #endregion

        #region Match
        public static readonly DependencyProperty MatchesProperty =
           DependencyProperty.Register("Matches",
                                       typeof(ObservableCollection<SendMessageHandler.IdentityMatch>), typeof(MessageViewModel),
                                       new PropertyMetadata(null));
        public ObservableCollection<SendMessageHandler.IdentityMatch>? Matches
        {
            get { return (ObservableCollection<SendMessageHandler.IdentityMatch>?)GetValue(MatchesProperty); }
            set { SetValue(MatchesProperty, value); }
        }

        /// <summary>
        /// Each new value runs MatchChanged, which rebuilds the old data choosers and overwrites To
        /// and CC.
        /// </summary>
        public static readonly DependencyProperty MatchProperty =
            DependencyProperty.Register("Match",
                                        typeof(SendMessageHandler.IdentityMatch), typeof(MessageViewModel),
                                        new PropertyMetadata(null, MatchChanged));
        public SendMessageHandler.IdentityMatch? Match
        {
            get { return (SendMessageHandler.IdentityMatch?)GetValue(MatchProperty); }
            set { SetValue(MatchProperty, value); }
        }
        private static void MatchChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MessageViewModel vm)
            {
                vm.MatchChanged();
            }
        }

        /// <summary>
        /// The identity the handler reports for the sender; it is also wrapped by the quality -1
        /// placeholder match, so editing that match edits this object.
        /// </summary>
        public static readonly DependencyProperty NewIdentityProperty =
            DependencyProperty.Register("NewIdentity",
                                        typeof(Identity), typeof(MessageViewModel),
                                        new PropertyMetadata(null));
        public Identity NewIdentity
        {
            get { return (Identity)GetValue(NewIdentityProperty); }
            set { SetValue(NewIdentityProperty, value); }
        }

        public static readonly DependencyProperty DataMigrationIndexProperty =
            DependencyProperty.Register("DataMigrationIndex",
                                        typeof(int), typeof(MessageViewModel),
                                        new PropertyMetadata(0));
        public int DataMigrationIndex
        {
            get { return (int)GetValue(DataMigrationIndexProperty); }
            set { SetValue(DataMigrationIndexProperty, value); }
        }
        /// <summary>
        /// Read by MigrateIdentity: when true and a match with an identity is chosen, that stored
        /// identity is updated instead of storing NewIdentity.
        /// </summary>
        public static readonly DependencyProperty UpdateExistingDataProperty =
            DependencyProperty.Register("UpdateExistingData",
                                        typeof(bool), typeof(MessageViewModel),
                                        new PropertyMetadata(true));
        public bool UpdateExistingData
        {
            get { return (bool)GetValue(UpdateExistingDataProperty); }
            set { SetValue(UpdateExistingDataProperty, value); }
        }
        /// <summary>
        /// When false, MigrateIdentity creates an unsaved identity with no mails and adds it only
        /// to the pool's local list.
        /// </summary>
        public static readonly DependencyProperty SaveDataProperty =
            DependencyProperty.Register("SaveData",
                                        typeof(bool), typeof(MessageViewModel),
                                        new PropertyMetadata(true));
        public bool SaveData
        {
            get { return (bool)GetValue(SaveDataProperty); }
            set { SetValue(SaveDataProperty, value); }
        }
        public static readonly DependencyProperty UseNewNameProperty =
           DependencyProperty.Register("UseNewName",
                                       typeof(bool), typeof(MessageViewModel),
                                       new PropertyMetadata(false));
        /// <summary>
        /// When true, MigrateIdentity copies title, salutation and names from NewIdentity onto the
        /// matched identity. SelectData sets this and UseOldName as opposites.
        /// </summary>
        public bool UseNewName
        {
            get { return (bool)GetValue(UseNewNameProperty); }
            set { SetValue(UseNewNameProperty, value); }
        }
        public static readonly DependencyProperty UseOldNameProperty =
            DependencyProperty.Register("UseOldName",
                                        typeof(bool), typeof(MessageViewModel),
                                        new PropertyMetadata(false));
        public bool UseOldName
        {
            get { return (bool)GetValue(UseOldNameProperty); }
            set { SetValue(UseOldNameProperty, value); }
        }

        /// <summary>
        /// Choosers for the matched identity's stored mails; null when no match is chosen, empty
        /// for the new-identity placeholder.
        /// </summary>
        public static readonly DependencyProperty OldMailsProperty =
            DependencyProperty.Register("OldMails",
                                        typeof(ObservableCollection<MailChooser>), typeof(MessageViewModel),
                                        new PropertyMetadata(null));
        public ObservableCollection<MailChooser>? OldMails
        {
            get { return (ObservableCollection<MailChooser>?)GetValue(OldMailsProperty); }
            set { SetValue(OldMailsProperty, value); }
        }

        public static readonly DependencyProperty OldOthersProperty =
            DependencyProperty.Register("OldOthers",
                                        typeof(ObservableCollection<OtherChooser>), typeof(MessageViewModel),
                                        new PropertyMetadata(null));
        public ObservableCollection<OtherChooser>? OldOthers
        {
            get { return (ObservableCollection<OtherChooser>?)GetValue(OldOthersProperty); }
            set { SetValue(OldOthersProperty, value); }
        }

        /// <summary>
        /// Choosers for the sender's addresses, built once in the constructor and never replaced,
        /// so MatchChanged and SelectData rely on it being non-null.
        /// </summary>
        public static readonly DependencyProperty NewMailsProperty =
            DependencyProperty.Register("NewMails",
                                        typeof(ObservableCollection<MailChooser>), typeof(MessageViewModel),
                                        new PropertyMetadata(null));
        public ObservableCollection<MailChooser>? NewMails
        {
            get { return (ObservableCollection<MailChooser>?)GetValue(NewMailsProperty); }
            set { SetValue(NewMailsProperty, value); }
        }

        public static readonly DependencyProperty NewOthersProperty =
            DependencyProperty.Register("NewOthers",
                                        typeof(ObservableCollection<OtherChooser>), typeof(MessageViewModel),
                                        new PropertyMetadata(null));
        public ObservableCollection<OtherChooser>? NewOthers
        {
            get { return (ObservableCollection<OtherChooser>?)GetValue(NewOthersProperty); }
            set { SetValue(NewOthersProperty, value); }
        }

        /// <summary>
        /// Übernimmt einen Identitätsabgleich rein ins Modell
        /// </summary>
        private void MatchChanged()
        {
            // Duplicate addresses and entries are collapsed by exact text, keeping the first.
            // Example: stored mails "a@x", "a@x", "b@x" give two choosers.
            if (Match != null)
            {
                OldMails = new ObservableCollection<MailChooser>(Match.Identity.Mail.GroupBy(x => x.Mail).Select(x => new MailChooser(x.First(), false)));
                OldOthers = new ObservableCollection<OtherChooser>(Match.Identity.Other.GroupBy(x => x.Entry).Select(x => new OtherChooser(x.First(), false)));
            }

            // Each match change discards whatever the user typed into To and CC and restores the
            // handler's values.
            To = Handler.To;
            CC = Handler.CC;

            if (Match == null)
            {
                OldMails = null;
                OldOthers = null;
            }
            else if (Match.MatchQuality == -1)
            {
                // For the placeholder, Match.Identity is NewIdentity itself, so the lists from
                // above would show the sender's own data as old; they are replaced by empty ones.
                OldMails = new ObservableCollection<MailChooser>();
                OldOthers = new ObservableCollection<OtherChooser>();
                SelectData(false);
                // Recipients are only derived when the handler supplied none. Example: new mails
                // "a@x" and "b@x" give "a@x, b@x".
                if (string.IsNullOrEmpty(To))
                {
                    To = string.Join(", ", NewMails.Select(x => x.Mail));
                }
            }
            else if (Match.MatchQuality is 0 or 1 or 2)
            {
                // For a close match only the sender's own addresses become recipients; the stored
                // ones are ignored.
                this.DataMigrationIndex = 0;
                SelectData(false);
                if (string.IsNullOrEmpty(To))
                {
                    To = string.Join(", ", NewMails.Select(x => x.Mail));
                }
            }
            else
            {
                // Any other quality (weaker matches) still starts with the new data selected.
                DataMigrationIndex = 0;
                SelectData(false);
                // For a weak match the recipients are the stored addresses followed by the new
                // ones. Example: old "a@x" and new "b@x" give "a@x, b@x"; an address in both lists
                // appears twice.
                var tos = new List<string>(OldMails.Select(x => x.Mail));
                tos.AddRange(NewMails.Select(x => x.Mail));
                if (string.IsNullOrEmpty(To))
                {
                    To = string.Join(", ", tos);
                }
            }
        }

        /// <summary>
        /// Markiert im Modell bei <paramref name="old"/>=true die alten Daten der Identität,
        /// sonst immer die neuen.
        /// </summary>
        private void SelectData(bool old)
        {
            // With old=false every new chooser is selected and every old one cleared; with
            // old=true the reverse. MatchChanged always passes false, so by default the sender's
            // current data wins.
            UseNewName = !old;
            UseOldName = old;
            foreach (var v in NewMails)
            {
                v.IsSelected = !old;
            }
            if (OldMails != null)
            {
                foreach (var v in OldMails)
                {
                    v.IsSelected = old;
                }
            }
            foreach (var v in NewOthers)
            {
                v.IsSelected = !old;
            }
            foreach (var v in OldOthers)
            {
                v.IsSelected = old;
            }
        }
        #endregion

        #region To
        /// <summary>
        /// Editable mail subject used for the sent item; new tickets take their title from
        /// Handler.Subject instead.
        /// </summary>
        public static readonly DependencyProperty SubjectProperty =
            DependencyProperty.Register("Subject",
                                        typeof(string), typeof(MessageViewModel),
                                        new PropertyMetadata(null));
        public string? Subject
        {
            get { return (string?)GetValue(SubjectProperty); }
            set { SetValue(SubjectProperty, value); }
        }
        /// <summary>
        /// Comma-separated recipient text; TrySendMail refuses to send while it is empty or
        /// whitespace.
        /// </summary>
        public static readonly DependencyProperty ToProperty =
            DependencyProperty.Register("To",
                                        typeof(string), typeof(MessageViewModel),
                                        new PropertyMetadata(string.Empty));
        public string To
        {
            get { return (string)GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }
        public static readonly DependencyProperty CCProperty =
            DependencyProperty.Register("CC",
                                        typeof(string), typeof(MessageViewModel),
                                        new PropertyMetadata(string.Empty));
        public string CC
        {
            get { return (string)GetValue(CCProperty); }
            set { SetValue(CCProperty, value); }
        }
        #endregion

        #region Body
        public static readonly DependencyProperty AttachmentsProperty =
            DependencyProperty.Register("Attachments",
                                        typeof(ObservableCollection<FileItem>), typeof(MessageViewModel),
                                        new PropertyMetadata(null));
        public ObservableCollection<FileItem>? Attachments
        {
            get { return (ObservableCollection<FileItem>?)GetValue(AttachmentsProperty); }
            set { SetValue(AttachmentsProperty, value); }
        }
        public static readonly DependencyProperty IsDragDroppingProperty =
            DependencyProperty.Register("IsDragDropping",
                                        typeof(bool), typeof(MessageViewModel),
                                        new PropertyMetadata(false));
        public bool IsDragDropping
        {
            get { return (bool)GetValue(IsDragDroppingProperty); }
            set { SetValue(IsDragDroppingProperty, value); }
        }
        public static readonly DependencyProperty HTMLProperty =
            DependencyProperty.Register("HTML",
                                        typeof(string), typeof(MessageViewModel),
                                        new PropertyMetadata(null));
        public string HTML
        {
            get { return (string)GetValue(HTMLProperty); }
            set { SetValue(HTMLProperty, value); }
        }
        public static readonly DependencyProperty IsEditingHTMLProperty =
            DependencyProperty.Register("IsEditingHTML",
                                        typeof(bool), typeof(MessageViewModel),
                                        new PropertyMetadata(false));
        public bool IsEditingHTML
        {
            get { return (bool)GetValue(IsEditingHTMLProperty); }
            set { SetValue(IsEditingHTMLProperty, value); }
        }
        /// <summary>
        /// This property is registered with MessageViewModel as owner.
        /// </summary>
        public static readonly DependencyProperty ShowHTMLProperty =
            DependencyProperty.Register("ShowHTML",
                                        typeof(bool), typeof(MessageViewModel),
                                        new PropertyMetadata(true));
        public bool ShowHTML
        {
            get { return (bool)GetValue(ShowHTMLProperty); }
            set { SetValue(ShowHTMLProperty, value); }
        }

        /// <summary>
        /// Starts at about:blank, which loads an empty page.
        /// </summary>
        public static readonly DependencyProperty HTMLUriProperty =
            DependencyProperty.Register("HTMLUri",
                                        typeof(Uri), typeof(MessageViewModel),
                                        new PropertyMetadata(new Uri("about:blank")));
        public Uri HTMLUri
        {
            get { return (Uri)GetValue(HTMLUriProperty); }
            set { SetValue(HTMLUriProperty, value); }
        }
        #endregion

        #region Tickets
        /// <summary>
        /// Set by TrySendMail when the identity already has an open ticket; while non-null the send
        /// waits for the user to call CreateTicket or UseExistingTicket, both of which clear it.
        /// </summary>
        public static readonly DependencyProperty OpenTicketProperty =
            DependencyProperty.Register("OpenTicket", typeof(TicketViewModel), typeof(MessageViewModel), new PropertyMetadata(null));

        public TicketViewModel? OpenTicket
        {
            get { return (TicketViewModel?)GetValue(OpenTicketProperty); }
            set { SetValue(OpenTicketProperty, value); }
        }

        /// <summary>
        /// When true, SendMail sets the ticket's status to Closed right after sending.
        /// </summary>
        public static readonly DependencyProperty CloseAfterSendProperty =
        DependencyProperty.Register("CloseAfterSend",
                                    typeof(bool), typeof(MessageViewModel),
                                    new PropertyMetadata(true));
        public bool CloseAfterSend
        {
            get { return (bool)GetValue(CloseAfterSendProperty); }
            set { SetValue(CloseAfterSendProperty, value); }
        }
        #endregion

        #region Pool-/Identity-Management
        /// <summary>
        /// Results kept by TrySendMail for the deferred send paths; CreateTicket and
        /// UseExistingTicket read them, so they hold meaningful values only after TrySendMail has
        /// reached the open-ticket branch.
        /// </summary>
        private string finalizedHTML = string.Empty;
        private Identity? finalizedIdentity = null;
        public MessageViewModel(GeneralViewModel general, MainViewModel main, SendMessageHandler handler)
        {
            this.General = general;
            this.Main = main;
            this.Handler = handler;

            // Choosers start unselected; MatchChanged selects the new data once a match is chosen.
            NewIdentity = Handler.GetIdentity();
            NewMails = new ObservableCollection<MailChooser>(NewIdentity.Mail.Select(x => new MailChooser(x, false)));
            NewOthers = new ObservableCollection<OtherChooser>(NewIdentity.Other.Select(x => new OtherChooser(x, false)));

            Subject = handler.Subject;
            // Every handler attachment starts Visible; only Visible attachments are uploaded by
            // SendMail.
            Attachments = new ObservableCollection<FileItem>(Handler.Attachments.Select(x =>
                new FileItem()
                {
                    Filename = x.Filename,
                    Data = x.Data,
                    Visibility = TicketVisibility.Visible
                }));

            // Plain text is HTML-encoded and wrapped in a pre-wrap div so spaces and line breaks
            // survive in the editor. File content throws, so the constructor fails for that type.
            // Anything else is treated as HTML and reduced to its body.
            var html = Handler.ContentType switch
            {
                SendMessageHandler.ContentTypeEnum.File => throw new NotSupportedException("Implement file contents!"),
                SendMessageHandler.ContentTypeEnum.Text => $"<div style=\"white-space: pre-wrap;\">" + System.Net.WebUtility.HtmlEncode(Handler.Content) + "</div>",
                _ => GetHtmlBody(Handler.Content)
            };
            // The whole editor page comes from a resource template whose "??content??" placeholder
            // receives the body.
            this.HTML = Properties.Resources.trumbowyg.Replace("??content??", html);

            // A pool named by the handler is looked up by ID; if none matches, FirstOrDefault
            // gives null and no pool is chosen. Without a named pool, the only pool is chosen when
            // exactly one exists.
            if (handler.Pool != null)
            {
                Pool = Main.Pools.FirstOrDefault(x => x.Pool.ID == handler.Pool.Value);
            }
            else if (Main.Pools.Count == 1)
            {
                Pool = Main.Pools[0];
            }
        }

        /// <summary>
        /// Returns the text between the end of the opening body tag and the last closing body tag,
        /// or the input unchanged when either is missing. Example: "&lt;html&gt;&lt;body
        /// class=x&gt;Hi&lt;/body&gt;&lt;/html&gt;" has '&gt;' at 19 and "&lt;/body&gt;" at 22,
        /// giving Substring(20, 2) = "Hi".
        /// </summary>
        private string GetHtmlBody(string html)
        {
            // The search is case-sensitive, so "<BODY" is not found and the whole string is
            // returned.
            var bodyStart = html.IndexOf("<body");
            if (bodyStart > -1)
            {
                bodyStart = html.IndexOf('>', bodyStart);
            }

            var bodyEnd = html.LastIndexOf("</body>");

            // Requires at least one character between the tags; "<body></body>" fails this test
            // and the whole input is returned instead of an empty body.
            if (bodyStart > -1 && bodyEnd > bodyStart + 1)
            {
                return html.Substring(bodyStart + 1, bodyEnd - bodyStart - 1);
            }

            return html;
        }
        #endregion

        #region Attachments
        /// <summary>
        /// Lässt einen Anhang manuell auswählen, um ihn ans Ticket anzuhängen
        /// </summary>
        public void AddAttachment()
        {
            // The chosen file is read completely into memory at once; the path itself is not kept,
            // only its file name.
            var dlg = new OpenFileDialog()
            {
                Title = "Anhang hinzufügen",
                Filter = "Alle Dateien (*.*)|*.*"
            };
            // ShowDialog returns a nullable bool, so the comparison with true also treats a null
            // result as cancel.
            if (dlg.ShowDialog() == true)
            {
                this.Attachments.Add(new FileItem()
                {
                    Filename = Path.GetFileName(dlg.FileName),
                    Data = File.ReadAllBytes(dlg.FileName)
                });
            }
        }
        /// <summary>
        /// Hands the stored bytes and file name to TempFile so the attachment can be viewed without
        /// being sent.
        /// </summary>
        public void ShowAttachment(FileItem attachment)
        {
            TempFile.CreateAndOpen(attachment.Filename, attachment.Data);
        }
        public void RestoreAttachment(FileItem attachment)
        {
            attachment.Visibility = TicketVisibility.Visible;
        }

        /// <summary>
        /// Removal only hides the attachment; SendMail skips anything not Visible, and
        /// RestoreAttachment can undo this until the message is sent.
        /// </summary>
        public void RemoveAttachment(FileItem attachment)
        {
            attachment.Visibility = TicketVisibility.Invisible;
        }
        #endregion

        /// <summary>
        /// Prüft die Eingaben und verschickt die Nachricht, sofern kein offenes Ticket der Identität existiert.
        /// </summary>
        public async Task<bool> TrySendMail(string html)
        {
            // Returns true only when the message went into a new ticket. False means either a
            // validation error was shown or an open ticket was found and the send now waits for
            // the user's choice.
            try
            {
                this.IsSending = true;
                // Checks run in order recipients, signed-in user, pool; the first failure shows a
                // dialog and stops.
                if (string.IsNullOrWhiteSpace(To))
                {
                    new ErrorDialog("Gib mindestens einen Empfänger an.").ShowDialog();
                    return false;
                }
                if (General.User == null)
                {
                    new ErrorDialog("Melde dich an, um die Nachricht zu verschicken.").ShowDialog();
                    return false;
                }
                if (Pool == null)
                {
                    new ErrorDialog("Wähle einen Pool aus, um die Nachricht zu verschicken.").ShowDialog();
                    return false;
                }

                // The identity is stored before the ticket search, so it is saved even if the user
                // then never completes the send.
                this.finalizedIdentity = await this.MigrateIdentity();

                // Takes the most recently answered non-closed ticket of this identity. If the pool
                // has no ticket list, the null-conditional gives null and a new ticket is created.
                this.OpenTicket = Pool.TicketModels?
                    .OrderByDescending(x => x.LastResponse)
                    .FirstOrDefault(x => x.Root.Status != TicketStatus.Closed && x.Identity?.ID == this.finalizedIdentity.ID);

                if (OpenTicket != null) //Dialog, ob in ein bestehendes Ticket verschoben werden soll.
                {
                    this.finalizedHTML = html;
                }
                else //Ticket erstellen und verschicken
                {
                    // The ticket is created without initializing its contents, then SendMail adds
                    // the first mail to it.
                    var ticket = await Pool.CreateTicket(this.Handler.Subject, initialize: false);
                    await SendMail(finalizedIdentity, ticket, html);
                    return true;
                }
            }
            finally
            {
                // SendMail has already reset IsSending in its own finally; this covers the
                // validation returns and any exception.
                this.IsSending = false;
            }
            return false;
        }

        /// <summary>
        /// Second step after TrySendMail found an open ticket but the user wants a new one;
        /// clearing OpenTicket first dismisses the pending choice.
        /// </summary>
        public async Task CreateTicket()
        {
            this.OpenTicket = null;
            var ticket = await Pool.CreateTicket(this.Handler.Subject, initialize: false);
            await SendMail(finalizedIdentity, ticket, this.finalizedHTML);
        }

        public async Task UseExistingTicket()
        {
            // The reference is taken before OpenTicket is cleared, because the send still needs
            // the ticket.
            var ticket = this.OpenTicket;
            this.OpenTicket = null;
            await SendMail(finalizedIdentity, ticket, this.finalizedHTML);
        }

        private async Task SendMail(Identity id, TicketViewModel ticket, string html)
        {
            // Without a signed-in user nothing happens and no error is raised.
            if (General.User != null)
            {
                try
                {
                    IsSending = true;
                    // Sender is the pool's login, the body is the HTML passed in, and the plain
                    // part comes unchanged from the handler.
                    var mail = new MailItem()
                    {
                        Pool = this.Pool.Pool.ID,
                        Container = ticket.Root.ID,
                        Created = DateTime.Now,
                        IsOutgoing = true,
                        User = this.General.User,
                        Identity = id,
                        Type = TicketType.EMail,
                        Subject = this.Subject,
                        From = this.Pool.Pool.Login,
                        To = this.To,
                        CC = this.CC,
                        Plain = this.Handler.ContentPlain,
                        HTML = html,
                    };
                    // Steps run in order: create the mail item, create each attachment item, then
                    // send. If a later step throws, items already created stay on the server and
                    // the exception propagates.
                    await ServerConnection.CreateItem(this.Pool.Pool.ID, ticket.Root.Number, mail);

                    //Anhänge
                    foreach (var att in Attachments.Where(x => x.Visibility == TicketVisibility.Visible))
                    {
                        att.Pool = this.Pool.Pool.ID;
                        // Links each attachment to the mail by mail.ID as it stands after the
                        // CreateItem call above.
                        att.Parent = mail.ID;
                        att.Container = ticket.Root.ID;
                        att.Created = DateTime.Now;
                        att.IsOutgoing = true;
                        att.User = this.General.User;
                        att.Identity = id;
                        att.Type = TicketType.File;
                        // Attachments are uploaded one at a time and also added to the mail's
                        // children, so the local item shows them without reloading.
                        await ServerConnection.CreateItem(this.Pool.Pool.ID, ticket.Root.Number, att);
                        mail.ChildItems.Add(att);
                    }

                    //Senden
                    await ServerConnection.SendItem(this.Pool.Pool.ID, ticket.Root.Number, mail.ID);

                    //Neue Mail ins SingleTicket einfügen
                    ticket.Tickets.Insert(0, mail);
                    // The new mail goes to the top of the ticket's list, and the view over it is
                    // refreshed so the display updates.
                    ticket.Items.Refresh();

                    // A mail without HTML moves the ticket view from tab 0 to tab 1; otherwise the
                    // new mail is selected.
                    if (ticket.TabIndex == 0 && string.IsNullOrWhiteSpace(mail.HTML))
                    {
                        ticket.TabIndex = 1;
                    }
                    else
                    {
                        ticket.SelectedMail = mail;
                    }
                    if (CloseAfterSend)
                    {
                        await ticket.SetStatus(TicketStatus.Closed, false);
                    }
                    // Updated locally after sending so the ticket root shows the new activity
                    // time.
                    ticket.Root.LastActivity = DateTime.Now;
                }
                finally
                {
                    IsSending = false;
                }
            }
        }

        /// <summary>
        /// Migriert die "gute" Identität in die Datenbank, je nachdem, welche Option der Nutzer ausgewählt hat.
        /// </summary>
        private async Task<Identity> MigrateIdentity()
        {
            // The anonymous identity is never synchronized; it exists only in the pool's local
            // list.
            if (!SaveData)
            {
                var anonymous = new Identity()
                {
                    Created = DateTime.Now,
                    Mail = new ObservableCollection<Identity.IdentityMail>(),
                };
                Pool.IdentityList.Add(anonymous);
                return anonymous;
            }
            else if (UpdateExistingData && Match?.Identity != null)
            {
                // Also reached with the new-identity placeholder, whose Identity is NewIdentity
                // itself, so that object is rebuilt here.
                var id = Match.Identity;
                if (UseNewName)
                {
                    id.Title = NewIdentity.Title;
                    id.Salutation = NewIdentity.Salutation;
                    id.Firstname = NewIdentity.Firstname;
                    id.Lastname = NewIdentity.Lastname;
                }

                // Selected old addresses are rebuilt as new objects carrying only the address,
                // without their stored ID; SynchronizeIdentity creates any whose ID is not
                // positive, and drops them again if the server reports a duplicate.
                var mails = new List<Identity.IdentityMail>();
                if (OldMails != null)
                {
                    mails.AddRange(OldMails
                        .Where(x => x.IsSelected)
                        .Select(x => new Identity.IdentityMail()
                        {
                            Mail = x.Mail
                        }));
                }
                // Selected new choosers are stored as the identity's mails themselves, not copies.
                mails.AddRange(NewMails.Where(x => x.IsSelected));
                id.Mail = new ObservableCollection<Identity.IdentityMail>(mails);

                var others = new List<Identity.IdentityOther>();
                others.AddRange(OldOthers
                    .Where(x => x.IsSelected)
                    .Select(x => new Identity.IdentityOther()
                    {
                        Entry = x.Entry
                    }));
                others.AddRange(NewOthers.Where(x => x.IsSelected));
                id.Other = new ObservableCollection<Identity.IdentityOther>(others);

                // After the server call the matched identity is added to the local list only if it
                // is not already there, so an identity from this pool is not listed twice.
                await SynchronizeIdentity(id);
                if (!Pool.IdentityList.Contains(id))
                    Pool.IdentityList.Add(id);
                return id;
            }
            else
            {
                // Default path: NewIdentity is created or updated on the server and then added to
                // the pool's list.
                await SynchronizeIdentity(NewIdentity);
                Pool.IdentityList.Add(NewIdentity);
                return NewIdentity;
            }
        }
        private async Task SynchronizeIdentity(Identity id)
        {
            // An ID of 0 means the identity is not stored yet; creation must come first because
            // the mail and other entries below use id.ID.
            if (id.ID == 0)
            {
                await ServerConnection.CreateIdentity(id.Pool, id);
            }
            else
            {
                await ServerConnection.UpdateIdentity(id.Pool, id);
            }
            var i = 0;
            // Index loop rather than foreach, because entries are removed while iterating; after a
            // removal i stays put so the next entry shifts into place. Example: [A(ID 5), B(new),
            // C(new, duplicate)] skips A, creates B, removes C and ends with two entries.
            while (i < id.Mail.Count)
            {
                var mail = id.Mail[i];
                if (mail.ID > 0)
                {
                    i++;
                }
                else
                {
                    try
                    {
                        await ServerConnection.CreateIdentityMail(id.Pool, id.ID, mail);
                        i++;
                    }
                    catch (Exception ex)
                    {
                        // A duplicate is recognised either by the server message text or by a
                        // ServerException with error code 13; such an address is dropped from the
                        // local list instead of failing.
                        if (ex.Message.Contains("1062 Duplicate entry") || (ex is LORVAREL.Core.Exceptions.ServerException server && server.ErrorCode == 13))
                        {
                            id.Mail.RemoveAt(i);
                        }
                        else
                        {
                            // Any other error aborts the rest of the synchronization; entries
                            // already created stay created.
                            throw;
                        }
                    }
                }
            }
            i = 0;
            // Removes duplicate other entries within this pass without regard to case, e.g. new
            // "Foo" and "foo" create only "Foo". Only entries created in this pass are recorded,
            // so a match against an already stored entry relies on the server's duplicate message.
            var otherDuplicationCheck = new HashSet<string>();
            while (i < id.Other.Count)
            {
                var other = id.Other[i];
                // Unlike mails, only ID 0 counts as new here.
                if (other.ID == 0)
                {
                    try
                    {
                        if (!otherDuplicationCheck.Contains(other.Entry.ToLower()))
                        {
                            await ServerConnection.CreateIdentityOther(id.Pool, id.ID, other);
                            otherDuplicationCheck.Add(other.Entry.ToLower());
                            i++;
                        }
                        else
                        {
                            // A repeat of an entry already created in this pass is dropped without
                            // a server call.
                            id.Other.RemoveAt(i);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the message text is checked for other entries; the ServerException
                        // code used for mails is not considered here.
                        if (ex.Message.Contains("1062 Duplicate entry"))
                        {
                            id.Other.RemoveAt(i);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
                else
                {
                    i++;
                }
            }
        }
    }
}
