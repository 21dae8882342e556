/*
 * Keeps the last awakened instance in I, alongside two static race flags.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{
	public static CarController I;
	public static bool is_gameover;
	public static float multiplayer_start_time;

	public AudioSource myaudio;

	void Awake()
	{
		I = this;
	}
}
