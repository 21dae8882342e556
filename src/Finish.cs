/*
 * Marks a finish object with its kind.
 */
using UnityEngine;

public class Finish : MonoBehaviour
{
	public FinishType type;
}
