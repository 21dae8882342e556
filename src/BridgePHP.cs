using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The bridge to the game's PHP server: saves the player's results and loads the rating.
/// </summary>
public class BridgePHP : MonoBehaviour
{
	public static BridgePHP I;
	public static SN_PLATFORM sn;
	public static bool is_loading;
	public static Rating player;

	//the server's address, set for each build
	public string url = string.Empty;
	//flags by country id
	public Texture2D[] flags;

	private static string[] countries = { "", "US", "RU", "DE", "FR", "GB", "UA", "BR", "CN", "JP" };

	void Awake()
	{
		I = this;
		player = new Rating();
		player.id = Main.GET_NormalPlayersPrefsInt("player_id");
		player.name = Main.GET_NormalPlayersPrefsString("player_name", "Player");
		player.country_id = Main.GET_NormalPlayersPrefsInt("country_id");
	}

	/// <summary>
	/// A short country code, "" for an unknown id.
	/// </summary>
	public static string GetCountryNameFromID(int id)
	{
		return (id > 0 && id < countries.Length) ? countries[id] : string.Empty;
	}

	public Texture2D GetCountryTextureFromID(int id)
	{
		return (id > 0 && id < flags.Length) ? flags[id] : null;
	}

	public void StartUser(WWW_MODE mode, int tab = 0, int segment = 0)
	{
		StartCoroutine(PostUser(mode, tab, segment));
	}

	private IEnumerator PostUser(WWW_MODE mode, int tab, int segment)
	{
		is_loading = true;
		WWWForm form = new WWWForm();
		form.AddField("mode", mode.ToString());
		form.AddField("id", player.id);
		form.AddField("name", player.name);
		form.AddField("country", player.country_id);
		if (mode == WWW_MODE.LOAD_RATING)
		{
			RatingController.is_loading = true;
			form.AddField("tab", tab);
			form.AddField("segment", segment);
		}
		else
		{
			// This reads Menu.I.levels, so Menu must be awake before any save.
			int points = 0;
			foreach (Level lvl in Menu.I.levels)
			{
				points += lvl.GetCurrentPoints();
			}
			form.AddField("points", points);
		}

		WWW www = new WWW(url, form);
		yield return www;
		is_loading = false;

		// On a failed request nothing is parsed, and the error text goes to the rating window's
		// label when one exists.
		if (!string.IsNullOrEmpty(www.error))
		{
			Main.DebugLogError("BridgePHP " + mode + " FAIL: " + www.error);
			RatingController.is_loading = false;
			if (RatingController.I != null)
			{
				RatingController.I.error_label.text = www.error;
			}
		}
		else if (mode == WWW_MODE.LOAD_RATING)
		{
			//one row a line: pos, id, name, country id, points
			string[] lines = www.text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			Rating[] rows = new Rating[lines.Length];
			for (int i = 0; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split('\t');
				rows[i] = new Rating();
				rows[i].pos = int.Parse(cells[0]);
				rows[i].id = int.Parse(cells[1]);
				rows[i].name = cells[2];
				rows[i].country_id = int.Parse(cells[3]);
				rows[i].points = int.Parse(cells[4]);
			}
			RatingController.I.LoadRatingFromWWW(tab, segment, rows);
		}
		else
		{
			// The reply body must be the integer id; it is saved under player_id, the key Awake
			// reads back, so a player who starts at id 0 keeps the new id.
			player.id = int.Parse(www.text);
			PlayerPrefs.SetInt("player_id", player.id);
		}
	}
}
