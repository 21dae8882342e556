/*
 * Holds global settings, shared prefabs and static helpers for the whole game through a singleton
 * set in Awake. Start loads the prefs key from the MainMenu resource, flags winter, restores the
 * last car, measures the aspect ratio and, on some platforms, lowers car prices. Progress ints go
 * through the secure prefs pair, which stores each value beside a hash of its text plus secret_my.
 * Scene changes first stop scene audio, optionally after a one-second real-time freeze.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Main : MonoBehaviour
{
	public static Main I;
	public static MainMenu main_menu;
	public static float game_version = 0.95f;

	public static string secret_my;
	public static bool isSound = true;
	public static bool isMusic = true;
	public static string android_id;
	public static bool android_id_init;
	public static bool isTouch = false;
	public static bool isJoystick = false;
	public static bool isBlockInputThenLoadingLevel;
	public static GFX GraphicsQuality = GFX.HIGH;
	public static bool isTiltWithButtons = false;
	public static bool isFPS = false;
	public static bool isLogs = false;
	public static float screen_touch_mult = 1.0f;
	public static float screen_mouse_mult = 1f;
	public static float aspect_ratio = 1.7f;
	public static bool isCaptureVideo = false;

	public static int current_car_id;
	public static Level current_level;
	
	public static int current_level_clicks;
	public static float start_time_loading_scene;
	public static float start_realtime;

	public static GameObject instance_car;

	public static Transform instance_projector;
	public Car[] cars;

	public GameObject expl_big;
	public GameObject expl_very_small_fast;
	public GameObject expl_very_big_fast;
	public GameObject expl_plus_small;
	public GameObject expl_plus_big;
	public Material crashed_car;
	public Material ghost_car;
	
	public LayerMask fire_layers;
	public LayerMask check_underground_layers;

	public Color color_desert_and_forest;
	public Color color_city;
	public Color color_winter;
	public GameObject wheels_dust;
	public GameObject projector;
	public GameObject bullet_trail;
	public GameObject bullet_impact_ground;
	public GameObject smoke_for_ghost;
	public GameObject water_splash;
	public GameObject wood_box_smoke;
	public GameObject blood_small;
	public GameObject blood_big;
	public static bool allow_to_show_hint_on_gameover;

	private bool is_winter;

	public Texture2D zombie_fat_normal_texture;
	public Texture2D zombie_dead_moroz_texture;
	public Material zombie_fat_material;
	public Material gameplay_gui_default;
	public Material gameplay_gui_anim;
	public GameObject[] zombie_parts_array = new GameObject[9];

	void Awake()
	{
		I = this;
	}

	/// <summary>
	/// Starts from a fixed 64-bit seed and, for each char, adds its code and then multiplies by a
	/// second constant, letting ulong overflow wrap. Returns the decimal text, so an empty string
	/// gives the seed itself. The same input always gives the same output, which the secure prefs
	/// depend on.
	/// </summary>
	public static string CalculateFastHash(string read)
	{
		ulong hashedValue = 3074457345618258791ul;
		for (int i = 0; i < read.Length; i++)
		{
			hashedValue += read[i];
			hashedValue *= 3074457345618258799ul;
		}
		return hashedValue.ToString();
	}

	void Start()
	{
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        // Loads secret_my before the later calls here so that any secure-prefs access hashes with
        // it.
        LoadMainMenu();

		// December or January counts as winter.
		int month = System.DateTime.Now.Month;
		if ((month == 12) || (month == 1))
		{
			is_winter = true;
		}
		current_car_id = Car.GetLastCarID();
		UpdateAspectRatio();
		if ((BridgePHP.sn == SN_PLATFORM.PREMIUM) || (BridgePHP.sn == SN_PLATFORM.PREMIUM_NO_WWW) || (BridgePHP.sn == SN_PLATFORM.WEBGL_PORTALS)
			 || (BridgePHP.sn == SN_PLATFORM.PC_INTEL) || (BridgePHP.sn == SN_PLATFORM.PC_GAMETOP))
		{
			EasyBalance();
		}
	}

	public static void UpdateAspectRatio() {
        aspect_ratio = (float)Screen.width / Screen.height;
	}

    public static Vector2 FixTouchDelta(Touch touch)
    {
        return touch.deltaPosition;
    }

	/// <summary>
	/// Index 0 keeps its price. Index 1 is divided by 130, indices 2 and 3 by 150, and 4 and up by
	/// 180, each rounded to whole hundreds. Every car's upgrades_koef is halved. Example: 13000 at
	/// index 1 gives round(100) × 100 = 10000. It edits the assets in place, so a second call cuts
	/// again.
	/// </summary>
	public void EasyBalance()
	{
		for (int i = 0; i < cars.Length; i++)
		{
			if (i > 0)
			{
				if (i == 1) {
					cars [i].price = Mathf.RoundToInt (cars [i].price / 130f) * 100;
				} else {
					if (i >= 4) {
						cars [i].price = Mathf.RoundToInt (cars [i].price / 180f) * 100;
					} else {
						cars [i].price = Mathf.RoundToInt (cars [i].price / 150f) * 100;
					}
				}
			}
			cars [i].upgrades_koef /= 2f;
		}
	}

	/// <summary>
	/// Queries Android's AdvertisingIdClient through JNI; any exception is logged and the ID stays
	/// empty. An empty ID, or one under 20 chars, is replaced by SystemInfo.deviceUniqueIdentifier.
	/// </summary>
	public static string GetGoogleAdvertisingID() {
		string advertising_id = string.Empty;
		try
		{
			AndroidJavaClass unity_player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject current_activity = unity_player.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass advertising_id_client = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
			AndroidJavaObject advertising_id_info = advertising_id_client.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo",current_activity);
			advertising_id = advertising_id_info.Call<string>("getId").ToString();
			DebugLog ("advertisingID: " + advertising_id);
		}
		catch (Exception e)
		{
		    Debug.LogError("GetGoogleAdvertisingID FAILED: " + e.Message);
		}
		if (advertising_id == string.Empty || advertising_id.Length < 20)
		{
			advertising_id = SystemInfo.deviceUniqueIdentifier;
		}
		return advertising_id;
	}

	public static string GetDeviceUniqueID() {
		return SystemInfo.deviceUniqueIdentifier;
	}

	/// <summary>
	/// Stops audio tied to the scene being left: build index 1 is the menu and higher indices are
	/// race scenes. Race music keeps playing only when the target has the active scene's name, so
	/// restarting a level does not restart the track. A delayed load needs a live I; otherwise the
	/// scene loads at once.
	/// </summary>
	public static void LoadLevel(string new_lvl_name, bool is_delay = false)
	{
		int current_lvl_id = SceneManager.GetActiveScene().buildIndex;
		start_time_loading_scene = Time.realtimeSinceStartup;
		if (current_lvl_id == 1)
		{
			//Если МЕНЮ, то останавливаем музыку меню
			if (SoundScript.MenuMusic.isPlaying)
			{
				SoundScript.MenuMusic.Stop();
			}
		}
		else if (current_lvl_id > 1)
		{
			if (CarController.I != null)
			{
				SoundScript.Nitro1.Pause();
				SoundScript.Nitro2.Pause();

				CarController.I.myaudio.Stop();

				if (SoundScript.FinalScene.isPlaying)
				{
					SoundScript.FinalScene.Stop();
				}
			}
			//Если не try Again или не новый уровень, то останавливаем музыку Race
			if (SoundScript.RaceMusic.isPlaying)
			{
				if (SceneManager.GetActiveScene().name != new_lvl_name)
				{
					SoundScript.RaceMusic.Stop();
				}
			}
		}
		if (is_delay && I != null)
		{
			I.StartCoroutine(LoadLevelWithDelay(new_lvl_name));
			return;
		}
		else
		{
			SceneManager.LoadScene(new_lvl_name);
		}
	}

	/// <summary>
	/// Sets timeScale to 0 and polls realtimeSinceStartup each frame, because scaled time stops
	/// while frozen. After one real second it restores timeScale to 1 and loads the scene.
	/// </summary>
	public static IEnumerator LoadLevelWithDelay(string new_lvl_name)
	{
		isBlockInputThenLoadingLevel = true;
		
		Time.timeScale = 0;
		float pauseEndTime = Time.realtimeSinceStartup + 1f;
		while (Time.realtimeSinceStartup < pauseEndTime)
		{
			yield return 0;
		}
		Time.timeScale = 1;
		SceneManager.LoadScene(new_lvl_name);
	}

	/// <summary>
	/// In winter, levels 4 and 8 get zombie_dead_moroz_texture and every other level gets the
	/// normal texture; outside winter it is always the normal one. Nothing changes if the level or
	/// any of the three assets is null.
	/// </summary>
	public void CheckDeadMoroz()
	{
		if ((current_level != null) && (zombie_dead_moroz_texture != null)
			&& (zombie_fat_normal_texture != null) && (zombie_fat_material != null))
		{
			if (is_winter)
			{
				if ((current_level.id == 4) || (current_level.id == 8))
				{
					zombie_fat_material.mainTexture = zombie_dead_moroz_texture;
				}
				else
				{
					zombie_fat_material.mainTexture = zombie_fat_normal_texture;
				}
			}
			else
			{
				zombie_fat_material.mainTexture = zombie_fat_normal_texture;
			}
		}
	}

	/// <summary>
	/// Greedy word wrap: each word plus a space is appended and the renderer's world width is
	/// checked. If the width exceeds max_size, the text reverts and that word starts a new line.
	/// Example: if "go to " fits but "go to map " does not, the result is "go to" with "map " on a
	/// second line, and 2 is returned.
	/// </summary>
	public static int SetText(TextMesh textMesh, String text, float max_size) {
		int lines = 1;
		string previous_text = string.Empty;
		textMesh.text = string.Empty;
		Renderer text_renderer = textMesh.GetComponent<Renderer>();
		
		string[] words = text.Split(' ');
		for (int i = 0; i < words.Length; i++)
		{
			textMesh.text += words[i] + " ";
			if (text_renderer.bounds.size.x > max_size)
			{
				textMesh.text = previous_text.TrimEnd() + Environment.NewLine + words[i] + " ";
				lines++;
			}
			previous_text = textMesh.text;
		}
		return lines;
	}

	/// <summary>
	/// Returns uppercase RRGGBB with alpha dropped: (255, 128, 0) gives "FF8000".
	/// </summary>
	public static string ColorToHex(Color32 color)
	{ 
		return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2"); 
	} 

	/// <summary>
	/// Clamps value to 0..1 and adds a decaying sine, so the curve overshoots and then settles.
	/// Value 0 gives start. Value 1 gives end, because (1 - value) zeroes the wobble and the last
	/// factor becomes 1.
	/// </summary>
	public static float Berp(float start, float end, float value) {
		value = Mathf.Clamp01(value);
		value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
		return start + (end - start) * value;
	}

	/// <summary>
	/// Value is not clamped. Value 1 stops 1/1024 of the distance short of end; for example, 0 to
	/// 100 gives about 99.9.
	/// </summary>
	public static float easeOutExpo (float start, float end, float value) {
		end -= start;
		return end * ( -Mathf.Pow( 2, -10 * value ) + 1 ) + start;
	}

	/// <summary>
	/// Fade In starts playback and rises from 0 to 0.7; Fade Out falls from the current volume to 0
	/// and then stops the source. i grows by deltaTime/timer on each pass. With timer 0 the step is
	/// infinite, Lerp clamps, and the end volume is set in one pass.
	/// </summary>
	public IEnumerator FadeAudio(AudioSource _audio, float timer, Fade fadeType)
	{
		float start = fadeType == Fade.In ? 0f : _audio.volume;
		float end = fadeType == Fade.In ? 0.7f : 0.0f;
		float i = 0.0f;
		float step = 1.0f / timer;
		
		if (fadeType == Fade.In)
		{
			_audio.Play();
		}
		
		while (i <= 1.0f)
		{
			i += step * Time.deltaTime;
			_audio.volume = Mathf.Lerp(start, end, i);
			yield return new WaitForSeconds(timer > 0 ? step * Time.deltaTime : 0);
		}
		if (fadeType == Fade.Out)
		{
			_audio.Stop();
		}
	}

	/// <summary>
	/// A missing resource makes the cast null and the field read throw. The error is logged and
	/// secret_my keeps its previous value.
	/// </summary>
	public static void LoadMainMenu()
	{
		try
		{
			MainMenu testAsset1 = (MainMenu)Resources.Load("MainMenu", typeof(MainMenu));
			secret_my = testAsset1.scrt;
		}
		catch (System.Exception ex)
		{
			DebugLogError("Error getting MainMenu in Main.cs: " + ex.Message);
		}
	}

	public static bool HAS_KeyPlayersPrefs(string key)
	{
		return PlayerPrefs.HasKey (key);
	}

	public static void DELETE_KeyPlayerPrefs(string key) {
		PlayerPrefs.DeleteKey (key);
	}
	public static void DELETE_ALLPlayerPrefs() {
		PlayerPrefs.DeleteAll ();
	}

	public static int GET_NormalPlayersPrefsInt(string key, int default_value = 0)
	{
		if (PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetInt(key);
		}
		else
		{
			return default_value;
		}
	}
	public static string GET_NormalPlayersPrefsString(string key, string default_value = "")
	{
		if(PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetString(key);
		}
		else
		{
			return default_value;
		}
	}

    public static void SET_NormalPlayersPrefsString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }


	/// <summary>
	/// Loads secret_my if it is empty. The stored int is accepted only if key + "_hash" equals
	/// CalculateFastHash of its decimal text joined with secret_my; for example, 5 is checked
	/// against the hash of "5" + secret_my. On a mismatch, including a missing hash, the key is
	/// rewritten to default_value with a new hash. An absent key returns the default without
	/// writing anything.
	/// </summary>
	public static int GET_SecurePlayersPrefs(string key, int default_value = 0)
	{
		if (secret_my == null || secret_my == string.Empty)
		{
			LoadMainMenu();
        }
		if(PlayerPrefs.HasKey(key))
		{
			int secure_value = PlayerPrefs.GetInt (key);
            bool current_hash_is_correct = (PlayerPrefs.GetString(key + "_hash") == CalculateFastHash(secure_value + Main.secret_my));
		    if (current_hash_is_correct) {
				return secure_value;
			} else
			{
				SET_SecurePlayersPrefs(key, default_value);
				return default_value;
			}
		}
		else
		{
			return default_value;
		}
	}
	
	/// <summary>
	/// Does not load secret_my itself, so it must already be loaded for later reads to match this
	/// hash.
	/// </summary>
	public static void SET_SecurePlayersPrefs(string key, int value)
	{
		PlayerPrefs.SetInt (key, value);
		PlayerPrefs.SetString (key + "_hash", CalculateFastHash(value + Main.secret_my));
	}

	/// <summary>
	/// Every Analytics method here returns at once when Menu.is_cheat_used is set, except
	/// AnalyticsErrors, which has no such guard.
	/// </summary>
	public static void AnalyticsBusinessEvent(string iso_currency, decimal amount, string itemId, string receipt = "", string signature = "") {
		if (Menu.is_cheat_used) {return;}
		int price = (int)(amount*100);
		string itemType = "Shop";
    }

	public static void AnalyticsAddCoins(int value, string item_type, string item_id)
	{
		if (Menu.is_cheat_used) {return;}
    }

	public static void AnalyticsDecreaseCoins(int value, string item_type, string item_id)
	{
        if (Menu.is_cheat_used) {return;}
    }

	public static void AnalyticsTutorial(HelpItem help_item) {
        if (Menu.is_cheat_used) {return;}
	}

	public static void AnalyticsLevel(LevelStatus status, int points, bool is_ghost = false, string win_or_lose = "", int dist_perc = 0)
	{
		if (Menu.is_cheat_used) {return;}
    }

    public static void AnalyticsLevelCompleteAttempts()
    {
        if (Menu.is_cheat_used) {return;}
    }


    public static void AnalyticsScreenshotPosted(ShareType share_type)
    {
        if (Menu.is_cheat_used) {return;}
        string share_type_str = share_type.ToString();
    }


	public static void AnalyticsPurchaseNotValid(int type_validation) {
		if (Menu.is_cheat_used) {return;}
	}


	public static void AnalyticsAchComplete(int ach_id)
	{
        if (Menu.is_cheat_used) {return;}
    }


	public static void AnalyticsResetProfile(int complete_lvls) {
        if (Menu.is_cheat_used) {return;}
    }

	public static void AnalyticsSyncProfile(string sync_type) {
		if (Menu.is_cheat_used) {return;}
	}

	public static void AnalyticsErrors(string error_text) {
	}


	public static void AnalyticsShowSaveFuelWindow(int fuel_used_perc) {
		if (Menu.is_cheat_used) {return;}
	}

	public static void DebugLog(System.Object text)
	{
		if (Application.isEditor || Main.isLogs) {
			Debug.Log(text);
			DebugLogTest(text.ToString ());
		}
	}

	/// <summary>
	/// Runs only when isFPS, isLogs and Translate.lang_id == 8 all hold and Menu.I.test_logs
	/// exists. Texts over 200 chars keep their first 199. More than 29 newline-separated pieces
	/// clear the panel, which then restarts with a "LOGS:" header.
	/// </summary>
	public static void DebugLogTest(string text)
	{
		if (Main.isFPS && Main.isLogs && Translate.lang_id == 8)
		{
			if (Menu.I != null && Menu.I.test_logs != null)
			{
				if (Menu.I.test_logs.gameObject.activeSelf == false)
				{
					Menu.I.test_logs.gameObject.SetActive(true);
				}
				if (text.Length > 200)
				{
					text = text.Substring(0, 199);
				}
				int count = Menu.I.test_logs.text.Split('\n').Length;
				if (count > 29)
				{
					Menu.I.test_logs.text = string.Empty;
				}
				if (Menu.I.test_logs.text == string.Empty)
				{
					Menu.I.test_logs.text += "LOGS: " + Environment.NewLine;
				}
				Menu.I.test_logs.text += text + Environment.NewLine;
			}
		}
	}

	/// <summary>
	/// Always reaches the console; the panel is written only under DebugLogTest's conditions.
	/// </summary>
	public static void DebugLogError(string text)
	{
		Debug.LogError(text);
		DebugLogTest(text);
		AnalyticsErrors(text);
	}
}

public class MainMenu : ScriptableObject
{
	public string scrt;
	public string gggl;
}
