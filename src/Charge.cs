using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Charge : Ability {

    [SerializeField]
    public string[] _soundEffects;
    [SerializeField]
    public float chargeRange;
    [SerializeField]
    public float chargeVelocity;
    [SerializeField]
    public float minDamage;
    [SerializeField]
    public float maxDamage;
    [SerializeField]
    public int numberOfRaycasts;
    [SerializeField]
    public float angle;
    
   [HideInInspector]
   public float[] raycastAngles;      // Array med vinklarna för raycasts som ger raycastsen dess riktning

	void Start () {
	    // The sound path is fixed here, overriding the Inspector.
	    _abilityOwnerStatus = transform.GetComponent<PlayerStatus>(); _soundEffects = new string[]{"event:/characters/warrior/special"};  //Skapar en abilityOwnerStatus (Där dmgCoeficient utgör en svag representation av STR för karaktärerna) som representarer ett set stats (i detta fall PlayerSTatus) som våra abilities ska kolla på. Den bestämms utav PlayerStatus i transformen abilityn tillhör.

        // Variabler som ger triggerframes och fyller i värden till våran array 

        triggerFrame = -1000; 

        // Requires numberOfRaycasts of at least 1, otherwise the edge writes throw.
        raycastAngles = new float[numberOfRaycasts];

       // Denna loop ger varje raycast sin vinkel

        for (int i = 0; i < numberOfRaycasts-2; i++)
        {
            // Evenly spaced interior rays. With 4 rays and angle 60, the step is 20, giving 10 and
            // -10 at indices 1 and 2.
            raycastAngles[i+1] = (angle / 2) - (i + 1) * (angle/(numberOfRaycasts-1));
        }
        
        // Sätter vinklarna för den första och den sista raycasten

        raycastAngles[0] = -(angle / 2);
        raycastAngles[(numberOfRaycasts - 1)] = (angle / 2);
        
        // Only the owner waits the extra 0.1 s before the cast time.
        if (photonView.isMine) { abilityComponents.Add(WaitAC(0.1f)); };
        abilityComponents.Add(CasttimeAC(0.1f));
        abilityComponents.Add(SoundEffectAC(_soundEffects, 0.9f));
        abilityComponents.Add(AnimationTriggerAC("AbilityTrigger"));
        // The charge reuses the angle array each time it runs.
        abilityComponents.Add(ChargeAC(raycastAngles, chargeRange, chargeVelocity,AbilityEffect));
        
        serverDelegate += ServerTrigger;
        screenDelegate += ScreenEffectTrigger;
	}

    //Effekten triggas på HIT i ChargeAC

    public void AbilityEffect(IDamagable hitStatus) {          
        // A random float between the bounds, multiplied by the owner's dmgCoeficient.
        float tempDmg = Random.Range(minDamage, maxDamage);
        hitStatus.DoDamage(tempDmg * _abilityOwnerStatus.dmgCoeficient, abilityId, _abilityOwnerStatus);
        hitStatus.AddActionStop(1.0f);
    }

    private void ScreenEffectTrigger()
    {
        // Stopping first restarts the delay, so a repeat trigger yields one shake instead of two
        // overlapping ones.
        StopCoroutine("delayedScreenEffect");
        StartCoroutine("delayedScreenEffect");
    }

    IEnumerator delayedScreenEffect()
    {
        // Waits 10 fixed steps so the shake lands after the charge has moved.
        for (int i = 0; i < 10; i++) {
            yield return new WaitForFixedUpdate();
        }

        CameraController.instance.ShakeCamera(0.95f, 0, -0.5f, transform.rotation);
    }

    public override void ShowMaxRangeAimer()
    {
	}
    //Aimern som visas och storleken på den då den manuella tar input

	public override void ShowAimer(float aimX, float aimY)
    {
	    // Shows one unit beyond chargeRange.
	    AimerGUI.instance.LineAimer(transform.localPosition, aimX, aimY, chargeRange + 1, 10, cooldownShare);
    }

	public override void HideAimer()
    {
	    AimerGUI.instance.HideAllAimers();
    }

    // Trigger metoder som körs på både server och client

    private void ServerTrigger(Vector3 pos, Vector3 aimDirection){
        // The string must equal the RPC method name. The target All makes the sender run it too.
        photonView.RPC("RpcTrigger31", PhotonTargets.All, pos, aimDirection);
    }

    [PunRPC]
    private void RpcTrigger31(Vector3 pos, Vector3 aimDirection)
    {
        Trigger(pos, aimDirection);  
    }
}
