// Stand-in for the game's server, CDN and 2Cats house-ad API: the console start (port from args[0] or GAME_SERVER_PORT, content from GAME_SERVER_CONTENT, state file from GAME_SERVER_STATE); runs until killed.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			string strPort = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			int nPort = string.IsNullOrEmpty(strPort) ? 8090 : int.Parse(strPort);
			string strContentDir = Environment.GetEnvironmentVariable("GAME_SERVER_CONTENT");
			if (string.IsNullOrEmpty(strContentDir))
			{
				strContentDir = Server.DefaultContentDir();
			}

			string strStatePath = Environment.GetEnvironmentVariable("GAME_SERVER_STATE");
			Server server = Server.Start(nPort, strContentDir, string.IsNullOrEmpty(strStatePath) ? null : strStatePath);
			Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
