/*
 * Awake copies the five Inspector sources into statics, so any code can reach them once this
 * object wakes.
 */
using UnityEngine;

public class SoundScript : MonoBehaviour
{
	public static AudioSource MenuMusic, RaceMusic, Nitro1, Nitro2, FinalScene;

	public AudioSource menu_music, race_music, nitro_1, nitro_2, final_scene;

	void Awake()
	{
		MenuMusic = menu_music;
		RaceMusic = race_music;
		Nitro1 = nitro_1;
		Nitro2 = nitro_2;
		FinalScene = final_scene;
	}
}
