using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of every ability. The owner calls ClientTrigger; the subclass's serverDelegate sends its RPC,
/// whose handler calls Trigger on every client, which runs abilityComponents in order. Hit callbacks
/// run on the master client only; visuals run everywhere. Hits never touch the caster.
/// </summary>
public class Ability : Photon.MonoBehaviour
{
	public delegate IEnumerator AbilityComponent(Vector3 pos, Vector3 aimDirection);
	public delegate void ServerDelegate(Vector3 pos, Vector3 aimDirection);
	public delegate void ScreenDelegate();
	public delegate void HitDelegate(IDamagable hitStatus);
	public delegate void StatusDelegate(PlayerStatus hitStatus);
	public delegate int GetLocalFrameDelegate();

	// GameManager or TutorialManager hand out the local fixed-frame count.
	public static event GetLocalFrameDelegate GetLocalFrameAction;

	public short abilityId;
	public float cooldown; // seconds, counted in fixed steps
	public Sprite _abilityUISprite;

	[HideInInspector]
	public int triggerFrame;

	protected PlayerStatus _abilityOwnerStatus;
	// Filled by the subclass's Start; the list exists before it runs.
	protected List<AbilityComponent> abilityComponents = new List<AbilityComponent>();
	protected ServerDelegate serverDelegate;
	protected ScreenDelegate screenDelegate;

	private int _shots; // a newer shot takes over the pooled objects of an older one

	static int Frame
	{
		get { return GetLocalFrameAction != null ? GetLocalFrameAction() : (int)(Time.time / Time.fixedDeltaTime); }
	}

	static int ToFrames(float seconds)
	{
		return Mathf.RoundToInt(seconds / Time.fixedDeltaTime);
	}

	PlayerStatus Owner
	{
		get
		{
			if (_abilityOwnerStatus == null)
				_abilityOwnerStatus = GetComponent<PlayerStatus>();
			return _abilityOwnerStatus;
		}
	}

	// 1 when ready, rising from 0 right after a trigger.
	public float cooldownShare
	{
		get
		{
			int frames = ToFrames(cooldown);
			return frames <= 0 ? 1f : Mathf.Clamp((Frame - triggerFrame) / (float)frames, 0f, 1f);
		}
	}

	public bool isOffCooldown
	{
		get { return Frame - triggerFrame >= ToFrames(cooldown); }
	}

	public float GetCooldownShare()
	{
		return cooldownShare;
	}

	public virtual void ShowMaxRangeAimer() {}

	public virtual void ShowAimer(float aimX, float aimY) {}

	public virtual void HideAimer() {}

	/// <summary>
	/// Owner side: position and aim are x/z pairs.
	/// </summary>
	public void ClientTrigger(Vector2 position, Vector2 aimVector)
	{
		PlayerStatus owner = Owner;
		if (!isOffCooldown || owner.isDead || owner.isActionStop)
			return;

		triggerFrame = Frame;
		if (aimVector == Vector2.zero)
			aimVector = new Vector2(transform.forward.x, transform.forward.z);

		// A held power-up is used up when it fires.
		PlayerAbilities abilities = GetComponent<PlayerAbilities>();
		if (abilities.currentPowerup >= 0 && abilities._powerups[abilities.currentPowerup] == this)
			photonView.RPC("RpcPickedupPowerup", PhotonTargets.All, -1);

		if (serverDelegate != null)
			serverDelegate(new Vector3(position.x, 0, position.y), new Vector3(aimVector.x, 0, aimVector.y));
	}

	/// <summary>
	/// Every client: runs the steps in order; the local human player's screen effect runs once.
	/// </summary>
	public void Trigger(Vector3 pos, Vector3 aimDirection)
	{
		StartCoroutine(RunComponents(pos, aimDirection));
		if (screenDelegate != null && photonView.isMine && !photonView.isSceneView)
			screenDelegate();
	}

	IEnumerator RunComponents(Vector3 pos, Vector3 aimDirection)
	{
		for (int i = 0; i < abilityComponents.Count; i++)
		{
			IEnumerator step = abilityComponents[i](pos, aimDirection);
			while (step != null && step.MoveNext())
				yield return step.Current;
		}
	}

	#region helpers

	static IEnumerator Wait(float seconds)
	{
		for (int i = ToFrames(seconds); i > 0; i--)
			yield return new WaitForFixedUpdate();
	}

	// Aim on the ground plane, at most length 1 (the stick's reach).
	static Vector3 Flat(Vector3 aim)
	{
		aim.y = 0;
		return aim.magnitude > 1f ? aim.normalized : aim;
	}

	Vector3 Direction(Vector3 aim)
	{
		aim.y = 0;
		return aim == Vector3.zero ? transform.forward : aim.normalized;
	}

	// The IDamagable a collider belongs to, never the caster.
	IDamagable Target(Collider c)
	{
		IDamagable d = c.GetComponentInParent<IDamagable>();
		return d == null || object.ReferenceEquals(d, Owner) ? null : d;
	}

	static bool IsWall(Collider c)
	{
		return !c.isTrigger && c.GetComponentInParent<IDamagable>() == null;
	}

	// Nearest target or wall on the ray; the target, or null for a wall or nothing.
	IDamagable FirstOnRay(Vector3 origin, Vector3 dir, float length, out bool blocked)
	{
		IDamagable found = null;
		float nearest = float.MaxValue;
		blocked = false;
		foreach (RaycastHit hit in Physics.RaycastAll(origin, dir, length))
		{
			IDamagable d = Target(hit.collider);
			if ((d != null || IsWall(hit.collider)) && hit.distance < nearest)
			{
				nearest = hit.distance;
				found = d;
				blocked = true;
			}
		}
		return found;
	}

	List<IDamagable> InSphere(Vector3 center, float radius)
	{
		List<IDamagable> found = new List<IDamagable>();
		foreach (Collider c in Physics.OverlapSphere(center, radius))
		{
			IDamagable d = Target(c);
			if (d != null && !found.Contains(d))
				found.Add(d);
		}
		return found;
	}

	void HitAll(List<IDamagable> targets, HitDelegate effect)
	{
		if (PhotonNetwork.isMasterClient)
			foreach (IDamagable d in targets)
				effect(d);
	}

	static void Restart(GameObject obj, Vector3 position)
	{
		obj.SetActive(false);
		obj.transform.position = position;
		obj.SetActive(true);
	}

	static Vector3 Chest(Vector3 p)
	{
		return p + Vector3.up * 0.5f;
	}

	#endregion

	#region ability components

	protected AbilityComponent WaitAC(float seconds)
	{
		return (pos, aim) => Wait(seconds);
	}

	protected AbilityComponent CasttimeAC(float seconds)
	{
		return (pos, aim) => Casttime(seconds);
	}

	IEnumerator Casttime(float seconds)
	{
		Owner.isCasting = true;
		yield return Wait(seconds);
		Owner.isCasting = false;
	}

	// Does not hold up the next step, also when delayed.
	protected AbilityComponent SoundEffectAC(string[] soundEffects, float volume, float delay = 0f)
	{
		return (pos, aim) => { StartCoroutine(Sound(soundEffects, volume, delay)); return null; };
	}

	IEnumerator Sound(string[] soundEffects, float volume, float delay)
	{
		yield return Wait(delay);
		IAudio audio = new Locator().getAudio();
		if (audio != null)
			audio.PlaySound(soundEffects[Random.Range(0, soundEffects.Length)], volume);
	}

	protected AbilityComponent AnimationTriggerAC(string trigger)
	{
		return (pos, aim) =>
		{
			GetComponent<Animator>().SetTrigger(trigger);
			return null;
		};
	}

	// PlayerVisuals particle for a time; does not hold up the next step.
	protected AbilityComponent ParticleEffectAC(int particleId, float duration)
	{
		return (pos, aim) =>
		{
			GetComponent<PlayerVisuals>().ShowParticleDuration(particleId, duration);
			return null;
		};
	}

	// Calls back with the caster's own status; the callback applies the duration itself.
	protected AbilityComponent BuffAC(float duration, StatusDelegate effect)
	{
		return (pos, aim) =>
		{
			if (PhotonNetwork.isMasterClient)
				effect(Owner);
			return null;
		};
	}

	// Moves the caster along the aim, up to range, stopping short of walls.
	protected AbilityComponent TeleportAC(float range)
	{
		return (pos, aim) =>
		{
			Vector3 dir = Direction(aim);
			float distance = range * Flat(aim).magnitude;
			foreach (RaycastHit hit in Physics.RaycastAll(Chest(transform.position), dir, distance))
				if (IsWall(hit.collider))
					distance = Mathf.Min(distance, Mathf.Max(0f, hit.distance - 0.5f));
			transform.position += dir * distance;
			return null;
		};
	}

	// Grows the pooled object at the caster from startSize to endSize (radius) over duration,
	// hitting each target once. Does not hold up the next step.
	protected AbilityComponent AoeAC(GameObject aoeObject, float startSize, float endSize, float duration, HitDelegate effect)
	{
		return (pos, aim) => { StartCoroutine(Aoe(aoeObject, startSize, endSize, duration, effect)); return null; };
	}

	IEnumerator Aoe(GameObject aoeObject, float startSize, float endSize, float duration, HitDelegate effect)
	{
		Vector3 center = transform.position;
		Restart(aoeObject, center);
		List<IDamagable> done = new List<IDamagable>();
		int frames = Mathf.Max(1, ToFrames(duration));
		for (int i = 0; i <= frames; i++)
		{
			float size = Mathf.Lerp(startSize, endSize, i / (float)frames);
			aoeObject.transform.localScale = Vector3.one * size;
			List<IDamagable> targets = InSphere(center, size);
			targets.RemoveAll(done.Contains);
			done.AddRange(targets);
			HitAll(targets, effect);
			yield return new WaitForFixedUpdate();
		}
		aoeObject.SetActive(false);
	}

	// The caster's movement follows chargeDirection for range / velocity seconds; rays at the
	// given angles look ahead each step and the charge stops at the first hit.
	protected AbilityComponent ChargeAC(float[] rayAngles, float range, float velocity, HitDelegate effect)
	{
		return (pos, aim) => Charge(rayAngles, range, velocity, Direction(aim), effect);
	}

	IEnumerator Charge(float[] rayAngles, float range, float velocity, Vector3 dir, HitDelegate effect)
	{
		PlayerStatus owner = Owner;
		owner.isCharge = true;
		owner.chargeDirection = new Vector2(dir.x, dir.z) * velocity * Time.fixedDeltaTime;
		for (int i = ToFrames(range / velocity); i > 0 && !owner.isDead; i--)
		{
			yield return new WaitForFixedUpdate();
			IDamagable hit = null;
			bool blocked;
			foreach (float angle in rayAngles)
			{
				hit = FirstOnRay(Chest(transform.position), Quaternion.Euler(0, angle, 0) * dir, 1f, out blocked);
				if (hit != null)
					break;
			}
			if (hit != null)
			{
				HitAll(new List<IDamagable> { hit }, effect);
				break;
			}
		}
		owner.isCharge = false;
		owner.chargeDirection = Vector2.zero;
	}

	// Each pooled projectile flies from the caster along the aim turned by its angle, at velocity,
	// up to range, and stops at the first target within width or at a wall.
	protected AbilityComponent ProjectileAC(GameObject[] projectiles, float[] angles, float velocity, float range, float width, HitDelegate effect)
	{
		return (pos, aim) => { StartCoroutine(Projectiles(projectiles, angles, velocity, range, width, Direction(aim), effect)); return null; };
	}

	IEnumerator Projectiles(GameObject[] projectiles, float[] angles, float velocity, float range, float width, Vector3 dir, HitDelegate effect)
	{
		int shot = ++_shots;
		Vector3[] dirs = new Vector3[projectiles.Length];
		for (int i = 0; i < projectiles.Length; i++)
		{
			dirs[i] = Quaternion.Euler(0, angles[i], 0) * dir;
			Restart(projectiles[i], Chest(transform.position));
			projectiles[i].transform.rotation = Quaternion.LookRotation(dirs[i]);
		}
		float step = velocity * Time.fixedDeltaTime;
		for (float travelled = 0; travelled < range; travelled += step)
		{
			yield return new WaitForFixedUpdate();
			if (shot != _shots)
				yield break;
			float length = Mathf.Min(step, range - travelled);
			for (int i = 0; i < projectiles.Length; i++)
			{
				if (!projectiles[i].activeSelf)
					continue;
				Vector3 from = projectiles[i].transform.position;
				Vector3 to = from + dirs[i] * length;
				bool blocked;
				IDamagable hit = FirstOnRay(from, dirs[i], length, out blocked);
				if (hit == null)
				{
					List<IDamagable> near = InSphere(to, width / 2f);
					if (near.Count > 0)
						hit = near[0];
				}
				projectiles[i].transform.position = to;
				if (hit != null)
					HitAll(new List<IDamagable> { hit }, effect);
				if (hit != null || blocked)
					projectiles[i].SetActive(false);
			}
		}
		foreach (GameObject projectile in projectiles)
			projectile.SetActive(false);
	}

	// Instant rays at the given angles; each ray's first player is hit once.
	protected AbilityComponent MeleeAC(float[] rayAngles, float range, StatusDelegate effect)
	{
		return (pos, aim) =>
		{
			Vector3 dir = Direction(aim);
			List<PlayerStatus> hits = new List<PlayerStatus>();
			foreach (float angle in rayAngles)
			{
				bool blocked;
				PlayerStatus hit = FirstOnRay(Chest(transform.position), Quaternion.Euler(0, angle, 0) * dir, range, out blocked) as PlayerStatus;
				if (hit != null && !hits.Contains(hit))
					hits.Add(hit);
			}
			if (PhotonNetwork.isMasterClient)
				foreach (PlayerStatus hit in hits)
					effect(hit);
			return null;
		};
	}

	// Leaps along the aim (up to range, at velocity); on landing shows the explosion and hits
	// every target within radius.
	protected AbilityComponent JumpAC(float range, float velocity, float radius, GameObject explosion, HitDelegate effect)
	{
		return (pos, aim) => Jump(range * Flat(aim).magnitude, velocity, radius, explosion, Direction(aim), effect);
	}

	IEnumerator Jump(float distance, float velocity, float radius, GameObject explosion, Vector3 dir, HitDelegate effect)
	{
		PlayerStatus owner = Owner;
		owner.isCharge = true;
		owner.chargeDirection = new Vector2(dir.x, dir.z) * velocity * Time.fixedDeltaTime;
		for (int i = ToFrames(distance / velocity); i > 0 && !owner.isDead; i--)
			yield return new WaitForFixedUpdate();
		owner.isCharge = false;
		owner.chargeDirection = Vector2.zero;
		Vector3 landing = transform.position;
		Restart(explosion, new Vector3(landing.x, explosion.transform.position.y, landing.z));
		HitAll(InSphere(landing, radius), effect);
	}

	// Shows the hand effect for delayTime, lobs the projectile to the aimed point over airTime,
	// then explodes there, hitting every target within areaOfEffect.
	protected AbilityComponent ThrowAC(GameObject projectile, GameObject explosion, GameObject handEffectPrefab, float range, float airTime, float delayTime, float areaOfEffect, HitDelegate effect)
	{
		GameObject handEffect = Instantiate(handEffectPrefab, transform.position, Quaternion.identity) as GameObject;
		handEffect.transform.parent = transform;
		handEffect.SetActive(false);
		return (pos, aim) => { StartCoroutine(Throw(projectile, explosion, handEffect, range * Flat(aim).magnitude, airTime, delayTime, areaOfEffect, Direction(aim), effect)); return null; };
	}

	IEnumerator Throw(GameObject projectile, GameObject explosion, GameObject handEffect, float distance, float airTime, float delayTime, float areaOfEffect, Vector3 dir, HitDelegate effect)
	{
		int shot = ++_shots;
		Restart(handEffect, Chest(transform.position) + dir * 0.5f);
		yield return Wait(delayTime);
		handEffect.SetActive(false);

		Vector3 start = Chest(transform.position);
		Vector3 target = new Vector3(transform.position.x, 0, transform.position.z) + dir * distance;
		Restart(projectile, start);
		projectile.transform.rotation = Quaternion.LookRotation(dir);
		int frames = Mathf.Max(1, ToFrames(airTime));
		for (int i = 1; i <= frames; i++)
		{
			yield return new WaitForFixedUpdate();
			if (shot != _shots)
				yield break;
			float t = i / (float)frames;
			projectile.transform.position = Vector3.Lerp(start, target, t) + Vector3.up * (4f * t * (1f - t));
		}
		projectile.SetActive(false);
		Restart(explosion, new Vector3(target.x, explosion.transform.position.y, target.z));
		HitAll(InSphere(target, areaOfEffect), effect);
	}

	#endregion
}
