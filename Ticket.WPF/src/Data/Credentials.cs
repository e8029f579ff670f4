namespace Ticket.WPF.Data
{
    /// <summary>
    /// Sign-in of the linked LORVAREL account, stored for the ticket account with the ID TicketID.
    /// </summary>
    public class Credentials
    {
        public string Username { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public int TicketID { get; set; }
    }
}
