[System.Serializable]
public class Car
{
	public int price;
	public float upgrades_koef = 1f;

	/// <summary>
	/// The car chosen last, 0 when none is saved.
	/// </summary>
	public static int GetLastCarID()
	{
		return Main.GET_SecurePlayersPrefs ("last_car", 0);
	}
}
