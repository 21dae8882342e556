/*
 * Tests the menu through input fed to the Input class and frames run by Host: the map drags with
 * the mouse or one finger, keeps moving after a swipe, stops at its view limits and never starts a
 * drag over a car. A further test covers how local notifications are scheduled, kept aside and
 * brought back.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void Map_MouseDragMoves_KeepsMomentumAfterASwipe_AndStaysInsideTheView()
	{
		MenuScene scene = Game.Menu();
		Transform map = scene.map.transform;
		Host.Frame(0.02f);
		Input.mousePosition = new Vector3(600, 500);
		Input.SetMouseButton(0, true);
		// A negative Mouse X and a positive Mouse Y move the map left and up, so x < 0 and y > 0.
		Input.SetAxis("Mouse X", -1);
		Input.SetAxis("Mouse Y", 0.5f);
		Game.Frames(10);
		Vector3 dragged = map.position;
		Assert.True(dragged.x < 0 && dragged.y > 0);
		Input.mousePosition = new Vector3(300, 500);
		// After the button is released, five more frames carry the map more than 1.5 further left,
		// from the momentum of the swipe.
		Input.SetMouseButton(0, false);
		Game.Frames(5);
		Assert.True(map.position.x < dragged.x - 1.5f);

		Input.SetMouseButton(0, true);
		// Axes of -50 held for 100 frames drive the map to its limit, where the map's local corner
		// (20, 12) lands exactly on the camera maxima.
		Input.SetAxis("Mouse X", -50);
		Input.SetAxis("Mouse Y", -50);
		Game.Frames(100);
		Vector3 top_right = map.TransformPoint(new Vector3(20, 12));
		Assert.Equal(MapController.cam_max_x, top_right.x, 3);
		Assert.Equal(MapController.cam_max_y, top_right.y, 3);
	}

	[Fact]
	public void Map_NeverDragsFromOverACar_AndOneFingerDrags()
	{
		MenuScene scene = Game.Menu();
		Transform map = scene.map.transform;
		Host.Frame(0.02f);
		Input.mousePosition = new Vector3(1036, 562);
		Input.SetMouseButton(0, true);
		Input.SetAxis("Mouse X", -1);
		Game.Frames(10);
		// The press starts over a car, so the map stays at its resting place, z = 5.
		Assert.Equal(Vector3.zero, map.position - new Vector3(0, 0, 5));

		Main.isTouch = true;
		Input.touches = new[] { new Touch { position = new Vector2(1036, 562), phase = TouchPhase.Moved, deltaPosition = new Vector2(-20, 10) } };
		Game.Frames(10);
		Assert.Equal(Vector3.zero, map.position - new Vector3(0, 0, 5));
		// This writes into the same touches array that Input returns, so the finger now moves from
		// a point away from the car and drags the map.
		Input.touches[0].position = new Vector2(300, 500);
		Game.Frames(10);
		Assert.True(map.position.x < 0 && map.position.y > 0);
	}

	[Fact]
	public void Notifications_Scheduled_KeptAside_ExpiredAndRecreated()
	{
		Game.Menu();
		// Game.Menu does not reset the notification statics, so the test clears them itself before
		// Init.
		MyNotifications.active_notifications.Clear();
		MyNotifications.temp_rnd_lvl_notifications = null;
		MyNotifications.is_active = 1;
		MyNotifications.Init();
		Assert.Equal(new[] { "3days", "7days" }, MyNotifications.active_notifications.Keys);

		DateTime later = DateTime.Now.AddHours(2);
		// The first l_rnd push is scheduled. The second push, two hours later, goes into
		// temp_rnd_lvl_notifications instead of replacing it.
		MyNotifications.PushLocalStart(DateTime.Now.AddSeconds(5), "", "l_rnd", 4);
		MyNotifications.PushLocalStart(later, "", "l_rnd", 4);
		Assert.Equal(later, MyNotifications.temp_rnd_lvl_notifications.date_time);
		Assert.NotEqual(later, MyNotifications.active_notifications["l_rnd"].date_time);

		// CheckActive moves the push that was kept aside into active_notifications and clears the
		// temporary slot.
		MyNotifications.CheckActive();
		Assert.True(MyNotifications.active_notifications["l_rnd"].is_active);
		Assert.Equal(later, MyNotifications.active_notifications["l_rnd"].date_time);
		Assert.Null(MyNotifications.temp_rnd_lvl_notifications);
		Assert.True(MyNotifications.active_notifications["3days"].is_active);
	}
}
