/*
 * Drives the multiplayer car controller through a two-player race on one host, then checks the
 * text of the results table. Both players are server-side objects, and their commands are invoked
 * by SendMessage with the method name. Most steps advance frames before asserting, because the
 * controller acts on its update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RaceTests
{
	[Fact]
	public void TwoPlayerRace_AgreesALevel_Starts_SyncsPositions_AndFinishes()
	{
		MenuScene scene = Game.Menu();
		foreach (int id in new[] { 1, 2, 9 }) Main.SET_SecurePlayersPrefs("lvl_points_" + id, 100);
		MyNetworkCarController own = new GameObject("server_player").AddComponent<MyNetworkCarController>();
		// Only the first object is the local player, and both are server objects, so the shared
		// list holds two players after one frame.
		own.isLocalPlayer = own.isServer = true;
		MyNetworkCarController other = new GameObject("client_player").AddComponent<MyNetworkCarController>();
		other.isServer = true;
		Host.Frame(0.02f);
		Assert.Equal(2, MyNetworkCarController.all_players.Count);
		// Two touches while both players are present must not start the race, so the start time
		// stays at zero.
		Input.touches = new Touch[2];
		Host.Frame(0.02f);
		Assert.Equal(0f, CarController.multiplayer_start_time);
		Input.touches = new Touch[0];

		// A level count of 5 sent by the client leads to an agreed level of 1 or 2, and the scene
		// named "level" plus that id becomes active.
		other.gameObject.SendMessage("CmdDoLevelCount", (short)5);
		Assert.Contains(Main.current_level.id, new[] { 1, 2 });
		Assert.Equal("level" + Main.current_level.id, SceneManager.GetActiveScene().name);

		Main.instance_car = new GameObject("car");
		Main.instance_car.transform.position = new Vector3(0, 0, 50);
		own.SetCarTrans(Main.instance_car.transform);
		// Once the client reports its scene loaded, the start time lies ahead of the clock, and
		// the other player gets a transform of its own rather than the local car's.
		other.gameObject.SendMessage("CmdSceneLoaded");
		Game.Frames(30);
		Assert.True(CarController.multiplayer_start_time > Time.time);
		Assert.NotNull(other.trans);
		Assert.NotSame(Main.instance_car.transform, other.trans);

		Main.instance_car.transform.position = new Vector3(0, 1, 60);
		Host.Frame(0.02f);
		// Each frame the local car's z is copied into the controller, which here gives 60.
		Assert.Equal(60f, Game.Field<float>(own, "_posZ"));
		other.gameObject.SendMessage("CmdSendPosition", 2f, 70f);
		// A received z of 70 is not applied at once; only after 60 frames does the remote
		// transform sit at 70, to two decimals.
		Game.Frames(60);
		Assert.Equal(70f, other.trans.position.z, 2);

		other.gameObject.SendMessage("CmdFinishOnClient", 6543, (short)900, (short)120);
		Assert.True(other.is_finished);
		Assert.Equal(6543, other.race_time);
		Assert.Equal(120, other.points);
	}

	[Fact]
	public void ResultsTable_MarksTheOwnRow_CutsALongName_AndWritesTheTime()
	{
		MenuScene scene = Game.Menu();
		MyNetworkCarController player = new GameObject("player").AddComponent<MyNetworkCarController>();
		// The first row filled is drawn in the highlight colour and moves the marker to y -1.39.
		player.FillMultiplayerRating("2", "Player", 6543, 120);
		Assert.Equal(-1.39f, scene.menu.multiplayer_results_pos_marker.localPosition.y);
		// A 40-character name is cut to 31 characters.
		player.FillMultiplayerRating("1", new string('n', 40), 360000, 80);
		Assert.Equal("<color=#D9421EFF>2</color>\n1\n", scene.menu.multiplayer_results_pos.text);
		Assert.Equal("<color=#D9421EFF>Player</color>\n" + new string('n', 31) + "\n", scene.menu.multiplayer_results_name.text);
		// Times are in hundredths of a second: 6543 is 65.43 s, written 1:05.43, and 360000 is
		// 3600 s, written 60:00.00.
		Assert.Equal("<color=#D9421EFF>1:05.43</color>\n60:00.00\n", scene.menu.multiplayer_results_time.text);
		Assert.Equal("<color=#D9421EFF>120</color>\n80\n", scene.menu.multiplayer_results_points.text);
		MyNetworkCarController.ClearMultiplayerRating();
		Assert.Equal("", scene.menu.multiplayer_results_name.text);
	}
}
