using UnityEngine;

public class SnowToss : Ability {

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

	void Start () {

	    // Both sound arrays are replaced here, ignoring Inspector values.
	    _abilityOwnerStatus = transform.GetComponent<PlayerStatus>(); _soundEffects = new string[]{"event:/characters/mage/basicthrow"}; _soundEffects2 = new string[]{"event:/characters/mage/basicexplode"};  //Skapar en abilityOwnerStatus (Där dmgCoeficient utgör en svag representation av STR för karaktärerna) som representarer ett set stats (i detta fall PlayerSTatus) som våra abilities ska kolla på. Den bestämms utav PlayerStatus i transformen abilityn tillhör.

        // Instansierar skapar explosionen och projektilen

        projectile = Instantiate(_projectilePrefab, Vector3.zero, Quaternion.identity) as GameObject;
        projectile.SetActive(false);
        
        explosion = Instantiate(_explosionPrefab, Vector3.zero, _explosionPrefab.transform.rotation) as GameObject;
        explosion.SetActive(false);

        //AbilityActions som triggas vid AbilityTrigger

        if (photonView.isMine) { abilityComponents.Add(WaitAC(0.1f)); };
        abilityComponents.Add(SoundEffectAC(_soundEffects, 0.9f));
        // The explode sound is delayed by airTime so it plays when the projectile lands.
        abilityComponents.Add(SoundEffectAC(_soundEffects2, 0.9f, airTime));
        abilityComponents.Add(AnimationTriggerAC("AttackTrigger"));
        // Gets the hand effect prefab rather than an instance, so ThrowAC handles any instancing.
        abilityComponents.Add(ThrowAC(projectile, explosion, _handEffectPrefab, throwRange, airTime, delayTime, areaOfEffect, AbilityEffect));
        
        serverDelegate += ServerTrigger;
        screenDelegate += ScreenEffectTrigger;
	}

    //Effekten triggas i ThrowAC

    public void AbilityEffect(IDamagable hitStatus) {             
        // Damage is drawn between the bounds and scaled by the owner's dmgCoeficient.
        float tempDmg = Random.Range(minDamage, maxDamage);
        hitStatus.DoDamage(tempDmg * _abilityOwnerStatus.dmgCoeficient, abilityId, _abilityOwnerStatus);
    }
    private void ScreenEffectTrigger()
    {
	    // The shake direction follows the projectile's rotation, not the caster's.
	    CameraController.instance.ShakeCamera(0.65f, 0, 0.1f, projectile.transform.rotation);
    }

    public override void ShowMaxRangeAimer()
    {
	}

	public override void ShowAimer(float aimX, float aimY)
    {
	    // Range is throwRange, and the circle size is the areaOfEffect radius.
	    AimerGUI.instance.CircleAimer(transform.localPosition, aimX, aimY, throwRange, areaOfEffect, cooldownShare);
    }

    // Trigger metoder som körs på både server och client

    private void ServerTrigger(Vector3 pos, Vector3 aimDirection){
        // The name must match the method. The sender also runs it through All.
        photonView.RPC("RpcTrigger40", PhotonTargets.All, pos, aimDirection);
    }

    [PunRPC]
    private void RpcTrigger40(Vector3 pos, Vector3 aimDirection)
    {
        Trigger(pos, aimDirection);  
    }
}
