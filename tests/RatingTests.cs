/*
 * Loads the rating window from a local test server and checks its rows, flags, scrolling and
 * segment switch, then checks the failure path when no server answers. Loading spans several
 * frames, so each check first waits for the static loading flag to clear.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RatingTests
{
	[Fact]
	public void RatingWindow_LoadsFromTheServer_MarksTheOwnRow_ScrollsAndSwitchesSegment()
	{
		GameServer server = Game.Server();
		MenuScene scene = Game.Menu(url: server.url);
		RatingController rating = scene.rating;
		// Player 4 is the own row, and the server's list puts that player fourth, under the name
		// DerbyDan.
		BridgePHP.player.id = 4;
		BridgePHP.player.country_id = 2;
		rating.gameObject.SetActive(true);
		Host.Frame(0.02f);
		// The loading indicator is shown in the first frame and hidden once loading ends.
		Assert.True(rating.loading_go.gameObject.activeSelf);
		Game.FramesUntil(() => !RatingController.is_loading);
		Host.Frame(0.02f);
		Assert.False(rating.loading_go.gameObject.activeSelf);
		Assert.Equal("RU", rating.local_segment_textmesh.text);
		// With the own row's colour tag stripped, the position column reads 1 to 11, one row per
		// line.
		Assert.Equal(Enumerable.Range(1, 11).Select(i => i + "\n"), rating.r_pos.text.Split('\n').SkipLast(1).Select(p => p.Replace("<color=#F75C32>", "").Replace("</color>", "") + "\n"));
		Assert.StartsWith("RoadKing\nZombieHunter\nNitroNina\n<color=#F75C32>DerbyDan</color>\n", rating.r_name.text);
		Transform[] flags = rating.flag_container.Cast<Transform>().ToArray();
		Assert.Equal(11, flags.Length);
		// The second row's flag uses the bridge's flag texture at index 2.
		Assert.Same(scene.bridge.flags[2], flags[1].GetComponent<Renderer>().material.mainTexture);
		Assert.True(rating.scroll_point.gameObject.activeSelf);

		// Dragging upward for five frames scrolls until the own row, position 4, comes first, and
		// the scroll marker rests at its bottom position.
		Input.mousePosition = new Vector3(640, 360);
		Input.SetMouseButton(0, true);
		Input.SetAxis("Mouse Y", 1);
		Game.Frames(5);
		Input.SetMouseButton(0, false);
		Assert.StartsWith("<color=#F75C32>4</color>\n5\n", rating.r_pos.text);
		Assert.Equal(rating.scroll_bottom_pos, rating.scroll_point.localPosition.y);
		// A wheel step of 0.5 scrolls back to the top.
		Input.SetAxis("Mouse ScrollWheel", 0.5f);
		Host.Frame(0.02f);
		Input.SetAxis("Mouse ScrollWheel", 0);
		Assert.StartsWith("1\n", rating.r_pos.text);

		// Segment 1 loads a four-row list; the chosen segment's renderer gets alpha 1 and the
		// other gets 0.2.
		rating.ChangeSegment(1);
		Game.FramesUntil(() => !RatingController.is_loading);
		Assert.Equal("ZombieHunter\n<color=#F75C32>DerbyDan</color>\nSpeedyG\nLuckyLuke\n", rating.r_name.text);
		Assert.Equal(new[] { 0.2f, 1f }, rating.segment_renderers.Select(r => r.material.color.a));
		// Switching back to segment 0 shows the earlier list straight away, with no load pending.
		rating.ChangeSegment(0);
		Assert.False(RatingController.is_loading);
		Assert.StartsWith("RoadKing\n", rating.r_name.text);
		server.Stop();
	}

	[Fact]
	public void RatingWindow_ShowsTheErrorWhenTheServerCannotBeReached()
	{
		// No server answers at this address, so the load fails: a LOAD_RATING FAIL error is
		// logged, the error label gets text and the name column stays empty.
		MenuScene scene = Game.Menu(url: "http://127.0.0.1:1/");
		string errors = Game.Errors(() =>
		{
			scene.rating.gameObject.SetActive(true);
			Game.FramesUntil(() => !RatingController.is_loading);
		});
		Assert.Contains("LOAD_RATING FAIL", errors);
		Assert.NotEqual("", scene.rating.error_label.text);
		Assert.Equal("", scene.rating.r_name.text);
	}
}
