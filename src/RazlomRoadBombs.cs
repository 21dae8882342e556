/*
 * Activates only the object whose array index equals the difficulty's integer value and hides the
 * rest.
 */
using UnityEngine;

public class RazlomRoadBombs : MonoBehaviour {
    public GameObject[] gos;

	public void RespawnBombs (RazlomDifficulty difficulty) {
        for (int i = 0;  i < gos.Length; i++) {
            gos[i].SetActive(i == (int)difficulty);
        }
    }
}
