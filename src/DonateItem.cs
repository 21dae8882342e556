/*
 * A shop pack: its store id and the text that shows its price.
 */
using UnityEngine;

public class DonateItem : MonoBehaviour
{
	public string id;
	public TextMesh price;
}
