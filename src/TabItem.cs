/*
 * A rating tab button that carries its numeric index.
 */
using UnityEngine;

public class TabItem : MonoBehaviour
{
	public int id;
}
