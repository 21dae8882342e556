/*
 * Serializable data holders: Button records its transform's starting scale, while HelpItem and
 * Level keep progress in Main's hash-checked int prefs under keys built from an enum value or a
 * level id.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Button
{
	public Collider col;
	public UnityEngine.Transform trans;
	public Vector3 start_scale;
	public bool is_tap = false;
	
	public void SetScale()
	{
		if (trans != null)
		{
			start_scale = trans.localScale;
		}
	}
}


[System.Serializable]
public class HelpItem
{
	public HelpPage type;
	public GameObject go;
	public GameObject arrow_go;
	public bool is_repeatability;
	public bool is_completed;

	public void SetCompleted() {
		is_completed = true;
		// The key is "h" plus the page's enum number, e.g. "h3"; GetCompleted treats only a stored
		// 1 as completed, so the default 0 means not done.
		Main.SET_SecurePlayersPrefs ("h" + ((int)type).ToString (), 1);
	}
	public void GetCompleted() {
		int is_help_item_completed = Main.GET_SecurePlayersPrefs ("h" + ((int)type).ToString (), 0);
		is_completed = is_help_item_completed == 1;
	}
}


[System.Serializable]
public class Level
{
	public int id;

	/// <summary>
	/// The level's best points, kept in the secure prefs.
	/// </summary>
	public int GetCurrentPoints()
	{
		return Main.GET_SecurePlayersPrefs ("lvl_points_" + id.ToString ());
	}
}
