/*
 * Runs one pickup box's life cycle. On activation it hides, puffs pooled smoke and waits 3.15
 * seconds, then shows the box and fires the animator's spawn trigger. After SetIdle is called, the
 * next Update stops the animator and switches to a hover loop of spinning, bobbing, shadow pulsing
 * and color shimmer. A trigger entry asks PowerupManager whether the pickup counts; with no
 * manager present, the object just deactivates.
 */
using UnityEngine;

public class Powerup : MonoBehaviour 
{
	[SerializeField]
	public Transform box;
	[SerializeField]
	public Transform shadow;

    SpriteRenderer shadowSr;
    Vector3 pos;
	Renderer rend;
	int frames = 0;
	float timer = 0;
	/// <summary>
	/// Phase: 1 waiting to appear, 2 animator playing, 3 idle requested, 4 idle running.
	/// </summary>
	int spawn = 0;
	bool idle = false;
    Animator anim;
    /// <summary>
    /// Slot in PowerupManager's array, set in that manager's Start; it stays -1 until then.
    /// </summary>
    public int powerupIndex = -1;

    [SerializeField]
    public float powerupRotationSpeed = 20;
	
	void OnTriggerEnter(Collider other)
    {
        if (PowerupManager.instance != null)
        {
            bool pickedup = PowerupManager.instance.PickedupPowerup(powerupIndex, other);
            if (pickedup)
            {
                
            }
        }
        else
        {
            //Debug only this disables model
            gameObject.SetActive(false);
        }
    }

	void Awake()
	{

	}
	
	void Start()
	{
		// Init may already have run from OnEnable, which Unity calls before Start.
		if (rend == null) {
			Init();
		}
	}

	private void Init()
	{
		pos = box.localPosition;
		shadowSr = shadow.GetComponent<SpriteRenderer>();
		rend = transform.Find("Box/RenderCube").GetComponent<MeshRenderer> ();
        anim = GetComponent<Animator>();
		
		box.gameObject.SetActive(false);
		shadow.gameObject.SetActive(false);
	}

	void OnEnable()
	{
		// The first activation only runs Init and turns the object off again, so the smoke and
		// spawn sequence play on later activations.
		if (rend != null) {
			OnEnableInit();
		} 
		else {
			Init();
			this.gameObject.SetActive(false);
		}
		
	}

	private void OnEnableInit()
	{
		box.gameObject.SetActive(false);
		shadow.gameObject.SetActive(false);
		// The collider stays off after each activation until EnableCollider is called.
		DisableCollider();
		
		GameObject smoke = SpawnSystem.GetNextObject(3);
		smoke.transform.position = new Vector3(transform.position.x, 0.05f, transform.position.z);
		box.localPosition = new Vector3(box.localPosition.x, -1, box.localPosition.z);
		anim.enabled = false;
		shadow.position = new Vector3(shadow.position.x, (-3), shadow.position.z);
		shadow.gameObject.SetActive(false);
		timer = 0;
		idle = false;
		spawn = 1;
	}

    // Update is called once per frame
    void Update()
    {

		//Powerup Hover Animation
		if(idle) {
			timer += Time.deltaTime;
			// The shimmer stays within about ±0.114 around 0.87 gray and is written only every
			// fifth frame. The shadow scales between 0.9 and 1.1, and its alpha swings between
			// about 0.50 and 0.66.
			float color = Mathf.Sin((timer * 4) + Mathf.PI) / 8.8f;
			float shadowFactor = Mathf.Sin(timer * 3);
			transform.Rotate(new Vector3(0, powerupRotationSpeed * Time.deltaTime, 0));
			box.localPosition = new Vector3(pos.x, (0 + (Mathf.Sin(timer * -3) / 8.0f)), pos.z);
			shadow.localScale = new Vector3(1 + (shadowFactor/10) , 1 + (shadowFactor/10));
			shadowSr.color = new Color(1, 1, 1, 0.58f + (shadowFactor/12));
			if (frames % 5 == 0) {
				rend.material.SetColor("_Color", new Color(0.87f + color, 0.87f + color, 0.87f + color, 1));
			}
			frames++;

			//Spawn animation
		} else if (spawn == 1) {
			box.gameObject.SetActive(false);
			shadow.gameObject.SetActive(false);
			shadow.position = new Vector3(shadow.position.x, (-3), shadow.position.z);
			timer += Time.deltaTime;
			
			// After 3.15 s the box appears and the animator takes over until SetIdle is called.
			if (timer > 3.15f) {
				box.gameObject.SetActive(true);
				
				rend.material.SetColor("_Color", new Color(1, 1, 1, 1));
				rend.material.SetColor("_Color", new Color(0.9f, 0.9f, 0.9f, 1));
				anim.enabled = true;
				anim.SetTrigger("spawn");
				spawn = 2;
				timer = 0;
			}
		} else if (spawn == 2) {
			shadow.gameObject.SetActive(false);
		} else if (spawn == 3) {
			// One-step transition: resets the hover clock and stops the animator before the script
			// starts moving the box.
			timer = 0;
			idle = true;
			anim.Stop();
			spawn = 4;
		}
    }

	public void SetIdle()
	{
		box.transform.localRotation = Quaternion.identity;
		shadow.transform.localRotation = Quaternion.identity;
		spawn = 3;
	}

    private void PowerupPoof()
    {
        

        GameObject poof = SpawnSystem.GetNextObject(4);
        poof.transform.position = new Vector3(transform.position.x, transform.position.y + 0.15f, transform.position.z);

    }

    public void DisableCollider()
    {
        GetComponent<SphereCollider>().enabled = false;
    }

    public void EnableCollider()
    {
        GetComponent<SphereCollider>().enabled = true;
    }
}
