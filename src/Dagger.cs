/*
 * Sets up a rogue basic attack. Start computes a fan of ray angles once, then queues an owner-only
 * wait, a sound, an attack animation and a charge along those rays that calls HitEffect on each
 * target it hits. The server callback sends an RPC so every client runs Trigger, and the screen
 * callback shakes the camera in the player's facing.
 */
using UnityEngine;
using System;

public class Dagger : Ability
{
	[SerializeField]
	public string[] _soundEffects;

	//serizalized variables
	[SerializeField]
	public float dashRange;
	[SerializeField]
	public float dashVelocity;

	[SerializeField]
	public float minDamage;
	[SerializeField]
	public float maxDamage;

	[SerializeField]
	public float abilityRange;

	[SerializeField]
	public int numberOfRaycasts;
	[SerializeField]
	public float angle;
	[HideInInspector]
	public float[] raycastAngles;
	
	void Start()
	{
		_abilityOwnerStatus = transform.GetComponent<PlayerStatus>();
		_soundEffects = new string[] {"event:/characters/rogue/basic"};

		triggerFrame = -1000;

		raycastAngles = new float[numberOfRaycasts];
		
		//calculate ray angles
		for (int i=0; i<numberOfRaycasts-2; i++) {
			// Worked example with numberOfRaycasts 5 and angle 60: this loop fills indices 1 to 3
			// with 15, 0 and -15, and the two lines below set index 0 to -30 and index 4 to 30.
			raycastAngles[i+1] = angle/2-(i+1)*(angle/ ( numberOfRaycasts-1) );
		}
		
		//first and last ray angles
		raycastAngles[0] = -angle/2;
		// With one ray, this overwrites index 0 and leaves angle/2. With zero rays the array is
		// empty, and both assignments throw IndexOutOfRangeException.
		raycastAngles[numberOfRaycasts-1] = angle/2;
		
		if (photonView.isMine)
		{ 
			abilityComponents.Add(WaitAC(0.1f));
		}
		
		abilityComponents.Add(SoundEffectAC(_soundEffects, 0.9f));

		abilityComponents.Add(AnimationTriggerAC("AttackTrigger"));

		abilityComponents.Add(ChargeAC(raycastAngles, dashRange, dashVelocity, HitEffect));

		
		serverDelegate += this.ServerTrigger;
		screenDelegate += this.ScreenEffectTrigger;
	}

	//Called when the effect hits the target
	public void HitEffect(IDamagable hitStatus)
	{
		float damage = UnityEngine.Random.Range(minDamage, maxDamage);
		// Unity's float Random.Range can return either bound, so min 10, max 20 and a
		// dmgCoeficient of 1.5 give 15 to 30 damage.
		hitStatus.DoDamage(damage * _abilityOwnerStatus.dmgCoeficient, this.abilityId, _abilityOwnerStatus);

	}

	//screen effect
	private void ScreenEffectTrigger()
	{
		CameraController.instance.ShakeCamera(0.25f, 0f, -0.27f, transform.rotation);
	}
	
	#region ClientMethods
	
	public override void ShowMaxRangeAimer()
	{
		
	}
	
	//aimer
	public override void ShowAimer(float aimX, float aimY)
	{
		AimerGUI.instance.LineAimer(transform.localPosition, aimX, aimY, dashRange+1, 10f, cooldownShare);
	}
	
	public override void HideAimer()
	{
		AimerGUI.instance.HideAllAimers();
	}

	#endregion
	
	#region ServerMethods
	//server trigger
	private void ServerTrigger(Vector3 pos, Vector3 aimDirection)
	{
		photonView.RPC("RpcTrigger20", PhotonTargets.All, pos, aimDirection);
	}

	[PunRPC]
	void RpcTrigger20(Vector3 pos, Vector3 aimDirection)
	{
		Trigger(pos, aimDirection);
	}
	#endregion
}
