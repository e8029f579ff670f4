// Part of the stand-in server (see LorvarelServer.cs): sessions and sign-in of the main server and
// of Atlas. The login signature (key, signtime, sign) is not verified: the sign-in
// service that checks it is not rebuilt here.
using System.Security.Cryptography;

namespace Stubs
{
	public partial class LorvarelServer
	{
		[Command("getStart", Access = Access.Open)]
		[Command("getStart", Site.Atlas, Access = Access.Open)]
		Reply GetStart(Request r)
		{
			var session = new Session(RandomNumberGenerator.GetString("abcdefghijklmnopqrstuvwxyz0123456789", 26));
			Sessions(r.Site)[session.Id] = session;
			// The id comes back as the reply's first line (WebClient.ConnectNoCache) and, as with
			// PHP, as a cookie; einloggen sends no PHPSESSID field, only the cookie.
			Reply reply = "PHPSESSID=" + session.Id + "\n";
			reply.Cookie = $"PHPSESSID={session.Id}; path=/{(r.Site == Site.Atlas ? "atlas/" : "")}Main.php";
			return reply;
		}

		[Command("Xping", Access = Access.Open)]
		Reply Ping(Request r) => r.Session != null ? "true" : "false";

		[Command("logout", Access = Access.Open)]
		[Command("logout", Site.Atlas, Access = Access.Open)]
		Reply Logout(Request r)
		{
			if (r.Session != null)
				Sessions(r.Site).Remove(r.Session.Id);
			return "true";
		}

		Employee FindEmployee(string user, string password)
			=> Data.Employees.FirstOrDefault(e => !e.Inactive && string.Equals(e.User, user, StringComparison.OrdinalIgnoreCase) && e.Password == password);

		[Command("einloggen", Access = Access.Open)]
		Reply Login(Request r)
		{
			var employee = FindEmployee(r.Arg(0), r.Arg(1));
			if (employee == null)
				return "false|Benutzername oder Passwort falsch!";
			if (r.Session != null)
				r.Session.User = employee;

			var office = Data.Offices.FirstOrDefault(o => o.Number == employee.Office);
			return Reply.Json(new
			{
				user = new { forename = employee.Forename, surname = employee.Surname, number = employee.Number.ToString(), rank = employee.Rank, tariff = employee.Tariff.ToString() },
				office = new { number = employee.Office.ToString(), weather = office?.Weather ?? "" },
				taxes = Data.Taxes,
				atlas = employee.Atlas,
				priv = employee.Priv,
			});
		}

		// Atlas signs in with the same user name and password; its employee number is Employee.Atlas.
		[Command("login", Site.Atlas, Access = Access.Session)]
		Reply AtlasLogin(Request r)
		{
			var employee = FindEmployee(r.Arg(0), r.Arg(1));
			if (employee?.Atlas == null)
				return "false|Benutzername oder Passwort falsch!";
			r.Session.User = employee;
			return Reply.True(employee.Forename, employee.Surname, employee.Atlas, employee.AtlasManager);
		}
	}
}
