using System;

namespace Ticket.WPF.Connection
{
    /// <summary>
    /// The server answered with an HTML page instead of JSON; Html holds that page.
    /// </summary>
    public class HTMLException : Exception
    {
        public string Html { get; }

        public HTMLException(string html) : base("Server answered with HTML")
        {
            Html = html;
        }
    }
}
