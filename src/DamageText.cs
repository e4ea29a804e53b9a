/*
 * Shows a damage number as up to four digit sprites that animate, drift and fade, then deactivates
 * the object. InitText sets the sprites and resets the animation state, and Update then advances
 * it each frame. Only the branch matching version runs; with version at 5, the fifth branch is
 * used.
 */
using UnityEngine;

public class DamageText : MonoBehaviour {

	/// <summary>
	/// Indexed by digit value, so element 0 is the sprite for the digit 0 and element 9 for 9.
	/// </summary>
	public Sprite[] damageSprites;
	public Transform[] damageObjects;
	float[] imageWidths;
	SpriteRenderer[] spriteRenderers;

	Vector2 size;

	int version = 5;

	Vector2 startScale;
	float dynamicScale;

	Color startColor;
	
	float timer = 0.0f;
	float timer2 = 0.0f;
	int digits = 0;
	float offset = 0;

	float alpha;
	float colorMod;
	Vector3 positionMod;
	Vector3 movementDirection;
	Vector3 impactDirection;

	void Awake () {
		size = new Vector2 (0.43f,0.43f);

		startScale = transform.localScale;

		// Exactly four damageObjects are read here, one renderer per digit slot.
		spriteRenderers = new SpriteRenderer[] {
			damageObjects [0].GetComponent <SpriteRenderer> (),
			damageObjects [1].GetComponent <SpriteRenderer> (),
			damageObjects [2].GetComponent <SpriteRenderer> (),
			damageObjects [3].GetComponent <SpriteRenderer> ()
		};

		// Holds one width per digit sprite so InitText can space the digits without reading bounds
		// again.
		imageWidths = new float[10];
		for (int i=0;i<damageSprites.Length;i++) {
			imageWidths [i] = damageSprites [i].bounds.size.x;
		}
	}




	void Start () {
		
	}

	public void InitText (int damage, Color color, Vector3 start_position) {
		InitText(damage, color, start_position, new Vector3 (0,0,0), start_position);
	}

	/// <summary>
	/// Moves the object to start_position and restarts the animation. impactDirection is the
	/// horizontal offset from the impact source to the start point, and Update adds it to the
	/// position every frame.
	/// </summary>
	public void InitText (int damage, Color color, Vector3 start_position, Vector3 movement_direction, Vector3 impact_source_position) {
		timer = 0.0f;
		alpha = 1.8f;
		colorMod = 0.0f;
		positionMod = new Vector3 (0,0,0);

		startColor = color;

		transform.localScale = size;
		dynamicScale = size.x;

		movementDirection = movement_direction;
		impactDirection = new Vector3 (start_position.x, 0, start_position.z) - new Vector3 (impact_source_position.x, 0, impact_source_position.z);
	
		// Caps the number at the count of digit slots: with four slots, 12345 becomes 9999.
		if (damage >= Mathf.Pow (10, damageObjects.Length)) {
			damage = (int)Mathf.Pow (10, damageObjects.Length) - 1;
		}
		string strDamage = damage.ToString();
		digits = damage.ToString().Length;

		offset = 0;
		
		int numb;
		for (int i=0;i<damageObjects.Length;i++) {
			if (i < digits) {
				// Turns a character into its digit value, for example '7' minus '0' gives 7.
				numb = strDamage[i] - '0';
				spriteRenderers[i].sprite = damageSprites[numb];
				
				damageObjects[i].localPosition = new Vector2(offset, 0);
				
				// Each digit's x offset is the running total of the widths before it. Two digits
				// of width 0.5 put the second at 0.325.
				offset += imageWidths[numb] * 0.65f; //add the next text pos offset for the next number's texture (so two 0's would be next to each other)
				
			} else { //if digit isn't there
				// Slots past the digit count are blanked so digits from a longer earlier number do
				// not show.
				spriteRenderers[i].sprite = null; //remove whatever weas there previously
			}
		}

		transform.position = new Vector3(start_position.x, start_position.y, start_position.z);
	}

	void Update () {
		// timer counts 17 units per second, so 5 units is about 0.29 seconds.
		timer += Time.deltaTime * 17.0f; //we want it to look unifrom no matter what speed the game is on.
		if (version == 1) {
			// Holds still until timer reaches 6, then grows and fades, with alpha below zero once
			// timer passes 12.
			if (timer > 6.0f) {
				timer2 = timer - 6.0f;  //only need if we want the pause to be longer or shorter
				dynamicScale = 0.43f + timer2 / 13.0f;
				
				alpha = 1.0f - (timer2 / 6.0f);
				colorMod -= 0.095f;
			} else {
				positionMod.y = (8-timer) / 130.0f;
				colorMod -= 0.02f;
			}
			
			transform.localScale = new Vector3 (dynamicScale, dynamicScale, 1.0f);
			
			for (int i=0;i<digits;i++) {
				spriteRenderers[i].color = new Color (startColor.r+colorMod, startColor.g+colorMod, startColor.b+colorMod, alpha);
			}
			
			transform.position += positionMod + (movementDirection / 60) + impactDirection;

		
		}else if (version == 2) {
			
			// Pulses in size until timer is 4, then rises and fades, with alpha below zero once
			// timer passes 16.
			if (timer > 4.0f) {
				timer2 = timer - 4.0f;
				dynamicScale = 0f;
				alpha = 2.0f - (timer2 / 6.0f);
				colorMod += 0.025f;
				positionMod.y = 0.02f;
			}else {
				dynamicScale = -0.5f + timer/20 + (1 + Mathf.Sin(timer))/3;  //only need if we want the pause to be longer or shorter
				colorMod = colorMod;
			}
			
			transform.localScale = new Vector3 (size.x + dynamicScale, size.y + dynamicScale, 1.0f);
			
			for (int i=0;i<digits;i++) {
				spriteRenderers[i].color = new Color (startColor.r + colorMod, startColor.g + colorMod, startColor.b + colorMod, alpha);
			}
			
			transform.position += positionMod + (movementDirection / 60) + impactDirection;
		}else if (version == 3) {
			
			if (timer > 4.0f) {
				timer2 = timer - 4.0f;
				dynamicScale = 0f;
				alpha = 2.0f - (timer2 / 6.0f);
				colorMod = colorMod - 0.025f;
			}else if (timer < 1f){
				positionMod.y = 0.05f;
			}else {
				dynamicScale = 0f;
				colorMod = colorMod - 0.01f;
			}
			
			transform.localScale = new Vector3 (size.x + dynamicScale, size.y + dynamicScale, 1.0f);
			
			for (int i=0;i<digits;i++) {
				spriteRenderers[i].color = new Color (startColor.r + colorMod, startColor.g + colorMod, startColor.b + colorMod, alpha);
			}
			
			// Each frame lowers the vertical step by 0.00035 times timer, so the upward drift
			// slows and turns downward.
			positionMod.y += -0.00050f * timer + timer * 0.00015f;
			
			transform.position += positionMod + (movementDirection / 60) + impactDirection;
		}else if (version == 4) {
			
			if (timer > 4.0f) {
				timer2 = timer - 4.0f;
				dynamicScale = 0f;
				alpha = 2.0f - (timer2 / 7.0f);
				colorMod = colorMod - 0.01f;
			}else if (timer < 1f){
				positionMod.y = 0.05f;
			}
			// Recomputed every frame from the log of timer, so the digits shrink near timer 0 and
			// then grow slowly.
			dynamicScale = -0.1f + ( Mathf.Log(timer / 1.7f) )/ 10f;
			
			transform.localScale = new Vector3 (size.x + dynamicScale, size.y + dynamicScale, 1.0f);
			
			for (int i=0;i<digits;i++) {
				spriteRenderers[i].color = new Color (startColor.r * 1.15f + 0.08f + colorMod, startColor.g * 1.15f + 0.08f + colorMod, startColor.b * 1.15f + 0.08f + colorMod, alpha);
			}
			
			positionMod.y += -0.00044f * timer + timer * 0.00015f;
			
			transform.position += positionMod + (movementDirection / 60) + impactDirection;
		}else if (version == 5) {
			
			// Before timer 5 the scale follows a sine, sin(timer/2)/1.2, which is about 0.83 at
			// timer 3.14. After that, alpha is 2 minus (timer-4)/7, so it drops below zero once
			// timer passes 18, about 1.06 seconds.
			if (timer > 5.0f) {
				timer2 = timer - 4.0f;
				dynamicScale = -0.1f + ( Mathf.Log(timer / 1.7f) )/ 10f;
				alpha = 2.0f - (timer2 / 7.0f);
				colorMod = colorMod - 0.01f;
			}else {
				if (timer < 1f){
					positionMod.y = 0.042f;
				}
				dynamicScale = -size.x + (Mathf.Sin(timer/2))/1.2f;
			}
			
			transform.localScale = new Vector3 (size.x + dynamicScale, size.y + dynamicScale, 1.0f);
			
			for (int i=0;i<digits;i++) {
				spriteRenderers[i].color = new Color (startColor.r, startColor.g, startColor.b, alpha);
			}
			
			// The vertical step starts at 0.042 and falls by 0.00032 times timer each frame, so
			// the rise slows and then turns into a fall.
			positionMod.y += -0.00050f * timer + timer * 0.00018f;
			
			transform.position += positionMod + (movementDirection / 60) + impactDirection;
		}else {
			
			// A sine divided by a growing term, so the scale wobbles and settles toward size.y.
			dynamicScale = ( Mathf.Sin (timer) * size.x * 12 ) / ( timer * 20 + 0.5f ) + size.y;
		
		transform.localScale = new Vector3 (dynamicScale, dynamicScale, 1.0f);
		
		for (int i=0;i<digits;i++) {
			spriteRenderers[i].color = new Color (startColor.r + colorMod, startColor.g + colorMod, startColor.b + colorMod, alpha);
		}
		
			positionMod.y += -0.00050f * timer + timer * 0.00015f;
		
		}
		
		// Deactivating lets the object be hidden once it has faded; InitText prepares it for
		// reuse.
		if (alpha < 0.0f) {
			gameObject.SetActive(false);
		}
	}

	void FixedUpdate () {

	}
}
