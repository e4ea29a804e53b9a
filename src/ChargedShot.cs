using UnityEngine;

public class ChargedShot : Ability {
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
	    // Setting the sound path here replaces whatever was assigned in the Inspector.
	    _abilityOwnerStatus = transform.GetComponent<PlayerStatus>(); _soundEffects = new string[]{"event:/characters/archer/special"};  //Skapar en abilityOwnerStatus (Där dmgCoeficient utgör en svag representation av STR för karaktärerna) som representarer ett set stats (i detta fall PlayerSTatus) som våra abilities ska kolla på. Den bestämms utav PlayerStatus i transformen abilityn tillhör.

        // Uppdaterar och fyller i projektilarray och dess vinklar

        projectiles = new GameObject[numberOfProjectiles];
        // Needs at least one projectile: with zero, the edge writes below throw an index error.
        projectileAngles = new float[numberOfProjectiles];

        triggerFrame = -1000; 

        // Interior angles step down from the top edge. With 5 projectiles and angle 40, the step
        // is 10, giving 10, 0 and -10 at indices 1 to 3.
        for (int i = 0; i < projectiles.Length - 2; i++)
        {
            projectileAngles[i + 1] = (angle / 2) - (i + 1) * (angle / (projectiles.Length - 1));
        }
        
        // The edges are written after the loop. With a single projectile, index 0 is also the last
        // index, so it fires at +angle/2.
        projectileAngles[0] = -(angle / 2);
        projectileAngles[(projectiles.Length - 1)] = (angle / 2);

        // Fyller arrayen med instans projektiler
                
        for (int i = 0; i < projectiles.Length; i++){
            // Projectiles are pooled and hidden once at start, so the prefab is not instantiated
            // again per shot.
            projectiles[i] = Instantiate(_projectilePrefab, Vector3.zero, Quaternion.identity) as GameObject;
            projectiles[i].SetActive(false);
        }
        
        //AbilityActions som triggas vid AbilityTrigger

        if (photonView.isMine) { abilityComponents.Add(WaitAC(0.1f)); };
        abilityComponents.Add(SoundEffectAC(_soundEffects, 0.9f));
        abilityComponents.Add(AnimationTriggerAC("AbilityTrigger"));
        abilityComponents.Add(ProjectileAC(projectiles, projectileAngles, projectileVelocity,projectileRange, projectileWidth, AbilityEffect));
        
        serverDelegate += ServerTrigger;
        screenDelegate += ScreenEffectTrigger;
	}
    //Effekten triggas på HIT i ProjectileAC

    public void AbilityEffect(IDamagable hitStatus) {                                   
        // Random.Range on floats can return either bound. With min 10, max 20 and dmgCoeficient
        // 1.5, damage is 15 to 30.
        float tempDmg = Random.Range(minDamage, maxDamage);
        hitStatus.DoDamage(tempDmg * _abilityOwnerStatus.dmgCoeficient, abilityId, _abilityOwnerStatus);
	    // Also stops the target's actions for 1 second, unlike the basic multishot.
	    hitStatus.AddActionStop(1.0f);
    }

    private void ScreenEffectTrigger()
    {
	    CameraController.instance.ShakeCamera(0.15f, 0, 0.45f, transform.rotation);
    }

    public override void ShowMaxRangeAimer()
    {
        
	}
    //Aimern som visas och storleken på den då den manuella tar input

	public override void ShowAimer(float aimX, float aimY)
    {
	    AimerGUI.instance.LineAimer(transform.localPosition, aimX, aimY, projectileRange, 10, cooldownShare);
    }

    // Trigger metoder som körs på både server och client

    private void ServerTrigger(Vector3 pos, Vector3 aimDirection){
        // The RPC string must match the method name exactly. PhotonTargets.All includes the
        // sender, so the caster also triggers through this call.
        photonView.RPC("RpcTrigger1", PhotonTargets.All, pos, aimDirection);
    }

    [PunRPC]
    private void RpcTrigger1(Vector3 pos, Vector3 aimDirection)
    {
        Trigger(pos, aimDirection);  
    }
}
