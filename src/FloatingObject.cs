/*
 * Remembers its local position at Awake, and ResetPosition moves it back there.
 */
using UnityEngine;

public class FloatingObject : MonoBehaviour
{
	private Vector3 start_pos;

	void Awake()
	{
		start_pos = transform.localPosition;
	}

	public void ResetPosition()
	{
		transform.localPosition = start_pos;
	}
}
