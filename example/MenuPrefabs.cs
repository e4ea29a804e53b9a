// Host assets for the menu side: the character models CharacterFactory builds from, its item
// prefabs, the game-list row and the Store character's default hat and weapon, as the project's asset
// files would hold them. Art is blank.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class MenuPrefabs
{
	// CharacterFactory order = GameData.characterClass: 0 Lemur .. 6 Echidnas.
	public static readonly string[] Names = { "Lemur", "SlowLoris", "RedPanda", "Meerkat", "PolarBear", "Leopard", "Echidnas" };
	public const string Head = "rig/DEF-root/DEF-spine1/DEF-spine2/DEF-spine3/DEF-neck/DEF-head";
	public const string Hand = "rig/DEF-root/DEF-spine1/DEF-spine2/DEF-spine3/DEF-shoulder.L/DEF-upper_arm.L/DEF-forearm.L/DEF-hand.L/DEF-weapon.L";
	static GameObject[] models;
	static GameObject wrapper, helmet, weapon;
	public static GameObject Row, Hat, Sword;

	// Body mesh path under a character root; CharacterFactory sets skins on it and on path + "_eyes".
	public static string RendererPath(int c) { return "Model/" + Names[c]; }

	// A child at a slash path, creating the missing links.
	public static GameObject Path(GameObject root, string path, params Type[] components)
	{
		Transform t = root.transform;
		foreach (string n in path.Split('/'))
			t = t.Find(n) ?? Build.Child(t.gameObject, n).transform;
		foreach (Type c in components) t.gameObject.AddComponent(c);
		return t.gameObject;
	}

	// The model parts CharacterFactory reads: body and eyes renderers, head and weapon bones.
	public static void AddModel(GameObject root, int c)
	{
		Path(root, RendererPath(c), typeof(SkinnedMeshRenderer));
		Path(root, RendererPath(c) + "_eyes", typeof(SkinnedMeshRenderer));
		Path(root, Head); Path(root, Hand);
	}

	public static void Register()
	{
		models = new GameObject[Names.Length];
		for (int i = 0; i < Names.Length; i++)
		{
			int c = i;
			models[i] = Engine.RegisterPrefab("Models/" + Names[i], r => { r.AddComponent<Animator>(); AddModel(r, c); });
		}
		wrapper = Engine.RegisterPrefab("Models/AnimatorWrapper", r => r.AddComponent<Animator>());
		helmet = Engine.RegisterPrefab("Models/Helmet", r => r.AddComponent<MeshRenderer>());
		weapon = Engine.RegisterPrefab("Models/Weapon", r => r.AddComponent<MeshRenderer>());
		// A row of the game lists: name, players and a Join button.
		Row = Engine.RegisterPrefab("Menu/GameListRow", r =>
		{
			r.AddComponent<RectTransform>();
			Build.Child(r, "GameName", typeof(RectTransform), typeof(Text));
			Build.Child(r, "GamePlayers", typeof(RectTransform), typeof(Text));
			Build.Child(r, "Join", typeof(RectTransform), typeof(Button));
		});
		// The Store character's default hat and weapon, placed on its bones by their Asset values.
		Hat = Engine.RegisterPrefab("Menu/DefaultHat", r => { r.tag = "Asset"; r.AddComponent<Asset>(); });
		Sword = Engine.RegisterPrefab("Menu/DefaultWeapon", r => { r.tag = "Asset"; r.AddComponent<Asset>(); });
	}

	// A scene's CharacterFactory with the seven characters (two skins each: body, eyes), helmets
	// 1..7 and weapons 101..107 for the placements read from assets.bin.
	public static CharacterFactory AddFactory()
	{
		var f = Build.Child(null, "CharacterFactory", typeof(CharacterFactory)).GetComponent<CharacterFactory>();
		int n = Names.Length;
		f.characters = new CharacterFactory.CharacterStruct[n];
		f.helmets = new CharacterFactory.HelmetStruct[n];
		f.weapons = new CharacterFactory.WeaponStruct[n];
		f.animatorObjects = new GameObject[n];
		for (int i = 0; i < n; i++)
		{
			var skins = new Material[4];
			for (int s = 0; s < 4; s++) skins[s] = new Material(Shader.Find("Standard")) { name = Names[i] + (s % 2 == 0 ? "_skin" : "_eyes") + s / 2 };
			f.characters[i] = new CharacterFactory.CharacterStruct { characterID = i, characterName = Names[i], characterObject = models[i], animatorOnlyObject = models[i], rendererPath = RendererPath(i), skins = skins };
			f.helmets[i] = new CharacterFactory.HelmetStruct { assetID = i + 1, helmetName = "Helmet" + (i + 1), helmeObject = helmet };
			f.weapons[i] = new CharacterFactory.WeaponStruct { assetID = 101 + i, weaponName = "Weapon" + (101 + i), weaponObject = weapon };
			f.animatorObjects[i] = wrapper;
		}
		return f;
	}
}
