using UnityEngine;

public class FrostNova : Ability {

    [SerializeField]
    public GameObject _projectilePrefab;
    [SerializeField]
    public string[] _soundEffects;
    [SerializeField]
    public float minDamage;
    [SerializeField]
    public float maxDamage;
    [SerializeField]
    public float abilityDuration;
    [SerializeField]
    public float startAoe;
    [SerializeField]
    public float aoe;

    [HideInInspector]
    public GameObject projectile;
    
	void Start () {

        // The sound path is set in code, overriding the Inspector.
        _abilityOwnerStatus = transform.GetComponent<PlayerStatus>(); _soundEffects = new string[] { "event:/powerups/frostnova" };   //Skapar en abilityOwnerStatus (Där dmgCoeficient utgör en svag representation av STR för karaktärerna) som representarer ett set stats (i detta fall PlayerSTatus) som våra abilities ska kolla på. Den bestämms utav PlayerStatus i transformen abilityn tillhör.

        // Instansierar skapar Nova projectilen  

        projectile = Instantiate(_projectilePrefab, Vector3.zero, Quaternion.identity) as GameObject;
        projectile.SetActive(false);
        
        // Variabler som ger triggerframes till vår ability

        triggerFrame = -1000; 

        // AbilityActions som triggas vid AbilityTrigger
        
        if (photonView.isMine) { abilityComponents.Add(WaitAC(0.1f)); };
        // The animation is queued before the cast time, so it starts ahead of the sound and the
        // area.
        abilityComponents.Add(AnimationTriggerAC("PowerupTrigger"));
        abilityComponents.Add(CasttimeAC(0.1f));
        abilityComponents.Add(SoundEffectAC(_soundEffects, 0.9f));
        // The area goes from startAoe to aoe over abilityDuration, calling AbilityEffect on hits.
        abilityComponents.Add(AoeAC(projectile, startAoe ,aoe , abilityDuration, AbilityEffect));
        
        serverDelegate += ServerTrigger;
        screenDelegate += ScreenEffectTrigger;
	}

    //Effekten triggas på HIT i AoeAC

    public void AbilityEffect(IDamagable hitStatus) {               
        // Damage between the bounds times dmgCoeficient. Hit targets also stop acting for 1.5 s.
        float tempDmg = Random.Range(minDamage, maxDamage);
        hitStatus.DoDamage(tempDmg * _abilityOwnerStatus.dmgCoeficient, abilityId, _abilityOwnerStatus);
		hitStatus.AddActionStop(1.5f);
    }
    private void ScreenEffectTrigger()
    {
	    CameraController.instance.RaiseCamera(0.45f, 0.16f);
    }

    public override void ShowMaxRangeAimer()
    {
	}

	/// <summary>
	/// Left empty, so no aim marker is drawn.
	/// </summary>
	public override void ShowAimer(float aimX, float aimY)
    {
	}

    // Trigger metoder som körs på både server och client

    private void ServerTrigger(Vector3 pos, Vector3 aimDirection){
        // Must match the method name. All clients, including the sender, trigger it.
        photonView.RPC("RpcTrigger101", PhotonTargets.All, pos, aimDirection);
    }

    [PunRPC]
    private void RpcTrigger101(Vector3 pos, Vector3 aimDirection)
    {
        Trigger(pos, aimDirection);  
    }
}
