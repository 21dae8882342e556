using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The game keeps static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
	/// <summary>A fresh run: an empty engine, the game's switches as a new run has them, then the menu scene.</summary>
	public static MenuScene Menu(SN_PLATFORM sn = SN_PLATFORM.PC_INTEL, string url = "http://127.0.0.1:1/")
	{
		Host.Reset();
		BridgePHP.sn = sn;
		RatingController.is_loading = BridgePHP.is_loading = CarController.is_gameover = false;
		Main.isTouch = Main.isLogs = Main.isFPS = false;
		Translate.lang_id = 0;
		Application.platform = RuntimePlatform.LinuxPlayer;
		MyNetworkCarController.all_players.Clear();
		typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		UnityPurchasing.paid = false;
		return new MenuScene(url);
	}

	public static void Frames(int count, float delta_time = 0.02f)
	{
		for (int i = 0; i < count; i++) Host.Frame(delta_time);
	}

	/// <summary>Frames until the answer from the server is in, five seconds at the most.</summary>
	public static void FramesUntil(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			Thread.Sleep(10);
			Host.Frame(0.02f);
		}
		Assert.True(done());
	}

	/// <summary>The game's server stand-in on a free loopback port, with the players of its example file.</summary>
	public static GameServer Server()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var server = new GameServer(port, Path.Combine(AppContext.BaseDirectory, "players.txt"));
		new Thread(server.Serve) { IsBackground = true }.Start();
		return server;
	}

	public static T Field<T>(object target, string name) =>
		(T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

	public static string Errors(Action action)
	{
		TextWriter before = Console.Error;
		var errors = new StringWriter();
		Console.SetError(errors);
		try { action(); }
		finally { Console.SetError(before); }
		return errors.ToString();
	}
}
