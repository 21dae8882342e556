using UnityEngine;

public class Menu : MonoBehaviour
{
	public static Menu I;
	public static bool is_cheat_used;

	public Camera cam_menu;
	public TextMesh test_logs;
	public LayerMask raycastLayers;
	public Level[] levels;

	//shop
	public DonateItem[] donate_items;
	public GameObject restore_purchases_window;
	public TextMesh restore_purchases_label;

	//multiplayer results table
	public TextMesh multiplayer_results_pos, multiplayer_results_name, multiplayer_results_time, multiplayer_results_points;
	public Transform multiplayer_results_pos_marker;

	//joystick
	public GameObject current_button;
	public Color joystick_color_1, joystick_color_2;

	void Awake()
	{
		I = this;
	}

	/// <summary>
	/// Coins are kept in the secure prefs.
	/// </summary>
	public void AddCoins(int value, string item_type, string item_id)
	{
		Main.SET_SecurePlayersPrefs("coins", Main.GET_SecurePlayersPrefs("coins") + value);
		Main.AnalyticsAddCoins(value, item_type, item_id);
	}

	/// <summary>
	/// Hides each pack already bought: donate_pack_N is bought when "dN" is 1.
	/// </summary>
	public void CheckDonateItems()
	{
		foreach (DonateItem item in donate_items)
		{
			if (Main.GET_SecurePlayersPrefs(item.id.Replace("donate_pack_", "d")) == 1)
			{
				item.gameObject.SetActive(false);
			}
		}
	}

	public void ShowRestorePurchasesWindow(bool is_restored)
	{
		restore_purchases_window.SetActive(true);
		restore_purchases_label.text = Translate.I.DoTranslate(is_restored ? "RESTORE_OK" : "RESTORE_FAIL");
	}

	public void StartRaceGo(short id)
	{
		foreach (Level lvl in levels)
		{
			// There is no break, so with duplicate ids the last match wins; with no match,
			// current_level keeps its old value while the scene still loads.
			if (lvl.id == id)
			{
				Main.current_level = lvl;
			}
		}
		Main.LoadLevel("level" + id);
	}
}
