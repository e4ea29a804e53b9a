using UnityEngine;

public class Shield : Ability {

    [SerializeField]
    public string[] _soundEffects;
    [SerializeField]
    public float duration;
    [SerializeField]
    public int buffStrength;

	void Start () {

        // The sound path assigned here overrides the Inspector.
        _abilityOwnerStatus = transform.GetComponent<PlayerStatus>(); _soundEffects = new string[]{"event:/powerups/shield"};  //Skapar en abilityOwnerStatus (Där dmgCoeficient utgör en svag representation av STR för karaktärerna) som representarer ett set stats (i detta fall PlayerSTatus) som våra abilities ska kolla på. Den bestämms utav PlayerStatus i transformen abilityn tillhör.

        // Variabler som ger triggerframes till vår ability

        triggerFrame = -1000; 

        // AbilityActions som triggas vid AbilityTrigger
        
        if (photonView.isMine) { abilityComponents.Add(WaitAC(0.1f)); };
        abilityComponents.Add(SoundEffectAC(_soundEffects, 0.9f));
        abilityComponents.Add(AnimationTriggerAC("PowerupTrigger"));        
        // Particle effect 2 stays for the whole shield duration, unlike the fixed 0.75 s heal
        // effect.
        abilityComponents.Add(ParticleEffectAC(2, duration));        
        abilityComponents.Add(BuffAC(duration, AbilityEffect));
        
        serverDelegate += ServerTrigger;
        screenDelegate += ScreenEffectTrigger;
	}

    //Effekten triggas i BuffAC

    public void AbilityEffect(PlayerStatus hitStatus) {             
        // The shield holds buffStrength for duration seconds.
        hitStatus.AddShield(duration, buffStrength);
    }

    private void ScreenEffectTrigger()
    {
	    CameraController.instance.RaiseCamera(0.45f,0.16f); 
    }

    public override void ShowMaxRangeAimer()
    {
	}

	/// <summary>
	/// Empty, so no aim marker is shown.
	/// </summary>
	public override void ShowAimer(float aimX, float aimY)
    {
	}

    // Trigger metoder som körs på både server och client

    private void ServerTrigger(Vector3 pos, Vector3 aimDirection){
        // The RPC name must match the method below. The sender also receives it through All.
        photonView.RPC("RpcTrigger102", PhotonTargets.All, pos, aimDirection);
    }

    [PunRPC]
    private void RpcTrigger102(Vector3 pos, Vector3 aimDirection)
    {
        Trigger(pos, aimDirection);  
    }
}
