/*
 * Pans a menu map with mouse drags, touch drags and quick swipes, keeping the map mesh's
 * world-space bounds covering the camera's view. deltaX and deltaY act as a velocity: input adds
 * to it, swipes set it, and LerpXY_0 decays it every frame. Update eases the scale toward 0.8,
 * recomputes the bounds and moves the transform by the clamped velocity.
 */
using UnityEngine;

public class MapController : MonoBehaviour
{
	private Transform trans;
	
	private float scale_value = 0.8f;
	private float deltaX;
	private float deltaY;
	
	//MAP VARIABLES
	public MeshFilter map_mesh;
	
	private float min_x;
	private float max_x;
	
	private float min_y;
	private float max_y;


	/// <summary>
	/// World-space viewport corners of Menu.I.cam_menu, filled by GetCameraBorder and shared by all
	/// instances.
	/// </summary>
	public static float cam_min_x;
	public static float cam_max_x;

	public static float cam_min_y;
	public static float cam_max_y;

	/// <summary>
	/// Clears leftover velocity so a re-enabled map does not drift.
	/// </summary>
	void OnEnable()
	{
		deltaX = deltaY = 0;
	}
	
	
	void Start ()
	{
		trans = transform;

		GetMapBorders();
		GetCameraBorder();
	}


	public static void GetCameraBorder()
	{
		var cam = Menu.I.cam_menu;
		Ray top_left = cam.ViewportPointToRay(new Vector2(0, 1));
		Ray bottom_right = cam.ViewportPointToRay(new Vector2(1, 0));
		cam_min_x = top_left.origin.x;
		cam_max_y = top_left.origin.y;
		cam_max_x = bottom_right.origin.x;
		cam_min_y = bottom_right.origin.y;
	}

    public Transform map_trans;
	/// <summary>
	/// Computes the bounding box of map_mesh's vertices in world space through map_trans, with the
	/// first vertex seeding all four values. It reruns each Update, since moving or scaling the map
	/// changes the box.
	/// </summary>
	void GetMapBorders()
	{
		for (int i = 0; i < map_mesh.mesh.vertices.Length; i++)
		{
			// MAP BORDERS
				
			// Отметок координаты углов.
			Vector3 borders_pos = map_trans.TransformPoint(map_mesh.mesh.vertices[i]);
				
			if (i == 0)
			{
				min_x = max_x = borders_pos.x;
				min_y = max_y = borders_pos.y;
			}
				
			if (borders_pos.x < min_x)
				min_x = borders_pos.x;
			if (borders_pos.x > max_x)
				max_x = borders_pos.x;
			
			if (borders_pos.y < min_y)
				min_y = borders_pos.y;
			if (borders_pos.y > max_y)
				max_y = borders_pos.y;
		}
	}
		
	/// <summary>
	/// Moves each velocity a fraction speed × deltaTime toward 0; speed 5 at 0.02 s keeps 90% per
	/// frame.
	/// </summary>
	void LerpXY_0(int speed)
	{
		deltaX = Mathf.Lerp(deltaX, 0, Time.deltaTime * speed);
		deltaY = Mathf.Lerp(deltaY, 0, Time.deltaTime * speed);
	}
		
	float fingerStartTime = 0.0f;
	float fingerStartPosX = 0.0f;
	float fingerStartPosY = 0.0f;
		
	float minSwipeDist  = 50.0f;
	float maxSwipeTime = 0.25f;

	void StartSwipe(float _pos_x, float _pos_y)
	{
		deltaY = deltaX = 0;

		fingerStartTime = Time.time;
		fingerStartPosX = _pos_x;
		fingerStartPosY = _pos_y;
	}

	/// <summary>
	/// A release under 0.25 s after a move of over 50 px on an axis sets that axis's velocity to
	/// distance/20. The sign follows the velocity built up while dragging, and Mathf.Sign gives +1
	/// for 0. Example: 200 px in 0.1 s gives 10.
	/// </summary>
	void EndSwipe(float _pos_x, float _pos_y)
	{
		float gestureTime = Time.time - fingerStartTime;
		float gestureDistX = Mathf.Abs(_pos_x - fingerStartPosX);
		float gestureDistY = Mathf.Abs(_pos_y - fingerStartPosY);
		//идет свайп
		if (gestureTime < maxSwipeTime && gestureDistX > minSwipeDist)
		{
			deltaX = gestureDistX/20 * Mathf.Sign(deltaX);
		}
		if (gestureTime < maxSwipeTime && gestureDistY > minSwipeDist)
		{
			deltaY = gestureDistY/20 * Mathf.Sign(deltaY);
		}
	}

	void Update ()
	{
		var scale = new Vector3(scale_value, scale_value, 1f);
		trans.localScale = Vector3.Lerp(trans.localScale, scale, 5f * Time.deltaTime);
		if (!Main.isTouch)
		{
			//скролим карту мышкой
			bool mouse_click_over_car = Physics.Raycast(Menu.I.cam_menu.ScreenPointToRay(Input.mousePosition), 40f, 1 << 21);
			if (Input.GetMouseButtonDown(0) && !mouse_click_over_car)
			{
				StartSwipe(Input.mousePosition.x, Input.mousePosition.y);
			}
			else if (Input.GetMouseButtonUp (0))
			{
				EndSwipe(Input.mousePosition.x, Input.mousePosition.y);
			}
		
			if (Input.GetMouseButton (0) && !mouse_click_over_car)
			{
				deltaX += Input.GetAxis ("Mouse X") * Main.screen_mouse_mult;
				deltaY += Input.GetAxis ("Mouse Y") * Main.screen_mouse_mult;
				LerpXY_0 (3);
			} else {
				LerpXY_0 (5);
			}
		}
		//скролим на телефоне
		else
		{
			processTouchInput();
		}
		GetMapBorders();
		// The bounds keep the map's right edge at or past the camera's right edge, and its left
		// edge at or before the camera's left edge. For example, max_x 12 with cam_max_x 10 lets
		// the map move left by at most 2. The vertical axis works the same way.
		float map_x = Mathf.Clamp(trans.position.x + deltaX * Time.deltaTime * 1.5f, trans.position.x - (max_x - cam_max_x), trans.position.x + (cam_min_x - min_x));
		float map_y = Mathf.Clamp(trans.position.y + deltaY * Time.deltaTime * 1.5f, trans.position.y - (max_y - cam_max_y), trans.position.y + (cam_min_y - min_y));
		Vector3 result = new Vector3(map_x, map_y, trans.position.z);
		
		trans.position = result;
	}
		
	private void processTouchInput()
	{
		// Zero or several touches only decay the velocity.
		if (Input.touchCount != 1) { LerpXY_0(5); return; }
		Touch touch = Input.GetTouch(0);
		if (touch.phase == TouchPhase.Began && !Physics.Raycast(Menu.I.cam_menu.ScreenPointToRay(touch.position), 40f, 1 << 21))
		{
			StartSwipe(touch.position.x, touch.position.y);
		}
		else if (touch.phase == TouchPhase.Ended)
		{
			EndSwipe(touch.position.x, touch.position.y);
		}
		// Only a Moved phase off layer 21 adds drag; anything else just decays the velocity.
		if (touch.phase != TouchPhase.Moved || Physics.Raycast(Menu.I.cam_menu.ScreenPointToRay(touch.position), 40f, 1 << 21)) {
			LerpXY_0(3);
			return;
		}
		Vector2 touchDeltaPosition = Main.FixTouchDelta(touch);

		deltaY += touchDeltaPosition.y * 0.1f * Main.screen_touch_mult;
		deltaX += touchDeltaPosition.x * 0.1f * Main.screen_touch_mult;
			
		LerpXY_0(3);
	}
}
