/*
 * Pickup box that plays the same smoke, delayed appearance, animator spawn and hover loop as
 * Powerup, but handles touches itself instead of asking PowerupManager. Any collider with
 * PlayerAbilities is granted powerup 1 by a direct local call; the box then deactivates and
 * TutorialManager is told. Unlike Powerup, OnEnable runs the spawn setup on every activation, and
 * the renderer and hover origin are set up only in Start.
 */
using UnityEngine;

public class PowerupObjective : MonoBehaviour 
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
	int spawn = 0;
	bool idle = false;
	[SerializeField]
	public Animator anim;

    [SerializeField]
    public float powerupRotationSpeed = 20;

	void OnTriggerEnter(Collider other)
    {
		// Colliders without PlayerAbilities are ignored.
		if (other.GetComponent<PlayerAbilities>() == null) return;
		// Called as a plain method, so it runs only on this client, and always with index 1.
		other.GetComponent<PlayerAbilities>().RpcPickedupPowerup(1);
        gameObject.SetActive(false);
		
		TutorialManager.instance.PickedUpPowerupBox();
    }
	
	/// <summary>
	/// Gives the same pickup to a collider that is inside the trigger on later physics steps;
	/// deactivating the object ends further calls.
	/// </summary>
	void OnTriggerStay(Collider other)
    {
		if (other.GetComponent<PlayerAbilities>() == null) return;
		other.GetComponent<PlayerAbilities>().RpcPickedupPowerup(1);
        gameObject.SetActive(false);
		
		TutorialManager.instance.PickedUpPowerupBox();
    }

	void Awake()
	{
		
	}
	
	void Start()
	{
		pos = box.localPosition;
		shadowSr = shadow.GetComponent<SpriteRenderer>();
		rend = transform.Find("Box/RenderCube").GetComponent<MeshRenderer> ();
		
		box.gameObject.SetActive(false);
		shadow.gameObject.SetActive(false);
	}

	void OnEnable()
	{
		box.gameObject.SetActive(false);
		shadow.gameObject.SetActive(false);
		// The collider starts off on each activation until EnableCollider turns it on.
		DisabelCollider();
		
		// Smoke comes from pool 3 at ground height 0.05.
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
			// The hover shimmer is applied every fifth frame, and rotation speed is in degrees per
			// second around y.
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
			
			// After 3.15 s the box shows and the animator's spawn trigger fires; SetIdle then
			// moves on to the hover loop.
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
			timer = 0;
			idle = true;
			anim.Stop();
			spawn = 4;
		}
    }

	/// <summary>
	/// Resets box and shadow rotation and requests idle; the next Update stops the animator.
	/// </summary>
	public void SetIdle()
	{
		box.transform.localRotation = Quaternion.identity;
		shadow.transform.localRotation = Quaternion.identity;
		spawn = 3;
	}

	public void DisabelCollider()
    {
        GetComponent<SphereCollider>().enabled = false;
    }

    public void EnableCollider()
    {
        GetComponent<SphereCollider>().enabled = true;
    }
}
