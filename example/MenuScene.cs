// The host's part of the menu scene: builds its objects with the values the Inspector would hold,
// then wakes them as a loaded scene does. The rating window stays closed until opened.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class MenuScene
{
	/// <summary>
	/// Layer 22 holds only the rating window's collider, and Menu.raycastLayers is 1 &lt;&lt; 22 =
	/// 4194304, so menu raycasts can reach the window but never the car marker on layer 21.
	/// </summary>
	public const int car_layer = 21, rating_layer = 22;
	public Camera cam;
	public Main main;
	public Menu menu;
	public BridgePHP bridge;
	public Purchaser purchaser;
	public MapController map;
	public RatingController rating;
	/// <summary>
	/// Every parentless object made by Add, held inactive until the constructor's last line
	/// activates them all.
	/// </summary>
	readonly List<GameObject> roots = new List<GameObject>();

	public MenuScene(string server_url)
	{
		// Eleven names in build order, with the levels named level1 to level9, the same names
		// Menu.StartRaceGo builds from a level id.
		Host.scenes = new List<string> { "loading", "menu" }.Concat(Enumerable.Range(1, 9).Select(i => "level" + i)).ToList();
		// Store metadata for three products, each priced in its own currency.
		UnityPurchasing.prices[Purchaser.donate_pack_1] = new ProductMetadata("$0.99", "1000 coins", "", "USD", 0.99m);
		UnityPurchasing.prices[Purchaser.donate_pack_3] = new ProductMetadata("149,00 RUB", "Coins Doubler", "", "RUB", 149m);
		UnityPurchasing.prices[Purchaser.donate_pack_4] = new ProductMetadata("€4.99", "Remove Fuel", "", "EUR", 4.99m);

		cam = Add<Camera>("Main Camera");
		// Camera.main looks for this tag. At z = -10 with no rotation, the camera looks along +z
		// toward the map at z = 5.
		cam.gameObject.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);

		main = Add<Main>("Main");
		// Five cars: index 0 is free and the rest are priced from 6500 to 9000.
		main.cars = new[] { 0, 6500, 7500, 8000, 9000 }.Select(price => new Car { price = price }).ToArray();

		menu = Add<Menu>("Menu");
		menu.cam_menu = cam;
		menu.raycastLayers = 1 << rating_layer;
		menu.levels = Enumerable.Range(1, 9).Select(id => new Level { id = id }).ToArray();
		menu.test_logs = Add<TextMesh>("test_logs", menu.transform);
		// Switched off on its own, so it stays hidden when the loop at the end sets only the
		// roots' own flags.
		menu.test_logs.gameObject.SetActive(false);
		menu.donate_items = Enumerable.Range(1, 5).Select(i =>
		{
			DonateItem item = Add<DonateItem>("donate_" + i, menu.transform);
			// The ids run from donate_pack_1 to donate_pack_5, and Menu.CheckDonateItems turns
			// each into its bought-flag key, for example donate_pack_3 into d3.
			item.id = "donate_pack_" + i;
			item.price = Add<TextMesh>("price", item.transform);
			return item;
		}).ToArray();
		// Built without Add, so it is not in roots; it waits switched off under Menu for
		// ShowRestorePurchasesWindow.
		menu.restore_purchases_window = new GameObject("restore_purchases_window");
		menu.restore_purchases_window.transform.SetParent(menu.transform);
		menu.restore_purchases_window.SetActive(false);
		menu.restore_purchases_label = Add<TextMesh>("label", menu.restore_purchases_window.transform);
		menu.multiplayer_results_pos = Add<TextMesh>("results_pos", menu.transform);
		menu.multiplayer_results_name = Add<TextMesh>("results_name", menu.transform);
		menu.multiplayer_results_time = Add<TextMesh>("results_time", menu.transform);
		menu.multiplayer_results_points = Add<TextMesh>("results_points", menu.transform);
		menu.multiplayer_results_pos_marker = new GameObject("results_marker").transform;

		SoundScript sound = Add<SoundScript>("Sound");
		// SoundScript.Awake copies these five into statics, so they must be set before the root
		// wakes.
		sound.menu_music = sound.gameObject.AddComponent<AudioSource>();
		sound.race_music = sound.gameObject.AddComponent<AudioSource>();
		sound.nitro_1 = sound.gameObject.AddComponent<AudioSource>();
		sound.nitro_2 = sound.gameObject.AddComponent<AudioSource>();
		sound.final_scene = sound.gameObject.AddComponent<AudioSource>();
		Add<Translate>("Translate");

		bridge = Add<BridgePHP>("BridgePHP");
		bridge.url = server_url;
		// Ten flags for ids 0 to 9, as many as BridgePHP's country codes; GetCountryTextureFromID
		// never returns flag_0.
		bridge.flags = Enumerable.Range(0, 10).Select(i => new Texture2D(32, 20) { name = "flag_" + i }).ToArray();
		purchaser = Add<Purchaser>("Purchaser");
		Add<MyNotifications>("Notifications");

		map = Add<MapController>("Map");
		map.transform.position = new Vector3(0, 0, 5);
		map.map_trans = map.transform;
		map.map_mesh = map.gameObject.AddComponent<MeshFilter>();
		// A 40 by 24 quad centred on the map's origin.
		map.map_mesh.mesh = new Mesh { vertices = new[] { new Vector3(-20, -12), new Vector3(20, -12), new Vector3(-20, 12), new Vector3(20, 12) } };
		BoxCollider car = Add<BoxCollider>("car_on_map", map.transform);
		car.gameObject.layer = car_layer;
		// Add left the marker at the world origin, which gave it local (0, 0, -5); setting local
		// (6, 3, -1) puts it at world (6, 3, 4).
		car.transform.localPosition = new Vector3(6, 3, -1);
		car.size = new Vector3(2, 2, 1);

		// The window is made with new GameObject, not Add, so it is not in roots and stays off
		// after the loop below.
		BuildRatingWindow();
		SceneManager.LoadScene("menu");
		// Activation comes last, so every field set above is in place when each object wakes.
		foreach (GameObject root in roots) root.SetActive(true);
	}

	void BuildRatingWindow()
	{
		GameObject window = new GameObject("rating_window");
		window.SetActive(false);
		// Layer 22 with an 8 by 6 box is the collider that Menu's raycast mask reaches, and it is
		// hit only while the window is active.
		window.layer = rating_layer;
		window.AddComponent<BoxCollider>().size = new Vector3(8, 6, 1);
		rating = window.AddComponent<RatingController>();
		rating.r_pos = Add<TextMesh>("r_pos", window.transform);
		rating.r_name = Add<TextMesh>("r_name", window.transform);
		rating.r_points = Add<TextMesh>("r_points", window.transform);
		rating.error_label = Add<TextMesh>("error", window.transform);
		rating.local_segment_textmesh = Add<TextMesh>("local_segment", window.transform);
		rating.tab_items = Enumerable.Range(0, 5).Select(i =>
		{
			TabItem tab = Add<TabItem>("tab_" + i, window.transform);
			tab.id = i;
			Add<Renderer>("bg", tab.transform);
			return tab;
		}).ToArray();
		rating.tab_active = new Color(1, 0.5f, 0);
		rating.tab_inactive = new Color(0.5f, 0.5f, 0.5f);
		rating.segment_renderers = new[] { Add<Renderer>("segment_all", window.transform), Add<Renderer>("segment_local", window.transform) };
		rating.loading_go = new GameObject("loading").transform;
		rating.loading_go.SetParent(window.transform);
		rating.flag_prefab = new GameObject("flag");
		rating.flag_prefab.AddComponent<Renderer>();
		rating.flag_prefab.transform.position = new Vector3(-3, 2, 0);
		rating.flag_container = new GameObject("flags").transform;
		rating.flag_container.SetParent(window.transform);
		rating.google_play_rating_butt = new GameObject("google_play_rating");
		rating.game_center_rating_butt = new GameObject("game_center_rating");
		rating.scroll_point = new GameObject("scroll_point").transform;
		rating.scroll_point.SetParent(window.transform);
		rating.scroll_top_pos = 2;
		rating.scroll_bottom_pos = -2;
	}

	/// <summary>A root object waits, inactive, for the scene to wake it; a child wakes with its root.</summary>
	T Add<T>(string name, Transform parent = null) where T : Component, new()
	{
		GameObject go = new GameObject(name);
		if (parent == null)
		{
			go.SetActive(false);
			roots.Add(go);
		}
		else
		{
			go.transform.SetParent(parent);
		}
		return go.AddComponent<T>();
	}
}
