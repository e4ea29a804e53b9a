/*
 * Drives a player's visual feedback: health bar fill and color, pooled damage numbers and pickup
 * effects, status particles, shader flashes, and scripted death, respawn, grow and shrink
 * animations. Awake caches the renderer, the health bar and five child effect objects that every
 * other method indexes into, so it must run before any of them. Update polls PlayerStatus each
 * frame. It shows the stun and slow particles only while the player is alive, sets animator speed,
 * and turns the damage-buff flag into one GetBig or GetSmall call per change. Timed effects run as
 * coroutines stepped by fixed updates or frames, writing the material's _Color and _Brightness and
 * restoring them when done.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerVisuals : MonoBehaviour 
{
	private PhotonView _photonView;
	private PlayerStatus _playerStatus;
	private Renderer _playerMainRenderer;
	private Vector3 defaultPlayerScale;
	private Animator anim;

	private Color _damageTextColor;

	private Image _healthBar;

	private GameObject _hitEffect;
	private GameObject[] _particleEffects;

	public Transform _deathEffectTransform; 
	public Transform _playerTextureTransform;
	public Transform _playerModelTransform;

	void Awake()
	{
		//Get some values
		_playerStatus = gameObject.GetComponent<PlayerStatus>();
		_photonView = gameObject.GetComponent<PhotonView>();
		// Only the first skinned mesh renderer among the children receives the flash and
		// brightness effects.
		_playerMainRenderer = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>()[0];
		_healthBar = transform.Find("PlayerEffects/HpBar/Healthbar").GetComponent<Image>();
		// Only the locally owned player's health-bar canvas is bound to the camera found through
		// CameraController.
		if (_photonView.isMine) 
		{
			_healthBar.gameObject.GetComponentInParent<Canvas> ().worldCamera = CameraController.instance.GetComponentInParent<Camera> ();
		}
		// Slot order is the id used by ShowParticle and HideParticle: 0 hit, 1 healing, 2 shield,
		// 3 slow, 4 stun.
		_particleEffects = new GameObject[5];
		_particleEffects [0] = transform.Find ("PlayerEffects/HitEffect").gameObject;
		_particleEffects [1] = transform.Find ("PlayerEffects/Healing").gameObject;
		_particleEffects [2] = transform.Find ("PlayerEffects/Shield").gameObject;
		_particleEffects [3] = transform.Find ("PlayerEffects/Slow").gameObject;
		_particleEffects [4] = transform.Find ("PlayerEffects/Stun").gameObject;
		anim = gameObject.GetComponent<Animator>();
	}

	#region Particle

	public void PowerupPickupParticle(Vector3 pickupPos)
	{
		// Pool 4 supplies the pickup effect, lifted 0.15 above the given position.
		GameObject powerupPickup_Instance = SpawnSystem.GetNextObject(4);
		powerupPickup_Instance.transform.position = new Vector3(pickupPos.x, pickupPos.y + 0.15f, pickupPos.z);
	}

	/// <summary>
	/// The stored color is used by every later DamageTextParticle call.
	/// </summary>
	public void SetDamageTextColor(Color color)
	{
		_damageTextColor = color;
	}

	public void DamageTextParticle(int damage)
	{

		GameObject text = SpawnSystem.GetNextObject (0);
		text.GetComponent<DamageText> ().InitText (damage, _damageTextColor, new Vector3 (transform.position.x, transform.position.y + 1.3f, transform.position.z));

	}

	public void UpdateHealthBar(float maxHealth, float currentHealth)
	{
		// A player with 30 of 120 health gets 0.25; overheal or negative health is clamped into 0
		// to 1 before it becomes the fill amount.
		float healthRatio = currentHealth / maxHealth;
		healthRatio = Mathf.Clamp(healthRatio, 0f, 1f);
		_healthBar.fillAmount = healthRatio;
	}

	public void SetHealthBarColor(Color color)
	{
		_healthBar.color = color;
	}

	public void ShowHealthbar()
	{
		// Acts on the bar's parent object, so everything under that parent is shown or hidden with
		// the bar.
		_healthBar.transform.parent.gameObject.SetActive(true);
	}

	public void HideHealthbar()
	{
		_healthBar.transform.parent.gameObject.SetActive(false);
	}

	public void ShowParticle(int id)
	{
		// The id must be 0 to 4; slots that are null are skipped.
		if(_particleEffects[id] != null){
			_particleEffects[id].SetActive(true);
		}
	}

	public void HideParticle(int id)
	{
		if(_particleEffects[id] != null){
			_particleEffects[id].SetActive(false);
		}
	}

	public void ShowParticleDuration(int id, float duration)
	{
		StartCoroutine(ParticleEffect(id, duration));
	}

	public IEnumerator ParticleEffect(int particleId, float duration){
		
		// Duration becomes a count of fixed steps: 1 second at a 0.02 fixed step is 50 waits. A
		// duration shorter than one step shows and hides the effect before the first yield.
		int durationFrames = (int)(duration / Time.fixedDeltaTime);
		ShowParticle(particleId);
		for(int i = 0; i < durationFrames; i++){
			yield return new WaitForFixedUpdate();
		}
		HideParticle(particleId);
		
	}

	public void HitParticleEffect(float duration)
	{
		StartCoroutine(HitParticleRoutine(duration));
	}

	private IEnumerator HitParticleRoutine(float duration)
	{
		// Same timing as ParticleEffect, fixed to the hit effect in slot 0.
		int durationFrames = (int)(duration / Time.fixedDeltaTime);
		ShowParticle(0);
		for(int i = 0; i < durationFrames; i++){
			yield return new WaitForFixedUpdate();
		}
		HideParticle(0);
	}


	#endregion Particle


	#region Shader

	public void HitFlashEffect(float duration, float intensity)
	{
		StartCoroutine(HitFlashRoutine(duration, intensity));
	}

	private IEnumerator HitFlashRoutine(float duration, float intensity)
	{
		float timer = 0;
		float currentAmount = 0;
		float tmp = 0;
		if (this._playerMainRenderer.material != null) {
			while(timer < duration)
			{
				timer += Time.deltaTime;
				// Brightness starts above 1 and falls to 1 at the end. With duration 0.5 and
				// intensity 4, timer 0.1 gives 1 + 0.4 * 4 = 2.6.
				currentAmount = (1.0f - ((timer - duration)*intensity));
				// Green and blue rise from about 0.3 toward 1.3 while red stays at 1, so the tint
				// starts red and fades out.
				tmp = ((timer/duration)+0.3f);
				_playerMainRenderer.material.SetColor ("_Color", new Color (1.0f, tmp, tmp, 1.0f));
				_playerMainRenderer.material.SetFloat ("_Brightness", currentAmount);
				yield return (null);
			}

			// After the loop, color and brightness go back to white and 1 whatever the last step
			// wrote.
			this._playerMainRenderer.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
			this._playerMainRenderer.material.SetFloat("_Brightness", 1.0f);
		}
	}

	#endregion Shader

	public void DeathParticleEffect()
	{
		StartCoroutine(DeathParticleRoutine());

	}

	private IEnumerator DeathParticleRoutine()
	{
		float bodyY = 0;
		

		// Runs 120 fixed steps. Brightness dims from step 70 to 109, and at step 80 a ground
		// explosion from pool 1 spawns 0.3 below the death transform.
		for(int frames = 0; frames < 120; frames++)
		{

			if(frames == 80)
			{
	            GameObject groundExplosion_instance = SpawnSystem.GetNextObject(1);
	            groundExplosion_instance.transform.position = new Vector3(_deathEffectTransform.position.x, _deathEffectTransform.position.y - 0.3f, _deathEffectTransform.position.z);
			}

			if(frames >= 70 && frames < 110)
			{
			   bodyY = (frames - 72) * (frames - 68) / 23000f;
			   // Brightness goes from about 0.90 at step 70 to about 0.45 at step 109.
			   _playerMainRenderer.material.SetFloat("_Brightness",  1 - ((frames / 87.0f) - 0.7f));
			}

			yield return new WaitForFixedUpdate();
		}

		// Normal brightness is restored once the sequence ends.
		_playerMainRenderer.material.SetFloat("_Brightness", 1.0f);
	}

	public void RespawnParticleEffect()
	{
		StartCoroutine(RespawnParticleRoutine());

	}

	private IEnumerator RespawnParticleRoutine()
	{
		// The model starts 5 units down with brightness 50, and nothing changes until step 20.
		_playerModelTransform.localPosition = new Vector3(_playerModelTransform.localPosition.x, -5, _playerModelTransform.localPosition.z);
		_playerMainRenderer.material.SetFloat("_Brightness",  50);

		float bodyY = _playerTextureTransform.localPosition.y;

		for(int frames = 0; frames < 42; frames++)
		{

			if(frames >= 20)
			{
				if(frames == 25)
				{
					// At step 25 a light from pool 2 spawns at ground level under the player.
					GameObject respawnLight_instance = SpawnSystem.GetNextObject(2, new Vector3(gameObject.transform.position.x, 0, gameObject.transform.position.z));
				}

				// The log of (frames - 19) / 22 lifts the model from about -3.09 at step 20 to 0
				// at step 41, while brightness falls from 22 to 1.
				bodyY = Mathf.Log((frames - 19) / 22.0f);
				_playerModelTransform.localPosition = new Vector3(_playerModelTransform.localPosition.x, bodyY, _playerModelTransform.localPosition.z);
				_playerMainRenderer.material.SetFloat("_Brightness",  (42-frames));
			}

			yield return new WaitForFixedUpdate();
		}

		// After the last step the model snaps to y 0 and brightness returns to 1.
		_playerModelTransform.localPosition = new Vector3(_playerModelTransform.localPosition.x, 0, _playerModelTransform.localPosition.z);
			_playerMainRenderer.material.SetFloat("_Brightness",  1.0f);
	}

	/// <summary>
	/// Tracks the damage-buff visual state so that Update starts GetBig or GetSmall only when the
	/// flag changes.
	/// </summary>
	bool isBig = false;

	public void GetBig()
	{
		anim.speed = 0.66f;
		// Scale saved here the first time is what GetSmall returns to, so a shrink still running
		// does not change it.
		if (defaultPlayerScale == Vector3.zero)
			defaultPlayerScale = transform.localScale;
		StartCoroutine("GetBigCoroutine");
	}

	IEnumerator GetBigCoroutine() {
		// Fetches the renderer the same way Awake does and keeps the current brightness so it can
		// be restored at the end.
		Renderer _playerMainRenderer = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>()[0];
		float defaultBrightness = _playerMainRenderer.material.GetFloat("_Brightness");
		_playerMainRenderer.material.SetColor("_Color", new Color(1.0f, 0.7f, 0.46f, 1.0f));
		float factor;

		for(int frames = 0; frames < 30; frames++)
		{
			// Scale grows from 1 with a wobble; at step 29 it is about 1 + 0.193 + 0.055 = 1.25.
			// The scale is set absolutely, not relative to defaultPlayerScale.
			factor = 1 + (frames/150.0f) + (Mathf.Sin(frames/2.0f)/17.0f);
			transform.localScale = new Vector3(factor, factor, factor);
			_playerMainRenderer.material.SetFloat("_Brightness", defaultBrightness + 0.15f + Mathf.Sin(frames/2.0f)*0.6f);
			yield return new WaitForFixedUpdate();
		}

		float tmp = transform.localScale.x;

		for(int frames = 0; frames < 10; frames++)
		{
			// A final pulse on top of the scale reached, peaking near +0.33 around step 5 and
			// ending about 0.14 above it.
			factor = tmp + Mathf.Sin(frames/3.33f)/3.0f;
			transform.localScale = new Vector3(factor, factor, factor);
			yield return new WaitForFixedUpdate();
		}

		_playerMainRenderer.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
		_playerMainRenderer.material.SetFloat("_Brightness", defaultBrightness);
	}

	public void GetSmall()
	{
		StartCoroutine("GetSmallCoroutine");
	}

	IEnumerator GetSmallCoroutine() {
		float defaultBrightness = _playerMainRenderer.material.GetFloat("_Brightness");
		
		_playerMainRenderer.material.SetFloat("_Brightness", defaultBrightness + 1.7f);

		for(int frames = 0; frames < 15; frames++)
		{
			// Each step lerps from the current scale, so the shrink eases toward the saved
			// default; the last step covers 14/15 of the remaining gap.
			float factor = Mathf.Lerp(transform.localScale.x, defaultPlayerScale.x, frames/15.0f);
			transform.localScale = new Vector3(factor, factor, factor);
			yield return new WaitForFixedUpdate();
		}

		// Animation stays frozen if the player is still action-stopped.
		if(!_playerStatus.isActionStop)
		{
			anim.speed = 1;
		}
		_playerMainRenderer.material.SetFloat("_Brightness", defaultBrightness);
	}

	void Update()
	{
		// While the player is action-stopped and alive, animation halts and the stun effect in
		// slot 4 shows; once dead, it is hidden.
		if (_playerStatus.isActionStop) {
			if(_playerStatus.health > 0){
				anim.speed = 0;
				ShowParticle(4);
			}
			else
			{
				HideParticle(4);
			}
		} 
		else
		{
			// While big, animation speed is the slowed value GetBig sets.
			anim.speed = isBig ? 0.66f : 1;

			HideParticle(4);
		}

		// The slow effect in slot 3 shows only for a living player with the speed debuff.
		if(_playerStatus.isSpeedDebuff)
		{
			if(_playerStatus.health > 0){
				ShowParticle(3);
			}
			else
			{
				HideParticle(3);
			}
		}
		else
		{
			HideParticle(3);
		}

		if (_playerStatus.isDmgBuff) {
			if (!isBig) {
				isBig = true;
				GetBig();
			}
		} 
		else {
			if (isBig) {
				isBig = false;
				GetSmall();
			} 			
		}
	}
}
