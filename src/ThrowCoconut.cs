/*
 * Sets up a mage basic attack built around a thrown projectile. Start creates hidden projectile
 * and explosion objects. It then queues an owner-only wait, a throw sound, a second sound given
 * airTime, an attack animation, and ThrowAC with range, air time, delay, area size and the
 * AbilityEffect damage callback. The server callback sends an RPC so every client runs Trigger,
 * and the screen callback shakes the camera along the projectile's rotation.
 */
using UnityEngine;
using System;

public class ThrowCoconut : Ability
{
	[SerializeField]
	public GameObject _projectilePrefab;
	[SerializeField]
	public GameObject _explosionPrefab;
	[SerializeField]
	public GameObject _handEffectPrefab;
	[SerializeField]
	public string[] _soundEffects;
	[SerializeField]
	public string[] _soundEffects2;
	
	//serizalized variables
	[SerializeField]
	public float minDamage;
	[SerializeField]
	public float maxDamage;

	[SerializeField]
	public float throwRange;
	[SerializeField]
	public float areaOfEffect;

	[SerializeField]
	public float delayTime;
	[SerializeField]
	public float airTime;
	
	[HideInInspector]
	public GameObject projectile; 
	[HideInInspector]
	public GameObject explosion; 
	[HideInInspector]
	public GameObject handEffect; 
	
	void Start()
	{
		_abilityOwnerStatus = transform.GetComponent<PlayerStatus>();
		// Both arrays are replaced here, so sound values set in the inspector never take effect.
		_soundEffects = new string[] {"event:/characters/mage/basicthrow"};
		_soundEffects2 = new string[] {"event:/characters/mage/basicexplode"};

		projectile = Instantiate(_projectilePrefab, Vector3.zero, Quaternion.identity) as GameObject;
		projectile.SetActive(false);
		
		// Unlike the projectile, which uses identity, the explosion keeps the prefab's own
		// rotation.
		explosion = Instantiate(_explosionPrefab, Vector3.zero, _explosionPrefab.transform.rotation) as GameObject;
		explosion.SetActive(false);
		
		if (photonView.isMine)
		{ 
			abilityComponents.Add(WaitAC(0.1f));
		}
		
		abilityComponents.Add(SoundEffectAC(_soundEffects, 0.9f));
		
		// Receives airTime, the same value ThrowAC gets below.
		abilityComponents.Add(SoundEffectAC(_soundEffects2, 0.9f, airTime));


		abilityComponents.Add(AnimationTriggerAC("AttackTrigger"));

		// The hand effect goes in as the prefab itself, while the projectile and explosion go in
		// as the hidden copies made above.
		abilityComponents.Add(ThrowAC(projectile, explosion, _handEffectPrefab, throwRange, airTime, delayTime, areaOfEffect, AbilityEffect));
		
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
		// The shake is oriented by the projectile's current rotation rather than the player's.
		CameraController.instance.ShakeCamera(0.65f, 0f, 0.1f, projectile.transform.rotation);
	}

	#region ClientMethods
	
	public override void ShowMaxRangeAimer()
	{
		
	}
	
	//aimer
	public override void ShowAimer(float aimX, float aimY)
	{
		AimerGUI.instance.CircleAimer(transform.localPosition, aimX, aimY, throwRange, areaOfEffect, cooldownShare);
	}


	#endregion
	
	#region ServerMethods
	//server effect
	private void ServerTrigger(Vector3 pos, Vector3 aimDirection)
	{
		// The string must match the RpcTrigger10 method name. PhotonTargets.All also runs it on
		// the caster.
		photonView.RPC("RpcTrigger10", PhotonTargets.All, pos, aimDirection);
	}

	[PunRPC]
	void RpcTrigger10(Vector3 pos, Vector3 aimDirection)
	{
		Trigger(pos, aimDirection);
	}
	#endregion
}
