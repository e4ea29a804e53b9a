/*
 * Sets up a rogue special that fires numberOfProjectiles projectiles spread evenly across angle,
 * each one damaging and slowing what it hits. Start builds the angle table and a pool of hidden
 * projectile objects once. It then queues an owner-only wait, a sound, an animation trigger and a
 * projectile component that takes both arrays. The server callback sends an RPC so every client
 * calls Trigger, and the screen callback shakes the camera.
 */
using UnityEngine;
using System;

public class FanOfKnives : Ability
{
	[SerializeField]
	public GameObject _projectilePrefab;
	[SerializeField]
	public string[] _soundEffects;

	
	//serizalized variables
	[SerializeField]
	public float minDamage;
	[SerializeField]
	public float maxDamage;

	[SerializeField]
	public float projectileVelocity;

	[SerializeField]
	public float projectileRange;

	[SerializeField]
	public int numberOfProjectiles;
	[SerializeField]
	public float angle;
	
	[SerializeField]
	public float projectileWidth;
	
	[HideInInspector]
	public GameObject[] projectiles; 
	[HideInInspector]
	public float[] projectileAngles;
	
	void Start()
	{
		_abilityOwnerStatus = transform.GetComponent<PlayerStatus>();
		_soundEffects = new string[] {"event:/characters/rogue/special"};

		triggerFrame = -1000;

		projectiles = new GameObject[numberOfProjectiles];
		projectileAngles = new float[numberOfProjectiles];
		
		//calculate ray angles
		for (int i=0; i<projectiles.Length-2; i++) {
			// Worked example with 3 projectiles over 90 degrees: index 1 becomes 45 - 45 = 0, and
			// the lines below put the ends at -45 and 45.
			projectileAngles[i+1] = angle/2-(i+1)*(angle/ ( projectiles.Length-1) );
		}
		
		//first and last ray angles
		projectileAngles[0] = -angle/2;
		projectileAngles[projectiles.Length-1] = angle/2;
		
		// Creates one hidden object per angle, reused on every cast. The pool and angle arrays are
		// sized only here, so changing numberOfProjectiles after Start does not resize them.
		for (int i=0; i<projectiles.Length; i++) {
			projectiles[i] = Instantiate(_projectilePrefab, Vector3.zero, Quaternion.identity) as GameObject;
			projectiles[i].SetActive(false);
		}
		
		if (photonView.isMine)
		{ 
			abilityComponents.Add(WaitAC(0.1f));
		}
		
		abilityComponents.Add(SoundEffectAC(_soundEffects, 0.9f));

		abilityComponents.Add(AnimationTriggerAC("AbilityTrigger"));

		abilityComponents.Add(ProjectileAC(projectiles, projectileAngles, projectileVelocity, projectileRange, projectileWidth, AbilityEffect));

		
		serverDelegate += this.ServerTrigger;
		screenDelegate += this.ScreenEffectTrigger;

	}

	//Called when the effect hits the target
	public void AbilityEffect(IDamagable hitStatus)
	{
		float damage = UnityEngine.Random.Range(minDamage, maxDamage);
		hitStatus.DoDamage(damage * _abilityOwnerStatus.dmgCoeficient, this.abilityId, _abilityOwnerStatus);
		// Every hit applies this slow on top of the damage, whatever damage was rolled.
		hitStatus.AddSpeedDebuff(2.5f, 50);
	}

	//screen effect
	private void ScreenEffectTrigger()
	{
		CameraController.instance.ShakeCamera(0.55f, 0f, -0.3f, transform.rotation);
	}

	#region ClientMethods
	
	//aimer
	public override void ShowAimer(float aimX, float aimY)
	{
		AimerGUI.instance.ConeAimer(transform.localPosition, aimX, aimY, projectileRange, angle, cooldownShare);
	}


	#endregion
	
	#region ServerMethods
	//server effect
	private void ServerTrigger(Vector3 pos, Vector3 aimDirection)
	{
		// The string must match the RpcTrigger21 method name. PhotonTargets.All also runs it on
		// the caster.
		photonView.RPC("RpcTrigger21", PhotonTargets.All, pos, aimDirection);
	}

	[PunRPC]
	void RpcTrigger21(Vector3 pos, Vector3 aimDirection)
	{
		Trigger(pos, aimDirection);
	}
	#endregion
}
