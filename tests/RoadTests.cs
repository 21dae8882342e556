/*
 * Checks the moving scenery: road parts that copy themselves and jump ahead once the car passes
 * them, a sky that halts in the rocket finish scene and hangs on the camera at game over, and bomb
 * sets chosen by difficulty. Each test first points the static target at a bare car transform.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoadTests
{
	[Fact]
	public void RoadParts_CopyUpToMaxParts_AndAPassedPartMovesAhead()
	{
		Game.Menu();
		Transform car = new GameObject("player_car").transform;
		MoveBackground.SetTargetTransform(car);
		FloatingObject barrel = new GameObject("barrel").AddComponent<FloatingObject>();
		GameObject road = new GameObject("road");
		// The part is set up while inactive and only then enabled, so its start-up code already
		// finds the decor and the floating object in place.
		road.SetActive(false);
		MoveBackground part = road.AddComponent<MoveBackground>();
		part.is_constructor = true;
		part.additional_object = new GameObject("decor");
		part.additional_object.transform.SetParent(road.transform);
		part.floating_objects = new[] { barrel };
		road.SetActive(true);
		Game.Frames(2);
		// Two frames leave two parts of type 0, the original at z -20 and a copy at 260, which
		// puts them 280 apart; the original's decor is off.
		Assert.Equal(2, MoveBackground.count_parts[0]);
		// Renaming the original makes the lookup below return the copy.
		road.name = "first";
		Assert.Equal(260f, GameObject.Find("road").transform.position.z);
		Assert.Equal(-20f, road.transform.position.z);
		Assert.False(part.additional_object.activeSelf);

		barrel.transform.position = new Vector3(3, 0, 0);
		// At z 330 the car has passed the original, which jumps two spacings ahead to -20 + 2 ×
		// 280 = 540, while the copy stays put; the decor turns on and the barrel goes back to the
		// origin.
		car.position = new Vector3(0, 0, 330);
		Game.Frames(2);
		Assert.Equal(540f, road.transform.position.z);
		Assert.Equal(260f, GameObject.Find("road").transform.position.z);
		Assert.True(part.additional_object.activeSelf);
		Assert.Equal(Vector3.zero, barrel.transform.position);
	}

	[Fact]
	public void Sky_StopsInTheFinalRocketScene_AndHangsOnTheCameraAtGameOver()
	{
		Game.Menu();
		Transform car = new GameObject("player_car").transform;
		MoveBackground.SetTargetTransform(car);
		new GameObject("finish").AddComponent<Finish>().type = FinishType.space_rocket;
		MoveBackground sky = new GameObject("sky").AddComponent<MoveBackground>();
		sky.is_constructor = true;
		// A single part with speed 1 follows the car, so with the car at 1800 the sky sits 20
		// behind, at 1780.
		sky.speed = 1;
		sky.max_parts = 1;
		car.position = new Vector3(0, 0, 1800);
		Host.Frame(0.02f);
		Assert.Equal(1780f, sky.transform.position.z);
		// The rocket finish raises the final-scene stopper, and after that moving the car to 1900
		// leaves the sky at 1780.
		Assert.True(MoveBackground.is_final_scene_stopper);
		car.position = new Vector3(0, 0, 1900);
		Host.Frame(0.02f);
		Assert.Equal(1780f, sky.transform.position.z);

		// At game over the sky is parented to the main camera.
		CarController.is_gameover = true;
		Host.Frame(0.02f);
		Assert.Same(Camera.main.transform, sky.transform.parent);
	}

	[Fact]
	public void RespawnBombs_ShowsTheDifficultysSetOnly()
	{
		Game.Menu();
		RazlomRoadBombs bombs = new GameObject("bombs").AddComponent<RazlomRoadBombs>();
		bombs.gos = new[] { new GameObject("easy"), new GameObject("normal"), new GameObject("hard") };
		// Difficulty 1 enables only the second of the three sets.
		bombs.RespawnBombs((RazlomDifficulty)1);
		Assert.Equal(new[] { false, true, false }, bombs.gos.Select(go => go.activeSelf));
	}
}
