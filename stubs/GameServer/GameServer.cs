// Stand-in for the game's server: answers BridgePHP's forms on 127.0.0.1 at the port given on the
// command line. SAVE_RESULTS keeps the player's row (a new id for id 0) and answers the id;
// LOAD_RATING answers the rows by points, one a line: position, id, name, country id, points, with
// segment 1 keeping the asking player's country only. One table serves every tab. It may start from
// a players file: id, name, country id and points, tab separated, one player a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

public class GameServer
{
	class Player
	{
		public int id, country, points;
		public string name;
	}

	readonly List<Player> players = new List<Player>();
	readonly HttpListener listener = new HttpListener();
	public readonly string url;

	public static void Main(string[] args)
	{
		var server = new GameServer(int.Parse(args[0]), args.Length > 1 ? args[1] : null);
		Console.WriteLine("Game server stand-in at " + server.url);
		server.Serve();
	}

	public GameServer(int port, string players_file)
	{
		if (players_file != null)
			foreach (string[] cells in File.ReadAllLines(players_file).Where(l => l.Trim() != "").Select(l => l.Split('\t')))
				players.Add(new Player { id = int.Parse(cells[0]), name = cells[1], country = int.Parse(cells[2]), points = int.Parse(cells[3]) });
		url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(url);
		listener.Start();
	}

	/// <summary>Answers requests until Stop.</summary>
	public void Serve()
	{
		try
		{
			while (true) Answer(listener.GetContext());
		}
		catch (HttpListenerException) { }
	}

	public void Stop() => listener.Stop();

	void Answer(HttpListenerContext context)
	{
		Dictionary<string, string> form = new StreamReader(context.Request.InputStream).ReadToEnd()
			.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(pair => pair.Split('='))
			.ToDictionary(pair => WebUtility.UrlDecode(pair[0]), pair => WebUtility.UrlDecode(pair.Length > 1 ? pair[1] : ""));
		int Field(string name) => form.TryGetValue(name, out string v) && int.TryParse(v, out int i) ? i : 0;
		int id = Field("id"), country = Field("country"), segment = Field("segment");
		string answer;
		form.TryGetValue("mode", out string mode);
		if (mode == "SAVE_RESULTS")
		{
			Player p = players.Find(x => x.id == id && id != 0);
			if (p == null) players.Add(p = new Player { id = players.Select(x => x.id).DefaultIfEmpty(0).Max() + 1 });
			p.name = form.GetValueOrDefault("name", "");
			p.country = country;
			p.points = Field("points");
			answer = p.id.ToString();
		}
		else if (mode == "LOAD_RATING")
		{
			answer = string.Join("\n", players.Where(x => segment == 0 || x.country == country)
				.OrderByDescending(x => x.points).Select((x, i) => $"{i + 1}\t{x.id}\t{x.name}\t{x.country}\t{x.points}"));
		}
		else
		{
			context.Response.StatusCode = 400;
			answer = "unknown mode";
		}
		byte[] bytes = Encoding.UTF8.GetBytes(answer);
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}
}
