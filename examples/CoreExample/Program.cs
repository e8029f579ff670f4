// LORVAREL.Core as a caller uses it: connect, sign in, one call, sign out.
//   dotnet run --project examples/CoreExample -- <server address> <user> <password>
// e.g. against the stand-in (stubs/LorvarelServer):
//   dotnet run --project examples/CoreExample -- http://127.0.0.1:5000/Main.php aberg Tulpe-42
using LORVAREL.Core.Connection;

if (args.Length < 3)
{
	Console.WriteLine("usage: CoreExample <server address, e.g. http://127.0.0.1:5000/Main.php> <user> <password>");
	return 1;
}

LORVARELConnection.ServerAddress = args[0];
await LORVARELConnection.Connect(null, "CoreExample", "1.0", Environment.OSVersion.VersionString, Environment.MachineName);
Console.WriteLine("Session:      " + LORVARELConnection.SessionID);
Console.WriteLine("Valid:        " + await LORVARELConnection.IsSessionValidAsync());

var (time, message) = LORVARELConnection.GetLoginMessage(args[1], args[2]);
Console.WriteLine("To sign:      " + message);
// The caller's sign-in service signs the message; it is not part of the library (the stand-in
// does not check the signature).
var login = await LORVARELConnection.Login(args[1], args[2], "", time, "");
Console.WriteLine($"Logged in:    {login.User.Name} (no. {login.User.Mitarbeiternummer}), {login.Rank}, office {login.Office}, tariff {login.Tariff}, Atlas {login.AtlasID}");
Console.WriteLine("Tax rates:    " + login.Taxes.GetTaxValueTuple(DateTime.Today));

foreach (var office in await LORVARELConnection.GetOffices())
	Console.WriteLine($"Office:       {office.Standortnummer} {office.Standortname} ({office.Standortkürzel})");

await LORVARELConnection.Logout();
Console.WriteLine("Logged out; session is null: " + (LORVARELConnection.SessionID == null));
return 0;
