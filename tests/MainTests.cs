/*
 * Tests the game's Main class in a fresh run started by Game.Menu for each test: secure and plain
 * prefs, what Start reads and rebalances, scene loads and their music, the delayed load, the
 * winter texture, text wrapping, small math helpers, audio fades, the advertising id fallback and
 * the on-screen log panel. The tests move time with Host.Frame or Game.Frames and then read the
 * results from static state, PlayerPrefs, SceneManager and components.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MainTests
{
	[Fact]
	public void SecurePrefs_HashWithTheAssetSalt_AndAChangedValueReadsAsTheDefault()
	{
		Game.Menu();
		Main.SET_SecurePlayersPrefs("coins", 500);
		Assert.False(string.IsNullOrEmpty(Main.secret_my));
		Assert.Equal(Main.CalculateFastHash("500" + Main.secret_my), PlayerPrefs.GetString("coins_hash"));
		Assert.Equal(500, Main.GET_SecurePlayersPrefs("coins"));

		// Writing the value directly leaves coins_hash holding the hash of "500", so the value no
		// longer matches its hash and the read gives the default passed in, 7.
		PlayerPrefs.SetInt("coins", 99999);
		Assert.Equal(7, Main.GET_SecurePlayersPrefs("coins", 7));
		// With the hash removed as well, the read gives 0, and the stored coins value also reads
		// as 0 afterwards.
		PlayerPrefs.DeleteKey("coins_hash");
		Assert.Equal(0, Main.GET_SecurePlayersPrefs("coins"));
		Assert.Equal(0, PlayerPrefs.GetInt("coins"));

		// A page marked completed by one HelpItem is read back by a new HelpItem of the same page,
		// through the secure pref "h3" holding 1.
		new HelpItem { type = (HelpPage)3 }.SetCompleted();
		var help = new HelpItem { type = (HelpPage)3 };
		help.GetCompleted();
		Assert.True(help.is_completed);
		Assert.Equal(1, Main.GET_SecurePlayersPrefs("h3"));
		// "name" was never written in this run, so the plain read gives the default, "x".
		Assert.Equal("x", Main.GET_NormalPlayersPrefsString("name", "x"));
	}

	[Theory]
	[InlineData(SN_PLATFORM.PC_INTEL, new[] { 0, 5000, 5000, 5300, 5000 }, 0.5f)]
	[InlineData(SN_PLATFORM.WEBGL_VK, new[] { 0, 6500, 7500, 8000, 9000 }, 1f)]
	public void Start_ReadsLastCarAndScreen_AndRebalancesPricesOnPremiumAndPC(SN_PLATFORM sn, int[] prices, float upgrades_koef)
	{
		MenuScene scene = Game.Menu(sn);
		Main.LoadMainMenu();
		// last_car is written after the menu is loaded and before the first frame, and the asserts
		// expect that first frame to have read it.
		Main.SET_SecurePlayersPrefs("last_car", 3);
		Host.Frame(0.02f);
		Assert.Equal(3, Main.current_car_id);
		// The Screen class defaults to 1280 by 720, so the expected ratio is 1280 / 720, about
		// 1.778.
		Assert.Equal(1280f / 720f, Main.aspect_ratio);
		Assert.Equal(prices, scene.main.cars.Select(car => car.price));
		Assert.All(scene.main.cars, car => Assert.Equal(upgrades_koef, car.upgrades_koef));
		// The expected flag follows the clock on the day the test runs: true only in December and
		// January.
		Assert.Equal(DateTime.Now.Month == 12 || DateTime.Now.Month == 1, Game.Field<bool>(scene.main, "is_winter"));
	}

	[Fact]
	public void LoadLevel_StopsMenuMusic_KeepsRaceMusicOnARetryOnly()
	{
		Game.Menu();
		Host.Frame(0.02f);
		SoundScript.MenuMusic.Play();
		Main.LoadLevel("level2");
		Assert.False(SoundScript.MenuMusic.isPlaying);
		// The build index is level2's position in Host.scenes, which SceneManager.LoadScene looks
		// up by name.
		Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);

		CarController car = new GameObject("car").AddComponent<CarController>();
		car.myaudio = car.gameObject.AddComponent<AudioSource>();
		car.myaudio.Play();
		SoundScript.Nitro1.Play();
		SoundScript.RaceMusic.Play();
		// Loading level2 again while level2 is active counts as a retry: race music keeps playing,
		// while the car's audio and the nitro sound stop.
		Main.LoadLevel("level2");
		Assert.True(SoundScript.RaceMusic.isPlaying);
		Assert.False(car.myaudio.isPlaying);
		Assert.False(SoundScript.Nitro1.isPlaying);
		Main.LoadLevel("menu");
		Assert.False(SoundScript.RaceMusic.isPlaying);
	}

	[Fact]
	public void LoadLevel_Delayed_WaitsOneSecondOfRealTimeWithTheGamePaused()
	{
		Game.Menu();
		Host.Frame(0.02f);
		Main.LoadLevel("level1", true);
		// A delayed load pauses the game at once by setting timeScale to 0.
		Assert.Equal(0, Time.timeScale);
		// At 0.02 s per frame, 45 frames are 0.9 s, which is short of the one second wait, so the
		// menu is still active.
		Game.Frames(45);
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		// Ten more frames bring the total to 55, or 1.1 s, past the wait: level1 is now loaded and
		// timeScale is back at 1.
		Game.Frames(10);
		Assert.Equal("level1", SceneManager.GetActiveScene().name);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void CheckDeadMoroz_WinterTextureInWinterOnLevels4And8Only()
	{
		MenuScene scene = Game.Menu();
		Main main = scene.main;
		main.zombie_fat_normal_texture = new Texture2D(8, 8);
		main.zombie_dead_moroz_texture = new Texture2D(8, 8);
		main.zombie_fat_material = new Material();
		var is_winter = typeof(Main).GetField("is_winter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		is_winter.SetValue(main, true);
		// Level 5 gets the normal texture and levels 4 and 8 get the winter texture. The final 4,
		// which follows 5, shows that the winter texture is set again after a switch away from it.
		foreach (int id in new[] { 4, 8, 5, 4 })
		{
			Main.current_level = new Level { id = id };
			main.CheckDeadMoroz();
			Assert.Same(id == 5 ? main.zombie_fat_normal_texture : main.zombie_dead_moroz_texture, main.zombie_fat_material.mainTexture);
		}
		// current_level is still id 4 from the loop, yet with winter off the normal texture is
		// used.
		is_winter.SetValue(main, false);
		main.CheckDeadMoroz();
		Assert.Same(main.zombie_fat_normal_texture, main.zombie_fat_material.mainTexture);
	}

	[Fact]
	public void SetText_WrapsWordsToTheWidth_AndTheSmallHelpersHoldTheirEnds()
	{
		Game.Menu();
		TextMesh text = new GameObject("text").AddComponent<TextMesh>();
		// At width 0.85 "aaa bbb" fits on the first line and "ccc" wraps to the second. The text
		// keeps a space after the last word.
		Assert.Equal(2, Main.SetText(text, "aaa bbb ccc", 0.85f));
		Assert.Equal("aaa bbb\nccc ", text.text);
		Assert.Equal(2, Main.SetText(text, "a verylongwordhere", 0.5f));

		// The alpha byte is dropped: 255, 128, 0 become FF, 80 and 00.
		Assert.Equal("FF8000", Main.ColorToHex(new Color32(255, 128, 0, 10)));
		// A value below the range, -1, still gives the start, 2, and 1 gives the end, 10.
		Assert.Equal(2f, Main.Berp(2, 10, -1));
		Assert.Equal(10f, Main.Berp(2, 10, 1));
		// The expected value is 1 - 2^-10 = 1023/1024, about 0.99902, checked to five decimal
		// places.
		Assert.Equal(1f - 1f / 1024f, Main.easeOutExpo(0, 1, 1), 5);
	}

	[Fact]
	public void FadeAudio_InStartsAndRisesTo07_OutEndsStopped()
	{
		MenuScene scene = Game.Menu();
		var audio = new GameObject("audio").AddComponent<AudioSource>();
		// StartCoroutine runs the fade up to its first yield immediately, so the source is already
		// playing before any frame runs.
		scene.main.StartCoroutine(scene.main.FadeAudio(audio, 0.5f, Fade.In));
		Assert.True(audio.isPlaying);
		// Sixty frames of 0.02 s are 1.2 s, well past the 0.5 s fade, so the volume has settled at
		// its end value.
		Game.Frames(60);
		Assert.Equal(0.7f, audio.volume, 3);
		scene.main.StartCoroutine(scene.main.FadeAudio(audio, 0.5f, Fade.Out));
		Game.Frames(60);
		Assert.Equal(0f, audio.volume, 3);
		Assert.False(audio.isPlaying);
	}

	[Fact]
	public void AdvertisingID_FallsBackToTheDeviceIdWithoutJava()
	{
		string id = null;
		// AndroidJavaObject always throws in this engine, so the lookup writes its failure to the
		// error stream and returns the device id instead. That id is a SHA-1 hash in lowercase
		// hex, 40 characters long.
		Assert.Contains("GetGoogleAdvertisingID FAILED", Game.Errors(() => id = Main.GetGoogleAdvertisingID()));
		Assert.Equal(Main.GetDeviceUniqueID(), id);
		Assert.True(id.Length >= 20);
	}

	[Fact]
	public void DebugLog_FillsTheOnScreenPanel_WhichRestartsWhenFull()
	{
		MenuScene scene = Game.Menu();
		// With isLogs still false from Game.Menu, the message does not show the panel.
		Main.DebugLog("hidden");
		Assert.False(scene.menu.test_logs.gameObject.activeSelf);

		Main.isLogs = Main.isFPS = true;
		Translate.lang_id = 8;
		Main.DebugLog("first");
		Assert.True(scene.menu.test_logs.gameObject.activeSelf);
		Assert.Equal("LOGS: \nfirst\n", scene.menu.test_logs.text);
		// Twenty-seven more lines, on top of "first", fill the panel. The error that follows
		// restarts the panel with only itself, cut to its first 199 characters ("GONE" plus 195
		// x), while the full text still goes to the error stream.
		for (int i = 0; i < 27; i++) Main.DebugLog(i);
		Assert.Contains("GONE", Game.Errors(() => Main.DebugLogError("GONE" + new string('x', 300))));
		Assert.Equal("LOGS: \nGONE" + new string('x', 195) + "\n", scene.menu.test_logs.text);
	}
}
