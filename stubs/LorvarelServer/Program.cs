// Runs the stand-in server (see LorvarelServer.cs) as a program:
//   dotnet run --project stubs/LorvarelServer -- --port N
namespace Stubs
{
	static class Program
	{
		static void Main(string[] args)
		{
			int at = Array.IndexOf(args, "--port");
			int port = at >= 0 && at + 1 < args.Length ? int.Parse(args[at + 1]) : 0;

			using var server = LorvarelServer.Start(port);
			Console.WriteLine("LORVAREL stand-in listening on " + server.Address);
			Console.WriteLine("  main server:   " + server.MainUrl);
			Console.WriteLine("  Atlas server:  " + server.AtlasUrl);
			Console.WriteLine("  ticket server: " + server.TicketUrl);
			Console.WriteLine("Ctrl+C stops it.");

			var stopped = new ManualResetEventSlim();
			Console.CancelKeyPress += (_, e) => { e.Cancel = true; stopped.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (_, _) => stopped.Set();
			stopped.Wait();
		}
	}
}
