// The start: the menu scene on a build that sells in the game, talking to the game's server at
// the address given (the server stand-in, see README.md).
using System;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		BridgePHP.sn = SN_PLATFORM.PC_INTEL;
		var scene = new MenuScene(args.Length > 0 ? args[0] : "http://127.0.0.1:8085/");
		Host.Frame(0.02f);

		// a mouse drag on the map, to the left and up
		Input.mousePosition = new Vector3(300, 500);
		Input.SetMouseButton(0, true);
		Input.SetAxis("Mouse X", -1);
		Input.SetAxis("Mouse Y", 0.5f);
		for (int i = 0; i < 20; i++) Host.Frame(0.02f);
		Input.SetMouseButton(0, false);
		for (int i = 0; i < 50; i++) Host.Frame(0.02f);

		scene.rating.gameObject.SetActive(true);
		for (int i = 0; i < 500 && RatingController.is_loading; i++)
		{
			Thread.Sleep(10);
			Host.Frame(0.02f);
		}

		Console.WriteLine("Cars: " + string.Join(", ", scene.main.cars.Select((car, i) => "#" + i + " " + car.price)));
		Console.WriteLine("Packs: " + string.Join(", ", scene.menu.donate_items.Select(item => item.id + " " + item.price.text)));
		Console.WriteLine("Map at " + scene.map.transform.position);
		Console.WriteLine("Rating, " + scene.rating.local_segment_textmesh.text + " on the local segment's button " + scene.rating.error_label.text);
		string[][] columns = new[] { scene.rating.r_pos, scene.rating.r_name, scene.rating.r_points }.Select(t => t.text.Split('\n')).ToArray();
		for (int row = 0; row < columns[0].Length - 1; row++)
			Console.WriteLine(string.Join("  ", columns.Select(c => c[row].PadRight(20))));
	}
}
