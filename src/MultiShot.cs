using UnityEngine;

public class MultiShot : Ability {
    [SerializeField]
    public GameObject _projectilePrefab;
    [SerializeField]
    public string[] _soundEffects;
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
   public GameObject[] projectiles;    // Array med alla projektiler
   [HideInInspector]
   public float[] projectileAngles;      // Array med vinklarna för raycasts som ger projektilerna dess rikting

	void Start () {
        // The sound path set here overrides the Inspector value.
        _abilityOwnerStatus = transform.GetComponent<PlayerStatus>(); _soundEffects = new string[]{"event:/characters/archer/basic"};   //Skapar en abilityOwnerStatus (Där dmgCoeficient utgör en svag representation av STR för karaktärerna) som representarer ett set stats (i detta fall PlayerSTatus) som våra abilities ska kolla på. Den bestämms utav PlayerStatus i transformen abilityn tillhör.

        // Uppdaterar och fyller i projektilarray och dess vinklar

        triggerFrame = -1000; 

        projectiles = new GameObject[numberOfProjectiles];
        projectileAngles = new float[numberOfProjectiles];
        
        // Spreads the middle projectiles evenly inside the cone. With 3 projectiles and angle 30,
        // the step is 15 and index 1 gets 0.
        for (int i = 0; i < projectiles.Length - 2; i++)
        {
            projectileAngles[i + 1] = (angle / 2) - (i + 1) * (angle / (projectiles.Length - 1));
        }
        
        // With numberOfProjectiles 0 these writes go out of range, so at least one projectile is
        // required.
        projectileAngles[0] = -(angle / 2);
        projectileAngles[(projectiles.Length - 1)] = (angle / 2);

        // Fyller arrayen med instans projektiler
                
        for (int i = 0; i < projectiles.Length; i++){
            // A fixed pool, one hidden instance per angle, reused on every shot.
            projectiles[i] = Instantiate(_projectilePrefab, Vector3.zero, Quaternion.identity) as GameObject;
            projectiles[i].SetActive(false);
        }
        
        //AbilityActions som triggas vid AbilityTrigger

        if (photonView.isMine) { abilityComponents.Add(WaitAC(0.1f)); };
        abilityComponents.Add(SoundEffectAC(_soundEffects, 0.9f));
        abilityComponents.Add(AnimationTriggerAC("AttackTrigger"));
        abilityComponents.Add(ProjectileAC(projectiles, projectileAngles, projectileVelocity,projectileRange, projectileWidth, ProjectileEffect));
        
        serverDelegate += ServerTrigger;
        screenDelegate += ScreenEffectTrigger;
	}
    //Effekten triggas på HIT i ProjectileAC

    public void ProjectileEffect(IDamagable hitStatus) {
        // Damage is a float in [minDamage, maxDamage] scaled by the owner's dmgCoeficient, for
        // example 8 to 12 times 2 gives 16 to 24.
        float tempDmg = Random.Range(minDamage, maxDamage);
        hitStatus.DoDamage(tempDmg * _abilityOwnerStatus.dmgCoeficient, abilityId, _abilityOwnerStatus);
    }

    private void ScreenEffectTrigger()
    {
	    CameraController.instance.ShakeCamera(0.2f, 0, 0.22f, transform.rotation);
    }

    public override void ShowMaxRangeAimer()
    {
        
	}
    //Aimern som visas och storleken på den då den manuella tar input
	public override void ShowAimer(float aimX, float aimY)
    {
        AimerGUI.instance.ConeAimer(transform.localPosition, aimX, aimY, projectileRange, angle, cooldownShare);
    }

    // Trigger metoder som körs på både server och client

    private void ServerTrigger(Vector3 pos, Vector3 aimDirection){
        // The name must match the method below. All clients, including the sender, run Trigger
        // with the same position and aim.
        photonView.RPC("RpcTrigger0", PhotonTargets.All, pos, aimDirection);
    }

    [PunRPC]
    private void RpcTrigger0(Vector3 pos, Vector3 aimDirection)
    {
        Trigger(pos, aimDirection);  
    }
}
