// Host prefabs for the match side, as the project's Resources and asset files would hold them: the
// seven characters, the four bots, the tutorial character, and the effects, projectiles, pooled
// objects and map pieces their scripts and scenes refer to. Art is blank.
using System;
using Apex.AI;
using Apex.AI.Components;
using FurFight.AI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register hands Engine one builder per prefab path, and each builder fills the root object it
/// receives. Load later reads some of these paths back by name: MakeAbility, Shots and Throw use it
/// to link effect prefabs to abilities.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// Bot adds the navigation and utility AI components; Human and Tutorial share the
	/// player-driven set and differ only in their input component.
	/// </summary>
	enum Kind { Human, Bot, Tutorial }

	// Kits by class (MenuPrefabs.Names order): Leopard reuses the Red Panda kit, Echidnas the Lemur kit.
	static readonly int[] KitOf = { 0, 1, 2, 3, 4, 2, 0 };
	// Bots: the class of each prefab and its action and movement AIs (the scanner is common).
	static readonly Guid[] BotAction = { AINameMap.PlayerAction, AINameMap.PlayerActionSlowLoris, AINameMap.PlayerActionRedPanda, AINameMap.PlayerActionMeerkat };
	/// <summary>
	/// Indexed by class c from 0 to 3, the same range as the bot loop in Register, so both arrays
	/// line up with the first four entries of MenuPrefabs.Names.
	/// </summary>
	static readonly Guid[] BotMovement = { AINameMap.MovementLemur, AINameMap.MovementSlowLoris, AINameMap.MovementRedPanda, AINameMap.MovementMeerkat };
	// Effects the abilities and the SpawnSystem pools use, by Resources path "Effects/<name>".
	static readonly string[] Effects = { "GroundExplosion", "RespawnLight", "SpawnSmoke", "PickupPoof",
		"Arrow", "Coconut", "CoconutHand", "CoconutExplosion", "BlinkAoe", "Knife", "Snowball", "SnowExplosion", "SmashExplosion", "FrostNova" };

	public static void Register()
	{
		// Each of these effects is registered with an empty builder. SnowballHand is left out of
		// this list because it needs the SnowBallMelting component.
		foreach (string e in Effects) Engine.RegisterPrefab("Effects/" + e, r => { });
		Engine.RegisterPrefab("Effects/SnowballHand", r => r.AddComponent<SnowBallMelting>());
		Engine.RegisterPrefab("Effects/DamageText", DamageNumber);
		// Seven floor pieces, Map/Floor0 to Map/Floor6, each with its own new material. Unlike the
		// wall, they get no collider.
		for (int i = 0; i < 7; i++) Engine.RegisterPrefab("Map/Floor" + i, r => r.AddComponent<MeshRenderer>().material = Mat());
		Engine.RegisterPrefab("Map/Wall", r => { r.AddComponent<MeshRenderer>().material = Mat(); r.AddComponent<BoxCollider>(); });

		// Character reads KitOf[c], so any class index past KitOf's seven entries would throw.
		for (int i = 0; i < MenuPrefabs.Names.Length; i++)
		{
			// The lambda captures c, not i. A for loop shares one i across all iterations, so
			// without this copy every builder would see the final value of i when it runs.
			int c = i;
			Engine.RegisterPrefab("_" + MenuPrefabs.Names[c], r => Character(r, c, Kind.Human));
		}
		for (int i = 0; i < 4; i++)
		{
			int c = i;
			// Bot paths use the first four names. The same c picks that bot's action and movement
			// AIs.
			Engine.RegisterPrefab("BotCharacters/_" + MenuPrefabs.Names[c] + "Bot", r => Character(r, c, Kind.Bot));
		}
		// Class 2 gives kit KitOf[2] = 2, which means ability ids 20 and 21 (Dagger and
		// FanOfKnives).
		Engine.RegisterPrefab("TutorialCharacters/_RedPandaTutorial", r => Character(r, 2, Kind.Tutorial));
	}

	public static GameObject Load(string path) { return (GameObject)Resources.Load(path); }
	/// <summary>
	/// Each call builds a separate Material with the Standard shader, so no two renderers share
	/// one.
	/// </summary>
	public static Material Mat() { return new Material(Shader.Find("Standard")); }
	/// <summary>
	/// A blank 64×64 sprite with its pivot at the centre. Its name is the only thing that tells it
	/// apart from the others.
	/// </summary>
	public static Sprite Art(string n) { var s = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f)); s.name = n; return s; }

	// A floating bar PlayerEffects/HpBar/Healthbar, kept level by HpBar (characters and dummies).
	public static void HealthBar(GameObject fx)
	{
		// The bar sits 1.8 above the effects root, just over the 1.5-high character controller.
		GameObject bar = Build.Child(fx, "HpBar", typeof(RectTransform), typeof(Canvas), typeof(HpBar));
		bar.transform.localPosition = new Vector3(0f, 1.8f, 0f);
		Image fill = Build.Child(bar, "Healthbar", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
		// A filled image at fillAmount 1 starts the bar full.
		fill.type = Image.Type.Filled;
		fill.fillAmount = 1f;
	}

	// Pool 0: a damage number with ten digit sprites and four digit slots.
	static void DamageNumber(GameObject r)
	{
		// The sprite at index i is named Digit i, so a digit value can index the array directly.
		// The four slots are SpriteRenderer children of the root.
		var t = r.AddComponent<DamageText>();
		t.damageSprites = new Sprite[10];
		for (int i = 0; i < 10; i++) t.damageSprites[i] = Art("Digit" + i);
		t.damageObjects = new Transform[4];
		for (int i = 0; i < 4; i++) t.damageObjects[i] = Build.Child(r, "Digit" + i, typeof(SpriteRenderer)).transform;
	}

	// The character body every kind shares; the kind decides the driver, the input and the death.
	static void Character(GameObject r, int c, Kind kind)
	{
		r.tag = "Player";
		var cc = r.AddComponent<CharacterController>();
		// With height 1.5, a centre of 0.75 puts the capsule's bottom at 0.75 − 1.5/2 = 0, level
		// with the root.
		cc.center = new Vector3(0f, 0.75f, 0f);
		cc.radius = 0.4f;
		cc.height = 1.5f;
		r.AddComponent<Animator>();

		// AddModel must create Model with children named after the class and class + "_eyes".
		// Otherwise the lookups below return null and the material assignments throw.
		MenuPrefabs.AddModel(r, c);
		Transform model = r.transform.Find("Model");
		Transform body = model.Find(MenuPrefabs.Names[c]);
		body.GetComponent<SkinnedMeshRenderer>().material = Mat();
		model.Find(MenuPrefabs.Names[c] + "_eyes").GetComponent<SkinnedMeshRenderer>().material = Mat();

		GameObject fx = Build.Child(r, "PlayerEffects");
		HealthBar(fx);
		// The five status effects start inactive. Transform.Find still finds an inactive child, so
		// Stun can get its rotation component next.
		foreach (string e in new[] { "HitEffect", "Healing", "Shield", "Slow", "Stun" }) Build.Child(fx, e).SetActive(false);
		fx.transform.Find("Stun").gameObject.AddComponent<StunEffectRotation>();

		var view = r.AddComponent<PhotonView>();
		var visuals = r.AddComponent<PlayerVisuals>();
		visuals._deathEffectTransform = model;
		visuals._playerModelTransform = model;
		visuals._playerTextureTransform = body;
		var status = r.AddComponent<PlayerStatus>();
		status.maxHealth = 100f;
		status._deathSoundFX = "event:/characters/death";
		status._dmgSoundFX = "event:/characters/hit";
		r.AddComponent<PlayerAnimations>();
		var sync = r.AddComponent<PlayerNetworkMovement>();
		// Adding the movement sync to ObservedComponents makes the PhotonView observe it.
		view.ObservedComponents.Add(sync);

		var move = new PlayerMovementProperties { movementSpeed = 4f, backMoveCoeficient = 0.5f };
		// Bots run three utility AIs: the shared scanner and their own action AI every 0.2
		// seconds, and their own movement AI every 0.5 seconds.
		if (kind == Kind.Bot)
		{
			r.AddComponent<NavMeshAgent>();
			r.AddComponent<PlayerAIMovement>().movementProperties = move;
			r.AddComponent<PlayerAIDeath>();
			var ai = r.AddComponent<UtilityAIComponent>();
			ai.aiConfigs = new[]
			{
				new UtilityAIConfig { aiId = AINameMap.PlayerScanner.ToString(), interval = 0.2f },
				new UtilityAIConfig { aiId = BotAction[c].ToString(), interval = 0.2f },
				new UtilityAIConfig { aiId = BotMovement[c].ToString(), interval = 0.5f },
			};
			r.AddComponent<PlayerAIController>();
		}
		else
		{
			// The tutorial prefab differs from the human one only in this input component.
			if (kind == Kind.Tutorial) r.AddComponent<PlayerInputTutorial>(); else r.AddComponent<PlayerInput>();
			r.AddComponent<PlayerMovement>().movementProperties = move;
			r.AddComponent<PlayerDeath>();
			r.AddComponent<PlayerController>();
		}

		var abilities = r.AddComponent<PlayerAbilities>();
		// The basic ability id is kit × 10 and the special is that plus 1. For example, kit 3
		// gives ids 30 (TwoHander) and 31 (Charge).
		abilities._basicAbility = MakeAbility(r, KitOf[c] * 10);
		abilities._specialAbility = MakeAbility(r, KitOf[c] * 10 + 1);
		abilities._powerups = new Ability[4];
		// Power-up ids run 100 to 103, and each gets a sprite named after its id, Powerup100 to
		// Powerup103.
		for (int i = 0; i < 4; i++)
		{
			abilities._powerups[i] = MakeAbility(r, 100 + i);
			abilities._powerups[i]._abilityUISprite = Art("Powerup" + (100 + i));
		}
	}

	// One ability component by its id (class x 10 + slot, power-ups 100..103) with its tuning.
	static Ability MakeAbility(GameObject r, int id)
	{
		Ability a;
		// Ids are matched exactly. Any id with no case, 103 included, falls to default and becomes
		// a Healthpack.
		switch (id)
		{
			// Shots takes min and max damage, velocity, range, count and fan angle in that order,
			// so MultiShot fires 3 arrows across 20°.
			case 0: a = Shots(r.AddComponent<MultiShot>(), "Arrow", 6f, 9f, 15f, 8f, 3, 20f); break;
			case 1: a = Shots(r.AddComponent<ChargedShot>(), "Arrow", 18f, 24f, 20f, 10f, 1, 0f); break;
			case 10: a = Throw(r.AddComponent<ThrowCoconut>(), "Coconut", "CoconutExplosion", "CoconutHand"); break;
			case 11:
				var blink = r.AddComponent<Blink>();
				blink._aoePrefab = Load("Effects/BlinkAoe");
				blink.teleportRange = 6f; blink.minDamage = 12f; blink.maxDamage = 16f; blink.aoe = 2f; blink.aoeDuration = 0.3f;
				a = blink; break;
			case 20:
				var dagger = r.AddComponent<Dagger>();
				dagger.dashRange = 2.5f; dagger.dashVelocity = 15f; dagger.minDamage = 9f; dagger.maxDamage = 13f; dagger.numberOfRaycasts = 3; dagger.angle = 40f;
				a = dagger; break;
			case 21: a = Shots(r.AddComponent<FanOfKnives>(), "Knife", 8f, 12f, 14f, 6f, 5, 60f); break;
			case 30:
				var sword = r.AddComponent<TwoHander>();
				sword.minDamage = 12f; sword.maxDamage = 16f; sword.abilityRange = 2.2f; sword.numberOfRaycasts = 5; sword.angle = 90f;
				a = sword; break;
			case 31:
				var charge = r.AddComponent<Charge>();
				charge.chargeRange = 7f; charge.chargeVelocity = 18f; charge.minDamage = 15f; charge.maxDamage = 20f; charge.numberOfRaycasts = 3; charge.angle = 40f;
				a = charge; break;
			case 40: a = Throw(r.AddComponent<SnowToss>(), "Snowball", "SnowExplosion", "SnowballHand"); break;
			case 41:
				var smash = r.AddComponent<Smash>();
				smash._explosionPrefab = Load("Effects/SmashExplosion");
				smash.dashRange = 5f; smash.dashVelocity = 12f; smash.minDamage = 16f; smash.maxDamage = 22f;
				a = smash; break;
			case 100:
				var quad = r.AddComponent<QuadDamage>();
				quad.duration = 6f; quad.buffStrength = 300;
				a = quad; break;
			case 101:
				var nova = r.AddComponent<FrostNova>();
				nova._projectilePrefab = Load("Effects/FrostNova");
				nova.minDamage = 8f; nova.maxDamage = 12f; nova.abilityDuration = 0.4f; nova.startAoe = 0.5f; nova.aoe = 3.5f;
				a = nova; break;
			case 102:
				var shield = r.AddComponent<Shield>();
				shield.duration = 4f; shield.buffStrength = 100;
				a = shield; break;
			default:
				var pack = r.AddComponent<Healthpack>();
				pack.duration = 0.5f; pack.buffStrength = 40;
				a = pack; break;
		}
		// The id is narrowed to short; every id here is at most 103. For the cooldown, id 21 gives
		// 21 % 10 = 1, so 6 s, while ids 20 and 101 get 1 s.
		a.abilityId = (short)id;
		// Seconds between uses: basics short, specials long, power-ups are used up anyway.
		a.cooldown = id >= 100 || id % 10 == 0 ? 1f : 6f;
		return a;
	}

	// Projectile fans: MultiShot, ChargedShot and FanOfKnives share these fields.
	static Ability Shots(Ability a, string projectile, float min, float max, float velocity, float range, int count, float angle)
	{
		// Loads the projectile registered under Effects/ in Register. Every projectile fan here
		// gets the same width of 0.4.
		Build.Set(a, "_projectilePrefab", Load("Effects/" + projectile));
		Build.Set(a, "minDamage", min);
		Build.Set(a, "maxDamage", max);
		Build.Set(a, "projectileVelocity", velocity);
		Build.Set(a, "projectileRange", range);
		Build.Set(a, "numberOfProjectiles", count);
		Build.Set(a, "angle", angle);
		Build.Set(a, "projectileWidth", 0.4f);
		return a;
	}

	// Lobs: ThrowCoconut and SnowToss share these fields.
	static Ability Throw(Ability a, string projectile, string explosion, string hand)
	{
		// CoconutHand is a plain effect, while SnowballHand carries SnowBallMelting.
		Build.Set(a, "_projectilePrefab", Load("Effects/" + projectile));
		Build.Set(a, "_explosionPrefab", Load("Effects/" + explosion));
		Build.Set(a, "_handEffectPrefab", Load("Effects/" + hand));
		// Both throws use the same damage, range, area and timing. Only their projectile,
		// explosion and hand prefabs differ.
		Build.Set(a, "minDamage", 10f);
		Build.Set(a, "maxDamage", 14f);
		Build.Set(a, "throwRange", 7f);
		Build.Set(a, "areaOfEffect", 1.6f);
		Build.Set(a, "delayTime", 0.25f);
		Build.Set(a, "airTime", 0.6f);
		return a;
	}
}
