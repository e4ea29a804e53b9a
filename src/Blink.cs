/*
 * Sets up a mage ability whose components are queued in this order: a wait on the owning client
 * only, a sound, an animation trigger, a cast time, a teleport limited by teleportRange, an area
 * effect that calls AbilityEffect on what it hits, and a closing cast time. ServerTrigger is
 * registered as the server callback and sends an RPC so every client calls Trigger.
 * ScreenEffectTrigger is registered as the screen callback and raises and flashes the camera after
 * a delay.
 */
using UnityEngine;
using System;
using System.Collections;

public class Blink : Ability
{
	[SerializeField]
	public GameObject _aoePrefab;
	[SerializeField]
	public string[] _soundEffects;

	
	//serizalized variables
	[SerializeField]
	public float teleportRange;
	
	[SerializeField]
	public float minDamage;
	[SerializeField]
	public float maxDamage;
	
	[SerializeField]
	public float aoe;
	
	[SerializeField]
	public float aoeDuration;
	
	[HideInInspector]
	public GameObject aoeProjectile; 
	
	void Start()
	{
		_abilityOwnerStatus = transform.GetComponent<PlayerStatus>();
		_soundEffects = new string[] {"event:/characters/mage/special"};

		triggerFrame = -1000;

		// One area object is created up front, hidden, and handed to AoeAC below, so each cast
		// reuses the same instance.
		aoeProjectile = Instantiate(_aoePrefab, Vector3.zero, Quaternion.identity) as GameObject;
		aoeProjectile.SetActive(false);
		
		if (photonView.isMine)
		{ 
			// Only the owning client gets this leading wait, so the owner's component list has one
			// more entry than the lists on other clients.
			abilityComponents.Add(WaitAC(0.1f));
		}
		
		abilityComponents.Add(SoundEffectAC(_soundEffects, 0.9f));

		abilityComponents.Add(AnimationTriggerAC("AbilityTrigger"));

		abilityComponents.Add(CasttimeAC(0.15f));
		abilityComponents.Add(TeleportAC(teleportRange));
		abilityComponents.Add(AoeAC(aoeProjectile, aoe, aoe, aoeDuration, AbilityEffect));

		abilityComponents.Add(CasttimeAC(0.15f));
		
		serverDelegate += this.ServerTrigger;
		screenDelegate += this.ScreenEffectTrigger;

	}

	//Called when the effect hits the target
	public void AbilityEffect(IDamagable hitStatus)
	{
		float damage = UnityEngine.Random.Range(minDamage, maxDamage);
		hitStatus.DoDamage(damage * _abilityOwnerStatus.dmgCoeficient, this.abilityId, _abilityOwnerStatus);
	}

	//screen effect
	private void ScreenEffectTrigger()
	{
		// Stopping by name before starting makes a repeat trigger restart the delay instead of
		// running two overlapping effects.
		StopCoroutine("delayedScreenEffect");
		StartCoroutine("delayedScreenEffect");
	}
	
	IEnumerator delayedScreenEffect()
	{
		// Waits 26 physics steps, which is about 0.52 s at Unity's default 0.02 s fixed step.
		for (int i=0; i<26; i++)
			yield return new WaitForFixedUpdate();
		
		CameraController.instance.RaiseCamera(0.45f, 0.26f);
		FlashEffectGUI.Instance.Activate(0.13f, 0.13f);
	}


	#region ClientMethods
	
	public override void ShowMaxRangeAimer()
	{
		
	}
	
	//aimer: the ability cannot be target, so we just show a circle around the player
	public override void ShowAimer(float aimX, float aimY)
	{
		AimerGUI.instance.CircleAimer(transform.position, aimX, aimY, teleportRange, 1f, cooldownShare);
	}

	#endregion
	
	#region ServerMethods
	//server effect
	private void ServerTrigger(Vector3 pos, Vector3 aimDirection)
	{
		// PhotonTargets.All includes the sender, so the caster also runs Trigger through this RPC;
		// the string must match the RpcTrigger11 method name.
		photonView.RPC("RpcTrigger11", PhotonTargets.All, pos, aimDirection);
	}

	[PunRPC]
	void RpcTrigger11(Vector3 pos, Vector3 aimDirection)
	{
		Trigger(pos, aimDirection);
	}
	#endregion
}
