using UnityEngine;

public class QuadDamage : Ability {

    [SerializeField]
    public string[] _soundEffects;
    [SerializeField]
    public float duration;
    [SerializeField]
    public int buffStrength;

	void Start () {

        // The sound path is set in code, overriding the Inspector.
        _abilityOwnerStatus = transform.GetComponent<PlayerStatus>(); _soundEffects = new string[] { "event:/powerups/2damage" }; //Skapar en abilityOwnerStatus (Där dmgCoeficient utgör en svag representation av STR för karaktärerna) som representarer ett set stats (i detta fall PlayerSTatus) som våra abilities ska kolla på. Den bestämms utav PlayerStatus i transformen abilityn tillhör.

        // Variabler som ger triggerframes till vår ability

        triggerFrame = -1000; 

        // AbilityActions som triggas vid AbilityTrigger
        
        if (photonView.isMine) { abilityComponents.Add(WaitAC(0.1f)); };
        abilityComponents.Add(SoundEffectAC(_soundEffects, 0.9f));
        abilityComponents.Add(AnimationTriggerAC("PowerupTrigger"));        
        abilityComponents.Add(BuffAC(duration, AbilityEffect));
        
        serverDelegate += ServerTrigger;
        screenDelegate += ScreenEffectTrigger;
	}

    //Effekten triggas i BuffAC
    
    public void AbilityEffect(PlayerStatus hitStatus) {             
        // The damage buff strength comes from buffStrength for duration seconds.
        hitStatus.AddDmgBuff(duration, buffStrength);
        // The speed buff is fixed at 20 for the same duration, whatever buffStrength is.
        hitStatus.AddSpeedBuff(duration, 20);
    }

    private void ScreenEffectTrigger()
    {
	    CameraController.instance.RaiseCamera(0.45f,0.16f); 
    }

    public override void ShowMaxRangeAimer()
    {
	}

	/// <summary>
	/// Empty, so the power-up shows no aim marker.
	/// </summary>
	public override void ShowAimer(float aimX, float aimY)
    {
	}

    // Trigger metoder som körs på både server och client

    private void ServerTrigger(Vector3 pos, Vector3 aimDirection){
        // Must equal the method name. All clients, including the caster, trigger it.
        photonView.RPC("RpcTrigger100", PhotonTargets.All, pos, aimDirection);
    }

    [PunRPC]
    private void RpcTrigger100(Vector3 pos, Vector3 aimDirection)
    {
        Trigger(pos, aimDirection);  
    }
}
