// Stand-in for the game's servers, as a process: dotnet run --project stubs/Server [httpPort] [sfsPort]
using System;
using System.Threading;

namespace StandInServer;

public static class Program {
	public static void Main(string[] args) {
		GameServer server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 0, args.Length > 1 ? int.Parse(args[1]) : 0);
		server.Start();
		Console.WriteLine("http " + server.HttpPort);
		Console.WriteLine("sfs " + server.SfsPort);
		Console.WriteLine(server.BaseUrl);
		ManualResetEvent stop = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
		AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
		stop.WaitOne();
		server.Stop();
	}
}
