// The host's part (stands in for Unity's player): `dotnet run --project Host [--data DIR] [--scene N]` starts the game and reads commands from standard input.
using System;
using System.IO;

static class Program
{
	static int Main(string[] _args)
	{
		string data = Path.Combine(HostSession.root, "Host", "data");
		int scene = 0;
		for (int i = 0; i + 1 < _args.Length; i++)
			if (_args[i] == "--data")
				data = _args[++i];
			else if (_args[i] == "--scene")
				scene = int.Parse(_args[++i]);
		HostSession session = new HostSession(data, scene);
		string line;
		while (!session.quit && (line = Console.ReadLine()) != null)
		{
			try
			{
				Console.Write(session.Execute(line));
			}
			catch (Exception e)
			{
				Console.WriteLine("host: " + e);
			}
		}
		if (!session.quit)
			session.Execute("quit");
		return 0;
	}
}
