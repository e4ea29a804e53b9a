using UnityEngine;
using System.Collections;

public class Smash : Ability {
    [SerializeField]
    public string[] _soundEffects;
    [SerializeField]
    public GameObject _explosionPrefab;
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
   public float[] raycastAngles;      // Array med vinklarna för raycasts som ger raycastsen dess riktning
   [HideInInspector]
   public GameObject explosion;

	void Start () {
	    // The sound path is fixed here, overriding the Inspector.
	    _abilityOwnerStatus = transform.GetComponent<PlayerStatus>(); _soundEffects = new string[]{"event:/characters/rogue/basic"};  //Skapar en abilityOwnerStatus (Där dmgCoeficient utgör en svag representation av STR för karaktärerna) som representarer ett set stats (i detta fall PlayerSTatus) som våra abilities ska kolla på. Den bestämms utav PlayerStatus i transformen abilityn tillhör.

        // Variabler som ger triggerframes och fyller i värden till våran array 

        triggerFrame = -1000; 

        raycastAngles = new float[numberOfRaycasts];

        // Instansierar skapar explosionen

        explosion = Instantiate(_explosionPrefab, new Vector3(0, 0.2f, 0), _explosionPrefab.transform.rotation) as GameObject;
        explosion.SetActive(false);
        
        // AbilityActions som triggas vid AbilityTrigger
        
        if (photonView.isMine) { abilityComponents.Add(WaitAC(0.1f)); };
        abilityComponents.Add(SoundEffectAC(_soundEffects, 0.9f));
        abilityComponents.Add(AnimationTriggerAC("AttackTrigger"));
        // The jump covers dashRange at dashVelocity. The 2.0 is passed through to JumpAC as given.
        abilityComponents.Add(JumpAC(dashRange, dashVelocity, 2.0f, explosion, AbilityEffect));
        
        serverDelegate += ServerTrigger;
        screenDelegate += ScreenEffectTrigger;
	}

    //Effekten triggas i JumpAC
    
    public void AbilityEffect(IDamagable hitStatus) {               
        // Random damage between the bounds times the owner's dmgCoeficient.
        float tempDmg = Random.Range(minDamage, maxDamage);
        hitStatus.DoDamage(tempDmg * _abilityOwnerStatus.dmgCoeficient, abilityId, _abilityOwnerStatus);
    }

    private void ScreenEffectTrigger()
    {
        // Nothing stops an earlier run, so quick repeats each produce a delayed shake.
        StartCoroutine("DelayedScreenEffect");
    }

    IEnumerator DelayedScreenEffect() {
        // A 16 fixed-step delay so the shake follows the landing.
        for (int i = 0; i < 16; i++) {
            yield return new WaitForFixedUpdate();
        }

        CameraController.instance.ShakeCamera(0.15f, 1.9f);
    }

    public override void ShowMaxRangeAimer()
    {
	}

	public override void ShowAimer(float aimX, float aimY)
    {
	    // The aim circle reaches one unit past dashRange, with radius 2.
	    AimerGUI.instance.CircleAimer(transform.localPosition, aimX, aimY, dashRange + 1, 2, cooldownShare);
    }

    // Trigger metoder som körs på både server och client

    private void ServerTrigger(Vector3 pos, Vector3 aimDirection){
        // The RPC name must match the method below. All clients, including the sender, run it.
        photonView.RPC("RpcTrigger41", PhotonTargets.All, pos, aimDirection);
    }

    [PunRPC]
    private void RpcTrigger41(Vector3 pos, Vector3 aimDirection)
    {
        Trigger(pos, aimDirection);  
    }
}
