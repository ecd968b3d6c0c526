// Console entry of the game-server stand-in: `dotnet run --project stubs/GameServer [-- PORT]` (default 5080), stopped with Ctrl+C.
using System;
using System.Threading;

static class Program
{
	static void Main(string[] pArgs)
	{
		GameServer server = new GameServer();
		server.Start(pArgs.Length > 0 ? int.Parse(pArgs[0]) : 5080);
		Console.WriteLine("Game server on " + server.Url + " (set ELDAFEN_SERVER=" + server.Url.TrimEnd('/') + "; Ctrl+C stops it)");
		Thread.Sleep(Timeout.Infinite);
	}
}
