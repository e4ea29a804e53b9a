using UnityEngine;

public class Healthpack : Ability {
    [SerializeField]
    public string[] _soundEffects;
    [SerializeField]
    public float duration;
    [SerializeField]
    public int buffStrength;
	void Start () {

        // The sound path is set here, replacing the Inspector value.
        _abilityOwnerStatus = transform.GetComponent<PlayerStatus>(); _soundEffects = new string[] { "event:/powerups/medikit" }; //Skapar en abilityOwnerStatus (Där dmgCoeficient utgör en svag representation av STR för karaktärerna) som representarer ett set stats (i detta fall PlayerSTatus) som våra abilities ska kolla på. Den bestämms utav PlayerStatus i transformen abilityn tillhör.

        // Variabler som ger triggerframes till vår ability

        triggerFrame = -1000; 

        // AbilityActions som triggas vid AbilityTrigger
        
        if (photonView.isMine) { abilityComponents.Add(WaitAC(0.1f)); };
        abilityComponents.Add(SoundEffectAC(_soundEffects, 0.9f));
        abilityComponents.Add(AnimationTriggerAC("PowerupTrigger"));        
        // Shows particle effect 1 for 0.75 s, independent of duration.
        abilityComponents.Add(ParticleEffectAC(1, 0.75f));        
        abilityComponents.Add(BuffAC(duration, AbilityEffect));
        
        serverDelegate += ServerTrigger;
        screenDelegate += ScreenEffectTrigger;
	}

    //Effekten triggas i BuffAC

    public void AbilityEffect(PlayerStatus hitStatus) {             
        // Negative damage heals. With buffStrength 30, DoDamage receives -30.
        hitStatus.DoDamage(-buffStrength, abilityId);
        // Debuffs are cleared after the heal is applied.
        hitStatus.ClearDebuffs();
    }

    private void ScreenEffectTrigger()
    {
	    CameraController.instance.RaiseCamera(0.45f,0.16f); 
    }

    public override void ShowMaxRangeAimer()
    {
	}

	/// <summary>
	/// An empty override, so no aim marker appears.
	/// </summary>
	public override void ShowAimer(float aimX, float aimY)
    {
	}
    // Trigger metoder som körs på både server och client
    
    private void ServerTrigger(Vector3 pos, Vector3 aimDirection){
        // The RPC string must match the method name. The sender runs it too.
        photonView.RPC("RpcTrigger103", PhotonTargets.All, pos, aimDirection);
    }

    [PunRPC]
    private void RpcTrigger103(Vector3 pos, Vector3 aimDirection)
    {
        Trigger(pos, aimDirection);  
    }
}
