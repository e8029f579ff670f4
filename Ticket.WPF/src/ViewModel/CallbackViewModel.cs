using System.Windows;
using Ticket.WPF.Connection;
using Ticket.WPF.Connection.IPC;
using Ticket.WPF.Data;

namespace Ticket.WPF.ViewModel
{
    /// <summary>
    /// A callback asked for by another program (/createCallback): Title, Contact and Notes come
    /// from the request, the pool, the date (When) and whether to open a new ticket from the user.
    /// The request's Target is a mail address or phone number of the person to call back.
    /// </summary>
    public class CallbackViewModel : DependencyObject
    {
        public static readonly DependencyProperty GeneralProperty =
            DependencyProperty.Register("General",
                                        typeof(GeneralViewModel), typeof(CallbackViewModel),
                                        new PropertyMetadata(null));
        public GeneralViewModel General
        {
            get { return (GeneralViewModel)GetValue(GeneralProperty); }
            set { SetValue(GeneralProperty, value); }
        }
        public static readonly DependencyProperty MainProperty =
            DependencyProperty.Register("Main",
                                        typeof(MainViewModel), typeof(CallbackViewModel),
                                        new PropertyMetadata(null));
        public MainViewModel Main
        {
            get { return (MainViewModel)GetValue(MainProperty); }
            set { SetValue(MainProperty, value); }
        }
        public static readonly DependencyProperty HandlerProperty =
            DependencyProperty.Register("Handler",
                                        typeof(CallbackHandler), typeof(CallbackViewModel),
                                        new PropertyMetadata(null));
        public CallbackHandler Handler
        {
            get { return (CallbackHandler)GetValue(HandlerProperty); }
            set { SetValue(HandlerProperty, value); }
        }
        public static readonly DependencyProperty PoolProperty =
            DependencyProperty.Register("Pool",
                                        typeof(PoolViewModel), typeof(CallbackViewModel),
                                        new PropertyMetadata(null));
        public PoolViewModel Pool
        {
            get { return (PoolViewModel)GetValue(PoolProperty); }
            set { SetValue(PoolProperty, value); }
        }
        public static readonly DependencyProperty WhenProperty =
            DependencyProperty.Register("When",
                                        typeof(string), typeof(CallbackViewModel),
                                        new PropertyMetadata(string.Empty));
        public string When
        {
            get { return (string)GetValue(WhenProperty); }
            set { SetValue(WhenProperty, value); }
        }
        public static readonly DependencyProperty NewTicketProperty =
            DependencyProperty.Register("NewTicket",
                                        typeof(bool), typeof(CallbackViewModel),
                                        new PropertyMetadata(false));
        public bool NewTicket
        {
            get { return (bool)GetValue(NewTicketProperty); }
            set { SetValue(NewTicketProperty, value); }
        }

        public CallbackViewModel(GeneralViewModel general, MainViewModel main, CallbackHandler handler)
        {
            this.General = general;
            this.Main = main;
            this.Handler = handler;

            // CallbackHandler.Validate lets no request through without a pool.
            Pool = Main.Pools[0];
        }

        /// <summary>
        /// Puts the callback into the newest open ticket of the identity that has the target among
        /// its mails or other entries; with NewTicket, or without such a ticket, into a new ticket
        /// titled like the callback. The ticket then waits for the callback (status Callback).
        /// </summary>
        public async Task Create()
        {
            if (!Pool.IsInitialized)
            {
                await Pool.Initialize();
            }

            var target = Handler.Target;
            var identity = string.IsNullOrWhiteSpace(target) ? null : Pool.IdentityList
                .FirstOrDefault(x => x.Mail.Any(m => m.Mail == target) || x.Other.Any(o => o.Entry == target));

            var ticket = NewTicket || identity == null ? null : Pool.TicketModels?
                .OrderByDescending(x => x.LastResponse)
                .FirstOrDefault(x => x.Root.Status != TicketStatus.Closed && x.Identity?.ID == identity.ID);
            ticket ??= await Pool.CreateTicket(Handler.Title, initialize: false);

            var callback = new CallbackItem()
            {
                Pool = Pool.Pool.ID,
                Container = ticket.Root.ID,
                Created = DateTime.Now,
                User = General.User,
                Identity = identity,
                Deadline = DateTime.TryParse(When, out DateTime when) ? when : null,
                Title = Handler.Title,
                Contact = string.IsNullOrWhiteSpace(Handler.Contact) ? null : Handler.Contact,
                Notes = Handler.Notes,
            };
            await ServerConnection.CreateItem(Pool.Pool.ID, ticket.Root.Number, callback);

            ticket.Tickets.Insert(0, callback);
            ticket.Items.Refresh();
            await ticket.SetStatus(TicketStatus.Callback, false);
        }
    }
}
