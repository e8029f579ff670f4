// Part of the stand-in server (see LorvarelServer.cs): the ticket server's error reports
// (TicketConnection.ReportError).
using System.Text.Json.Nodes;

namespace Stubs
{
	public partial class LorvarelServer
	{
		[Command("POST /extern/error", Site.Ticket)]
		Reply ReportError(Request r)
		{
			Data.ErrorReports.Add(JsonNode.Parse(r.Body));
			return Reply.Json(Data.ErrorReports.Count);
		}
	}
}
