using UnityEngine;

public class TwoHander : Ability {

    [SerializeField]
    public string[] _soundEffects;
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
   public float[] raycastAngles;      // Array med vinklarna för raycasts som ger raycastsen dess riktning

	
	void Start () {

	    // The sound path assigned here replaces the Inspector value.
	    _abilityOwnerStatus = transform.GetComponent<PlayerStatus>(); _soundEffects = new string[]{"event:/characters/warrior/basic"};  //Skapar en abilityOwnerStatus (Där dmgCoeficient utgör en svag representation av STR för karaktärerna) som representarer ett set stats (i detta fall PlayerSTatus) som våra abilities ska kolla på. Den bestämms utav PlayerStatus i transformen abilityn tillhör.

        // Variabler som ger triggerframes och fyller i värden till våran array 

        triggerFrame = -1000; 

        // Zero rays makes the edge writes fail, so at least one is required.
        raycastAngles = new float[numberOfRaycasts];

       // Denna loop ger varje raycast sin vinkel

        for (int i = 0; i < numberOfRaycasts-2; i++)
        {
            // With 5 rays and angle 90, the step is 22.5, giving 22.5, 0 and -22.5 for the
            // interior rays.
            raycastAngles[i+1] = (angle / 2) - (i + 1) * (angle/(numberOfRaycasts-1));
        }
        
        // Sätter vinklarna för den första och den sista raycasten

        raycastAngles[0] = -(angle / 2);
        raycastAngles[(numberOfRaycasts - 1)] = (angle / 2);
        
        //AbilityActions som triggas vid AbilityTrigger
    
        if (photonView.isMine) { abilityComponents.Add(WaitAC(0.1f)); };
        abilityComponents.Add(SoundEffectAC(_soundEffects, 0.9f));
        abilityComponents.Add(AnimationTriggerAC("AttackTrigger"));
        // Unlike the other abilities, the hit callback here takes a PlayerStatus, not an
        // IDamagable.
        abilityComponents.Add(MeleeAC(raycastAngles, abilityRange, HitEffect));
        
        serverDelegate += ServerTrigger;
        screenDelegate += ScreenEffectTrigger;
	}

    //Effekten triggas på HIT i MeleeAC

    public void HitEffect(PlayerStatus hitStatus) {          
        // Float damage between the bounds, scaled by the owner's dmgCoeficient.
        float tempDmg = Random.Range(minDamage, maxDamage);
        hitStatus.DoDamage(tempDmg * _abilityOwnerStatus.dmgCoeficient,abilityId, _abilityOwnerStatus);
    }

    private void ScreenEffectTrigger()
    {
	    CameraController.instance.ShakeCamera(0.18f, 0, -0.3f, transform.rotation);
    }

    public override void ShowMaxRangeAimer()
    {
        
	}
    //Aimern som visas och storleken på den då den manuella tar input

	public override void ShowAimer(float aimX, float aimY)
    {
	    AimerGUI.instance.ConeAimer(transform.localPosition, aimX, aimY, abilityRange, angle, cooldownShare);
    }

	public override void HideAimer()
    {
	    AimerGUI.instance.HideAllAimers();
    }

    // Trigger metoder som körs på både server och client

    private void ServerTrigger(Vector3 pos, Vector3 aimDirection){
        // Must match the method name. Everyone, including the sender, runs the trigger.
        photonView.RPC("RpcTrigger30", PhotonTargets.All, pos, aimDirection);
    }

    [PunRPC]
    private void RpcTrigger30(Vector3 pos, Vector3 aimDirection)
    {
        Trigger(pos, aimDirection);  
    }
}
