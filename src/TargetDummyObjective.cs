/*
 * A damageable tutorial target. Awake caches the health bar image and tints it. ResetDummy() lets
 * any hit count, while ResetDummy(list) lets only the listed ability ids count. Each accepted hit
 * lowers health, refreshes the bar and spawns damage text from pool 0. At zero health
 * ObjectiveComplete runs: it plays the animations on an object named "TargetDummy" and reports to
 * TutorialManager directly on any other object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TargetDummyObjective : MonoBehaviour, IDamagable {

	public TargetDummyAnimations _animations;
	private Image _healthBar;
	private List<int> abilityIds;
	private bool isDamagable;

	public float health = 5f;
	public float maxHealth = 5f;

	void Awake() {
		_healthBar = transform.Find("PlayerEffects/HpBar/Healthbar").GetComponent<Image>();
		_healthBar.color = new Color(1, 65f/255f, 59f/255f);
	}
	
	void Start () {
		// Start sets health to 20, above maxHealth, so the bar stays full until a reset or enough
		// damage brings health below 5.
		health = 20;
	}
	
	void Update () {
	}

	public void ResetDummy() {
		isDamagable = true;
		health = 5f;
		float healthPercent = (health / maxHealth);
		healthPercent = Mathf.Clamp(healthPercent, 0f, 1f);
		_healthBar.fillAmount = healthPercent;
	}

	/// <summary>
	/// Turns off general damage, so only hits whose ability id is in the list are accepted.
	/// </summary>
	public void ResetDummy(List<int> abilityIds) {
		isDamagable = false;
		this.abilityIds = abilityIds;
		health = 5f;
		float healthPercent = (health / maxHealth);
		healthPercent = Mathf.Clamp(healthPercent, 0f, 1f);
		_healthBar.fillAmount = healthPercent;
	}

	public void ObjectiveComplete() {
		if (name == "TargetDummy") {
			_animations.HitFlashEffect(1f, 1f);
			_animations.PlayDeathAnimation();
		} else {
			DestroyDummy();
		}
	}

	public void DestroyDummy() {
		TutorialManager.instance.DestroyedTargetDummyObjective();
	}

	public void DoDamage(float dmg, short abilityId) {
		DoDamage(dmg, abilityId, null);
	}

	public void DoDamage(float dmg, short abilityId, PlayerStatus abilityOwner) {
		Debug.Log("dummy hit. Ability id: " + abilityId);
		// The short id converts to int for the List<int> lookup; either condition alone lets the
		// hit through.
		if ((abilityIds != null && abilityIds.Contains(abilityId)) || isDamagable) {
			health = health - dmg;
			// Health is clamped to the range 0 to 50; at health 5, a 7-damage hit gives 0 and
			// completes the objective.
			health = Mathf.Clamp(health, 0, 50f);
			// No flag stops this, so each further accepted hit at zero health calls
			// ObjectiveComplete again.
			if (health <= 0) {
				ObjectiveComplete();
			}
			float healthPercent = (health / maxHealth);
			healthPercent = Mathf.Clamp(healthPercent, 0f, 1f);
			_healthBar.fillAmount = healthPercent;
			GameObject dmgTxt = SpawnSystem.GetNextObject(0, true);
			// The shown number is the damage truncated to an int, placed 1.3 units above the
			// dummy.
			dmgTxt.GetComponent<DamageText>().InitText((int)dmg, 
					new Color(77f/255f, 222f/255f, 1), 
					new Vector3 (transform.position.x, transform.position.y + 1.3f, transform.position.z));
		}
	}

	public float GetHealth() {
		return health;
	}

	/// <summary>
	/// Both are empty, so the dummy ignores action stops and speed debuffs.
	/// </summary>
	public void AddActionStop(float duration) {}
	public void AddSpeedDebuff(float duration, int strength) {}
}
