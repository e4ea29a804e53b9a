// Host scenes for the match side: the two arenas and the tutorial, built with the objects,
// components and inspector values (and UI event wiring) the Unity scene files would hold.
using System;
using UnityEngine;
using static Build;
using UnityEngine.Events;
using UnityEngine.UI;

public static class ArenaScenes
{
	// Combat-log icons by ability id (kits, then power-ups).
	static readonly short[] AbilityIds = { 0, 1, 10, 11, 20, 21, 30, 31, 40, 41, 100, 101, 102, 103 };
	/// <summary>
	/// Hud uses this order for the scoreboard Text names and their x positions, -300 + 200 * i.
	/// That puts Blue at -300, Red at -100, Yellow at 100 and Green at 300.
	/// </summary>
	static readonly string[] Teams = { "Blue", "Red", "Yellow", "Green" };

	/// <summary>
	/// Host.Boot calls this after MenuScenes.Register, which runs MenuPrefabs.Register. So the
	/// character models that Scenery's AddFactory needs exist before any builder here runs. The two
	/// arenas share one builder and differ only in the water flag.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("Arena1", () => Arena(false));
		Engine.RegisterScene("Arena2", () => Arena(true));
		Engine.RegisterScene("Tutorial", Tutorial);
	}

	// A UI element of the given size at a place in the 1920x1080 layout centred on its parent.
	static GameObject Place(GameObject p, string n, float x, float y, float w, float h, params Type[] t)
	{
		var g = Ui(p, n, t);
		var r = g.GetComponent<RectTransform>();
		r.anchoredPosition = new Vector2(x, y);
		r.sizeDelta = new Vector2(w, h);
		return g;
	}
	/// <summary>
	/// Every Txt is a fixed 300 by 60 box; only its position changes. The long tutorial hints get
	/// the same width.
	/// </summary>
	static Text Txt(GameObject p, string n, string text, float x = 0f, float y = 0f)
	{
		var t = Place(p, n, x, y, 300f, 60f, typeof(Text)).GetComponent<Text>();
		t.text = text;
		return t;
	}
	/// <summary>
	/// The listener is attached while the scene is built, standing in for the onClick wiring of a
	/// scene file. Each button is a 300 by 100 image.
	/// </summary>
	static GameObject Btn(GameObject p, string n, float x, float y, UnityAction a)
	{
		var g = Place(p, n, x, y, 300f, 100f, typeof(Image), typeof(Button));
		g.GetComponent<Button>().onClick.AddListener(a);
		return g;
	}
	/// <summary>
	/// Host.Show reports an Image with its fill amount only when its type is Filled. This call
	/// makes the aimers and stick images appear there, starting at a fill of 1.
	/// </summary>
	static Image Fill(GameObject g)
	{
		var i = g.GetComponent<Image>();
		i.type = Image.Type.Filled;
		i.fillAmount = 1f;
		return i;
	}
	/// <summary>
	/// This sets the world position, not the local one, and returns the same object so it can wrap
	/// a Child call.
	/// </summary>
	static GameObject At(GameObject g, float x, float y, float z) { g.transform.position = new Vector3(x, y, z); return g; }
	/// <summary>
	/// The events are read in pairs: a name string, then a float time. For example,
	/// ("ShowDirtParticles", 0.3f, "DestroyDummy", 0.8f) adds two events to the "destroy" clip. The
	/// times need the f suffix, because a boxed double will not cast to float, and an odd count
	/// runs past the end of the array.
	/// </summary>
	static Animator Clips(GameObject g, string trigger, params object[] events)
	{
		var a = g.AddComponent<Animator>();
		for (int i = 0; i < events.Length; i += 2) a.AddClipEvent(trigger, (string)events[i], (float)events[i + 1]);
		return a;
	}

	/// <summary>
	/// Scenery runs before Hud(true), so the HUD starts hidden behind the lobby canvas.
	/// </summary>
	static void Arena(bool water)
	{
		Scenery();
		Hud(true);

		// Spawn points go on the four corners: x comes from i % 2 and z from i < 2. So 0 is at
		// (-5, 0, -5), 1 at (5, 0, -5), 2 at (-5, 0, 5) and 3 at (5, 0, 5).
		var gm = Build.Child(null, "GameManager", typeof(PhotonView), typeof(GameManager)).GetComponent<GameManager>();
		gm.spawnPositions = new GameObject[4];
		for (int i = 0; i < 4; i++)
			gm.spawnPositions[i] = At(Build.Child(null, "SpawnPoint" + i), i % 2 == 0 ? -5f : 5f, 0f, i < 2 ? -5f : 5f);

		var pm = Build.Child(null, "PowerupManager", typeof(PhotonView), typeof(PowerupManager)).GetComponent<PowerupManager>();
		// The manager is listed among its PhotonView's observed components, which is how PUN picks
		// the components it serializes.
		pm.GetComponent<PhotonView>().ObservedComponents.Add(pm);
		// Each spot gets one box at the same index of _powerupGameObjects, placed locally under
		// the manager. The y of 0.5 raises every box half a unit.
		var spots = new[] { new Vector3(1f, 0.5f, -5f), new Vector3(-1f, 0.5f, 5f), new Vector3(-7f, 0.5f, -1f), new Vector3(7f, 0.5f, 1f) };
		pm._powerupGameObjects = new GameObject[spots.Length];
		for (int i = 0; i < spots.Length; i++)
		{
			// Arena boxes take the non-tutorial branch of Box: a Powerup component and a spawn
			// clip that starts with the poof.
			pm._powerupGameObjects[i] = Box(pm.gameObject, "Powerup" + i, false);
			pm._powerupGameObjects[i].transform.localPosition = spots[i];
		}

		// The Map root gets three empty children, seven floor prefabs "Map/Floor0" to
		// "Map/Floor6", and a single wall prefab.
		var map = Build.Child(null, "Map").AddComponent<Map>();
		foreach (string n in new[] { "Background", "Floor", "Wall" }) Build.Child(map.gameObject, n);
		map.floorPrefabs = new GameObject[7];
		for (int i = 0; i < 7; i++) map.floorPrefabs[i] = Prefabs.Load("Map/Floor" + i);
		map.wallPrefabs = new[] { Prefabs.Load("Map/Wall") };
		if (water)
		{
			// Only Arena2 passes water as true, which adds a plane half a unit below the spawn
			// points' height of 0.
			var w = At(Build.Child(null, "Water", typeof(MeshRenderer)), 0f, -0.5f, 0f);
			w.GetComponent<MeshRenderer>().material = Prefabs.Mat();
			w.AddComponent<Water>();
		}

		// Blink's white flash.
		var flash = Ui(null, "FlashEffectGUI", typeof(Canvas));
		// The flash canvas holds one RawImage that FlashEffectGUI is given.
		flash.AddComponent<FlashEffectGUI>().flashImage = Ui(flash, "FlashImage", typeof(RawImage));
	}

	static void Tutorial()
	{
		// Hud(false) shows the HUD canvas from the start and deactivates the start button.
		Scenery();
		Hud(false);

		var tm = Build.Child(null, "TutorialManager").AddComponent<TutorialManager>();
		tm.tutorialArrowGUI = Build.Child(null, "TutorialArrow");
		// The arrow starts inactive; TutorialManager keeps the arrow's transform and the GUI
		// parent separately.
		tm.tutorialArrow = Off(Build.Child(tm.tutorialArrowGUI, "Arrow", typeof(SpriteRenderer))).transform;
		// The three markers start inactive, each as a trigger sphere of radius 0.8 with a
		// MoveToObjective.
		tm.moveToObjective = Marker(1);
		tm.moveToObjective2 = Marker(2);
		tm.moveToObjective3 = Marker(3);
		// The tutorial box sits at a fixed point and starts inactive. It takes the tutorial branch
		// of Box: PowerupObjective, with no poof in its spawn clip.
		tm.powerupBox = Off(At(Box(null, "PowerupBox", true), -5.57f, 0.82f, 7.01f));

		// The dummy: its "destroy" clip throws dirt and then reports the kill.
		var dummy = Target("TargetDummy", -3.16f, -6.69f);
		// The mesh sits two levels down under Model, which is also where the Animator and
		// TargetDummyAnimations live.
		var model = Build.Child(dummy, "Model");
		Build.Child(model, "Mesh", typeof(MeshRenderer)).GetComponent<MeshRenderer>().material = Prefabs.Mat();
		var anims = model.AddComponent<TargetDummyAnimations>();
		anims._animator = Clips(model, "destroy", "ShowDirtParticles", 0.3f, "DestroyDummy", 0.8f);
		// Only the dummy's objective is handed the animations; the loris below gets a
		// TargetDummyObjective without them.
		dummy.AddComponent<TargetDummyObjective>()._animations = anims;
		tm.targetDummy = dummy;

		// The slow loris circling its spot.
		var loris = Target("SlowLoris", 6.5f, 4.84f);
		// The loris keeps its Animator on _MageAnimator, with the skinned mesh at
		// slowloris/slow_loris beneath it.
		var mage = Build.Child(loris, "_MageAnimator", typeof(Animator));
		var mesh = Build.Child(Build.Child(mage, "slowloris"), "slow_loris", typeof(SkinnedMeshRenderer));
		mesh.GetComponent<SkinnedMeshRenderer>().material = Prefabs.Mat();
		loris.AddComponent<TargetDummyObjective>();
		loris.AddComponent<SlowLorisMovement>();
		tm.targetSlowLoris = loris;

		var tg = Ui(null, "TutorialGUI", typeof(Canvas)).AddComponent<TutorialGUI>();
		// These nine hints become Hint1 to Hint9, stored at index 0 to 8, and all share the
		// position (0, 300).
		tg.stateHints = Texts(tg.gameObject, "Hint", "Drag on the left half of the screen to walk to the marker",
			"Touch the lower right and release to attack the dummy", "Walk to the next marker",
			"Drag from the upper right, aim and release for your special attack", "Pick up the power-up box",
			"Tap the power-up button to use it, then defeat the dummy", "Walk to the last marker",
			"Defeat the slow loris", "Well done! You are ready to fight");
		// AltText1 and AltText2 come first, then NoTapping1 and NoTapping2, all at the same spot
		// as the hints.
		tg.altTexts = Texts(tg.gameObject, "AltText", "Hold and drag to aim at the dummy, then release", "Hold and drag to aim your special attack, then release");
		tg.noTappingMessages = Texts(tg.gameObject, "NoTapping", "Don't just tap: drag to aim", "Don't just tap: drag to aim");

		var black = Ui(null, "BlackOutEffectGUI", typeof(Canvas));
		var bo = black.AddComponent<BlackOutEffectGUI>();
		// The black-out image starts inactive and its component disabled, so nothing of it shows
		// at first.
		bo.flashImage = Off(Ui(black, "FlashImage", typeof(RawImage)));
		bo.enabled = false;
	}

	// What every match scene holds: the pools, the camera, the aimers and the character factory.
	static void Scenery()
	{
		var pools = Build.Child(null, "SpawnSystem").AddComponent<SpawnSystem>();
		// prefabs and poolSizes are parallel arrays and must stay the same length. This gives
		// DamageText 20 copies, GroundExplosion 8, RespawnLight 4, SpawnSmoke 8 and PickupPoof 4.
		pools.prefabs = Array.ConvertAll(new[] { "DamageText", "GroundExplosion", "RespawnLight", "SpawnSmoke", "PickupPoof" }, n => Prefabs.Load("Effects/" + n));
		pools.poolSizes = new[] { 20, 8, 4, 8, 4 };

		var cam = Build.Child(null, "Main Camera", typeof(Camera));
		// The MainCamera tag is what Camera.main looks for. The camera sits 12 up and 7 back,
		// pitched 60 degrees down toward the middle of the arena.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 12f, -7f);
		cam.transform.rotation = Quaternion.Euler(60f, 0f, 0f);
		cam.AddComponent<CameraController>();

		var aimers = Ui(null, "AimerGUI", typeof(Canvas));
		var a = aimers.AddComponent<AimerGUI>();
		a.circleAimer = Ui(aimers, "CircleAimer", typeof(Image));
		a.lineAimer = Ui(aimers, "LineAimer", typeof(Image));
		a.coneAimer = Ui(aimers, "ConeAimer", typeof(Image));
		// All three aimers become Filled images at a full fill.
		foreach (var g in new[] { a.circleAimer, a.lineAimer, a.coneAimer }) Fill(g);
		a.movementIndicator = Build.Child(aimers, "MovementIndicator", typeof(SpriteRenderer));

		// AddFactory reads the models that MenuPrefabs.Register filled in.
		MenuPrefabs.AddFactory();
	}

	// GameGUI: the HUD canvas (sticks, scores, clock, ping, combat log), the lobby canvas and the
	// hide button. The HUD is laid out in 1920x1080 units centred on the screen, as a canvas scaler
	// would; the tutorial has no lobby, so its HUD shows from the start.
	static void Hud(bool lobby)
	{
		var root = Build.Child(null, "GameGUI");
		var gui = root.AddComponent<GameGUI>();
		gui._folowDistance = 130f;   // the aiming radius (0.65 of a 200 stick): a held aim reaches full range
		gui.abilityIds = AbilityIds;
		gui.abilitySprites = Array.ConvertAll(AbilityIds, id => Prefabs.Art("Ability" + id));
		gui.lobbyClassSprites = new Sprite[8];
		// Eight sprites: indices 0 to 6 take the character names in MenuPrefabs order, and index 7
		// takes "Empty".
		for (int i = 0; i < 8; i++) gui.lobbyClassSprites[i] = Prefabs.Art(i < 7 ? MenuPrefabs.Names[i] : "Empty");

		// Layout units are scaled by the screen height. On a 720-pixel-high screen, s is about
		// 0.667, so the Movement stick at (-660, -300) lands 440 pixels left of and 200 below the
		// screen centre.
		float s = Screen.height / 1080f;
		var hud = Ui(root, "Canvas", typeof(Canvas));
		hud.GetComponent<Canvas>().scaleFactor = s;
		// In the arenas the HUD canvas is disabled, so Host.Shown reports everything under it as
		// not shown and clicks on it fail until it is enabled.
		hud.GetComponent<Canvas>().enabled = !lobby;
		hud.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		hud.transform.localScale = new Vector3(s, s, 1f);
		var controls = Ui(hud, "Controls");
		Stick(controls, "Movement", -660f, -300f, 200f, false);
		Stick(controls, "Aiming", 660f, -300f, 200f, true);
		Stick(controls, "Ability01", 760f, 200f, 200f, true);
		Stick(controls, "Ability02", 300f, -420f, 160f, false);
		// Find relies on Stick naming its image "Stick". If either name changes, Find returns null
		// and the .gameObject access throws.
		Off(controls.transform.Find("Ability02/Stick").gameObject);   // the power-up button shows once one is picked up
		var board = Ui(hud, "Scoreboard");
		// The arenas start each score at "0", while the tutorial leaves them empty. Host.Show
		// skips empty texts, so the tutorial's scoreboard is not listed.
		for (int i = 0; i < 4; i++) Txt(board, Teams[i], lobby ? "0" : "", -300f + 200f * i, 480f);
		Txt(hud, "Time", "", 0f, 400f);
		Txt(hud, "Ping", "", 860f, 500f);
		var log = Ui(hud, "Combatlog");
		for (int i = 1; i <= 4; i++)
		{
			// This builds four log lines, Line01 to Line04, at y 420, 360, 300 and 240, each
			// holding a name, an icon and a name.
			var line = Place(log, "Line0" + i, -660f, 480f - 60f * i, 600f, 60f);
			Txt(line, "Player1", "", -200f);
			Place(line, "Ability", 0f, 0f, 50f, 50f, typeof(Image));
			Txt(line, "Player2", "", 200f);
		}

		var lob = Ui(root, "Lobby", typeof(Canvas));
		// The four player slots start inactive, at x -450, -150, 150 and 450.
		for (int i = 1; i <= 4; i++) Off(Place(lob, "Player" + i, -750f + 300f * i, 100f, 250f, 250f, typeof(Image)));
		var start = Btn(lob, "StartRoundButton", 0f, -300f, gui.StartGame);
		// The lobby canvas stays enabled in the tutorial; only its start button is switched off.
		if (!lobby) start.SetActive(false);

		// The hide button sits under the root rather than the HUD, with its own Canvas. Host.Shown
		// therefore finds it shown even while the HUD canvas is disabled.
		Btn(root, "HideButton", 880f, 480f, gui.HideButton).AddComponent<Canvas>();
	}

	// A joystick: container, its stick (a filled image showing the cooldown), an optional arrow.
	static void Stick(GameObject controls, string n, float x, float y, float size, bool arrow)
	{
		// The container has no graphic of its own. The arrow is placed 0.6 of the size above
		// centre, which is 120 for a stick of 200.
		var c = Place(controls, n, x, y, size, size);
		Fill(Place(c, "Stick", 0f, 0f, size, size, typeof(Image)));
		if (arrow) Place(c, "DirectionArrow", 0f, size * 0.6f, 40f, 40f, typeof(Image));
	}

	// A power-up box: the "spawn" clip lands the box with a poof, arms the trigger, then idles.
	static GameObject Box(GameObject parent, string name, bool tutorial)
	{
		var g = Build.Child(parent, name);
		// The Powerup tag and a trigger sphere of radius 0.6 are what a touching body meets.
		g.tag = "Powerup";
		var col = g.AddComponent<SphereCollider>();
		col.isTrigger = true;
		col.radius = 0.6f;
		// The tutorial box's spawn clip arms the collider at 0.5 and idles at 1. The arena box
		// adds a PowerupPoof at 0.4 before those.
		var anim = tutorial ? Clips(g, "spawn", "EnableCollider", 0.5f, "SetIdle", 1f)
			: Clips(g, "spawn", "PowerupPoof", 0.4f, "EnableCollider", 0.5f, "SetIdle", 1f);
		var box = Build.Child(g, "Box");
		Build.Child(box, "RenderCube", typeof(MeshRenderer)).GetComponent<MeshRenderer>().material = Prefabs.Mat();
		var shadow = Build.Child(g, "Shadow", typeof(SpriteRenderer));
		if (tutorial)
		{
			var p = g.AddComponent<PowerupObjective>();
			// Only the tutorial's PowerupObjective gets the Animator; both components get the box
			// and shadow transforms.
			p.box = box.transform; p.shadow = shadow.transform; p.anim = anim;
		}
		else
		{
			var p = g.AddComponent<Powerup>();
			p.box = box.transform; p.shadow = shadow.transform;
		}
		return g;
	}

	// A tutorial target: a body abilities hit and a health bar.
	static GameObject Target(string name, float x, float z)
	{
		var g = At(Build.Child(null, name), x, 0f, z);
		var col = g.AddComponent<CapsuleCollider>();
		// The capsule is centred at 0.75 with a height of 1.5, so it spans from the ground (y 0)
		// to 1.5 above the target's position.
		col.center = new Vector3(0f, 0.75f, 0f);
		col.radius = 0.4f;
		col.height = 1.5f;
		Prefabs.HealthBar(Build.Child(g, "PlayerEffects"));
		return g;
	}

	static GameObject Marker(int i)
	{
		var g = Off(Build.Child(null, "MoveToObjective" + i, typeof(MoveToObjective)));
		var col = g.AddComponent<SphereCollider>();
		col.isTrigger = true;
		col.radius = 0.8f;
		return g;
	}

	static GameObject[] Texts(GameObject parent, string prefix, params string[] texts)
	{
		var g = new GameObject[texts.Length];
		// Names are numbered from 1, for example prefix + 1 for index 0, and each text is placed
		// at (0, 300).
		for (int i = 0; i < texts.Length; i++) g[i] = Txt(parent, prefix + (i + 1), texts[i], 0f, 300f).gameObject;
		return g;
	}
}
