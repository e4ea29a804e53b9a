/*
 * Tracks a player's health, team and timed status effects and keeps them in step across Photon
 * clients. Buffs and debuffs are queued as entries counted in fixed steps. Each DoUpdate call ages
 * them and, when the set has changed, rebuilds a flag mask and summed amounts, then broadcasts the
 * mask and speed sums by RPC. Damage goes through DoDamage, which computes the new health and
 * broadcasts it through RpcHealthSync. There, every client updates the health bar and plays hit
 * feedback and sounds. Knockback is held locally for a number of fixed updates by a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;			// Allows us to use Lists.


public class PlayerStatus : MonoBehaviour, IDamagable
{
	private enum EffectType
	{
		actionStop,
		speedDebuff,
		speedBuff,
		hpDebuff,
		hpBuff,
		dmgBuff,
		dmgDebuff,
		shield
	}

	/// <summary>
	/// The flag order differs from EffectType (the hp entries swap places), but DoUpdate maps types
	/// to flags by name in a switch, so numeric order does not matter. All eight bits fit in the
	/// byte sent to RpcMaskSync.
	/// </summary>
	[System.FlagsAttribute]
	private enum ActiveEffectsMask
	{
		none = 0,
		actionStop = 1 << 0,
		speedDebuff = 1 << 1,
		speedBuff = 1 << 2,
		hpBuff = 1 << 3,
		hpDebuff = 1 << 4,
		dmgBuff = 1 << 5,
		dmgDebuff = 1 << 6,
		shield = 1 << 7
	}

	private class StatusEffect
	{
		public EffectType effectType;
		/// <summary>
		/// Remaining lifetime in fixed steps, counted down by DoUpdate.
		/// </summary>
		public int durationFrames;
		public int amount;

		public StatusEffect(EffectType effectType, int durationFrames, int amount)
		{
			this.effectType = effectType;
			this.durationFrames = durationFrames;
			this.amount = amount;
		}
	}

	public float maxHealth;
	public PhotonView _photonView;

	private PlayerVisuals _playerVisuals;
	private PlayerDeath _playerDeath;

	[UnityEngine.HideInInspector]
	public bool isCharge;

	[UnityEngine.HideInInspector]
	public bool isCasting;

	[UnityEngine.HideInInspector]
	public Vector2 chargeDirection;

	/// <summary>
	/// Rebuilt from _activeEffects in DoUpdate and overwritten on every client by RpcMaskSync.
	/// </summary>
	private ActiveEffectsMask _activeEffectMask;
	private int _hpDebuffAmount;
	private int _hpBuffAmount;
	private int _shieldAmount;
	private int _dmgDebuffAmount;
	private int _dmgBuffAmount;
	private short _speedDebuffAmount;
	private short _speedBuffAmount;

	private List<StatusEffect> _activeEffects = new List<StatusEffect>();
	
	#region public bool
	
	public bool isActionStop
	{
		get
		{
			return ((_activeEffectMask & ActiveEffectsMask.actionStop) == ActiveEffectsMask.actionStop);
		}
	}
	public bool isSpeedBuff
	{
		get
		{
			return ((_activeEffectMask & ActiveEffectsMask.speedBuff) == ActiveEffectsMask.speedBuff);
		}
	}
	public bool isSpeedDebuff
	{
		get
		{
			return ((_activeEffectMask & ActiveEffectsMask.speedDebuff) == ActiveEffectsMask.speedDebuff);
		}
	}
	public bool isHpBuff
	{
		get
		{
			return ((_activeEffectMask & ActiveEffectsMask.hpBuff) == ActiveEffectsMask.hpBuff);
		}
	}
	public bool isHpDebuff
	{
		get
		{
			return ((_activeEffectMask & ActiveEffectsMask.hpDebuff) == ActiveEffectsMask.hpDebuff);
		}
	}
	public bool isDmgBuff
	{
		get
		{
			return ((_activeEffectMask & ActiveEffectsMask.dmgBuff) == ActiveEffectsMask.dmgBuff);
		}
	}
	public bool isDmgDebuff
	{
		get
		{
			return ((_activeEffectMask & ActiveEffectsMask.dmgDebuff) == ActiveEffectsMask.dmgDebuff);
		}
	}
	public bool isShield
	{
		get
		{
			return ((_activeEffectMask & ActiveEffectsMask.shield) == ActiveEffectsMask.shield);
		}
	}
	/// <summary>
	/// Percent sum of all damage buffs and debuffs: buff 20 and debuff 50 give (100 + 20 - 50) /
	/// 100 = 0.7. It reaches zero or below once debuffs outweigh buffs by 100 or more.
	/// </summary>
	public float dmgCoeficient
	{
		get
		{
			return ((100 + _dmgBuffAmount - _dmgDebuffAmount) / 100f);
		}
	}
	/// <summary>
	/// Same formula for speed, using the shorts synced by RpcSpeedSync.
	/// </summary>
	public float speedCoeficient
	{
		get
		{
			return ((100 + _speedBuffAmount - _speedDebuffAmount) / 100f);
		}
	}

	#endregion

	private bool _isKnockback;
	public bool isKnockback
	{
		get
		{
			return _isKnockback;
		}
	}
	private bool _isDead;
	public bool isDead
	{
		get
		{
			return _isDead;
		}
		set
		{
			_isDead = value;
		}
	}
	private bool _statusChanged;
	private int _team;
	public int team
	{
		get
		{
			return _team;
		}
	}

	private float _health;
	public float health
	{
		get
		{
			return _health;
		}
	}

	private int _knockbackAmount;
	public int knockbackAmount
	{
		get
		{
			return _knockbackAmount;
		}
	}
	private Vector2 _knockbackDirection;
	public Vector2 knockbackDirection
	{
		get
		{
			return _knockbackDirection;
		}
	}

	private int _statusOwner;
	public int statusOwner
	{
		get
		{
			return _statusOwner;
		}
	}

	[SerializeField]
	public string _deathSoundFX;

	[SerializeField]
	public string _dmgSoundFX;

	/// <summary>
	/// Set when a DoDamage call brings health to zero, so the point is awarded once before death
	/// runs.
	/// </summary>
	private bool startDead = false;

	private void Awake()
	{
		_playerVisuals = gameObject.GetComponent<PlayerVisuals>();
		_playerDeath = gameObject.GetComponent<PlayerDeath>();
		_photonView = gameObject.GetComponent<PhotonView>();
		// ResetStatus sets health to maxHealth, so maxHealth must already hold its value when
		// Awake runs.
		_statusOwner = _photonView.ownerId;

		ResetStatus();
	}

	public void SetTeam(int team)
	{
		_team = team;
		_playerVisuals.SetHealthBarColor(PlayerHelpers.GetTeamColor(team));
		_playerVisuals.SetDamageTextColor(PlayerHelpers.GetAlternativeTeamColor(team));
		// Only the locally owned, non-scene player tints the on-screen aimer.
		if(_photonView.isMine == true && _photonView.isSceneView == false)
		{
			AimerGUI.instance.SetMovementIndicatorColor(PlayerHelpers.GetAlternativeTeamColor(team));
		}
	}

    public void DoUpdate()
    {
        // Walks backward so that RemoveAt does not skip entries. Countdown happens before the
        // rebuild, so an effect of n steps is counted for n − 1 calls. An effect of one step or
        // less is removed before it is ever counted.
        for (int i = _activeEffects.Count - 1; i > -1; i--)
        {
            _activeEffects[i].durationFrames = _activeEffects[i].durationFrames - 1;
            if (_activeEffects[i].durationFrames <= 0)
            {
                _activeEffects.RemoveAt(i);
                _statusChanged = true;
            }
        }

		if(_statusChanged == true)
		{
			// Zeroes every sum and re-adds from the surviving effects, so stacked effects of one
			// type add their amounts together.
			_activeEffectMask = ActiveEffectsMask.none;
			_speedDebuffAmount = 0;
			_speedBuffAmount = 0;
			_hpDebuffAmount = 0;
			_hpBuffAmount = 0;
			_dmgDebuffAmount = 0;
			_dmgBuffAmount = 0;
			_shieldAmount = 0;

			foreach(StatusEffect statusEffect in _activeEffects)
			{
				switch(statusEffect.effectType)
				{
					case EffectType.actionStop:
						_activeEffectMask |= ActiveEffectsMask.actionStop;
						break;

					case EffectType.speedDebuff:
						_activeEffectMask |= ActiveEffectsMask.speedDebuff;
						_speedDebuffAmount += (short) statusEffect.amount;
						break;

					case EffectType.speedBuff:
						_activeEffectMask |= ActiveEffectsMask.speedBuff;
						_speedBuffAmount += (short) statusEffect.amount;
						break;

					case EffectType.hpBuff:
						_activeEffectMask |= ActiveEffectsMask.hpBuff;
						_hpBuffAmount += statusEffect.amount;
						break;

					case EffectType.hpDebuff:
						_activeEffectMask |= ActiveEffectsMask.hpDebuff;
						_hpDebuffAmount += statusEffect.amount;
						break;

					case EffectType.dmgBuff:
						_activeEffectMask |= ActiveEffectsMask.dmgBuff;
						_dmgBuffAmount += statusEffect.amount;
						break;

					case EffectType.dmgDebuff:
						_activeEffectMask |= ActiveEffectsMask.dmgDebuff;
						_dmgDebuffAmount += statusEffect.amount;
						break;

					case EffectType.shield:
						_activeEffectMask |= ActiveEffectsMask.shield;
						_shieldAmount += statusEffect.amount;
						break;

				}
			}

			// Only the mask and the two speed sums are broadcast. The hp, damage and shield sums
			// stay on the instance that ran this rebuild.
			_photonView.RPC("RpcMaskSync", PhotonTargets.All, (byte) _activeEffectMask);
			_photonView.RPC("RpcSpeedSync", PhotonTargets.All, _speedDebuffAmount, _speedBuffAmount);

			_statusChanged = false;
		}
    }

	public void ResetStatus()
	{
		// Replacing the list drops all effects, and _statusChanged makes the next DoUpdate clear
		// and broadcast the mask and sums. Health is reset only locally here; Respawn broadcasts
		// it.
		_activeEffects = new List<StatusEffect>();
		_statusChanged = true;
		_health = maxHealth;
	}

	public void ClearDebuffs()
	{
		// actionStop counts as a debuff here. The removal reaches the mask at the next DoUpdate.
		for(int i = _activeEffects.Count - 1; i >= 0; i--)
		{
			if(_activeEffects[i].effectType == EffectType.actionStop ||
			   _activeEffects[i].effectType == EffectType.dmgDebuff ||
			   _activeEffects[i].effectType == EffectType.hpDebuff ||
			   _activeEffects[i].effectType == EffectType.speedDebuff)
			{
				_activeEffects.RemoveAt(i);
				_statusChanged = true;
			}
		}
	}

	public void ClearBuffs()
	{
		for(int i = _activeEffects.Count - 1; i >= 0; i--)
		{
			if(_activeEffects[i].effectType == EffectType.dmgBuff ||
			   _activeEffects[i].effectType == EffectType.hpBuff ||
			   _activeEffects[i].effectType == EffectType.speedBuff ||
			   _activeEffects[i].effectType == EffectType.shield)
			{
				_activeEffects.RemoveAt(i);
				_statusChanged = true;
			}
		}
	}

    public void AddActionStop(float duration)
    {
        // Converts the duration to fixed steps with truncation: 1.5 s at a 0.02 s step gives about
        // 75. Each Add method only queues the effect; flags and sums change on the next DoUpdate.
        _activeEffects.Add(new StatusEffect(EffectType.actionStop, (int)(duration / Time.fixedDeltaTime), 0));
        _statusChanged = true;
    }
    public void AddSpeedBuff(float duration, int amount)
    {
        _activeEffects.Add(new StatusEffect(EffectType.speedBuff, (int)(duration / Time.fixedDeltaTime), amount));
        _statusChanged = true;
    }
    public void AddSpeedDebuff(float duration, int amount)
    {
        _activeEffects.Add(new StatusEffect(EffectType.speedDebuff, (int)(duration / Time.fixedDeltaTime), amount));
        _statusChanged = true;
    }
    public void AddDmgBuff(float duration, int amount)
    {
        _activeEffects.Add(new StatusEffect(EffectType.dmgBuff, (int)(duration / Time.fixedDeltaTime), amount));
        _statusChanged = true;
    }
    public void AddDmgDebuff(float duration, int amount)
    {
        _activeEffects.Add(new StatusEffect(EffectType.dmgDebuff, (int)(duration / Time.fixedDeltaTime), amount));
        _statusChanged = true;
    }
    public void AddShield(float duration, int amount)
    {
        _activeEffects.Add(new StatusEffect(EffectType.shield, (int)(duration / Time.fixedDeltaTime), amount));
        _statusChanged = true;
    }
	public void AddKnockback(float duration, int amount, Vector3 direction)
	{
		// Calls the RPC method directly, so the knockback is applied on this client only.
		RpcAddKnockback(duration, amount, direction);
	}

	[PunRPC]
	public void RpcAddKnockback(float duration, int amount, Vector3 direction)
	{
		_isKnockback = true;
		_knockbackAmount = amount;
		// The Vector3 converts implicitly to Vector2, keeping only x and y.
		_knockbackDirection = direction;
		// Each call starts its own coroutine, and whichever finishes first clears the flag, amount
		// and direction.
		StartCoroutine(Knockback((int)(duration / Time.fixedDeltaTime)));
	}

	public IEnumerator Knockback(int durationFrames)
	{
		for(int i = 0; i < durationFrames; i++)
		{
			yield return new WaitForFixedUpdate();
		}
		_isKnockback = false;
		_knockbackAmount = 0;
		_knockbackDirection = Vector3.zero;
	}

	public void DeathSoundFX()
	{
		// Releasing right after start lets FMOD free the instance once playback ends, so it needs
		// no tracking here.
		FMOD.Studio.EventInstance deathSound = FMODUnity.RuntimeManager.CreateInstance(_deathSoundFX);
		deathSound.start();
		deathSound.release();
	}

	public void DmgSoundFX()
	{
		FMOD.Studio.EventInstance dmgSound = FMODUnity.RuntimeManager.CreateInstance(_dmgSoundFX);
		dmgSound.start();
		dmgSound.release();
	}

	[PunRPC]
	public void RpcSpeedSync(short speedDebuff, short speedBuff) 
	{
		_speedDebuffAmount = speedDebuff;
		_speedBuffAmount = speedBuff;
	}

	[PunRPC]
	public void RpcMaskSync(byte mask) 
	{
		_activeEffectMask = (ActiveEffectsMask) mask;
	}

	[PunRPC]
	public void RpcHealthSync(float health)
	{
		float previousHealth = _health;
		_health = health;
		_playerVisuals.UpdateHealthBar(maxHealth, _health);

			// Hit effects and sounds play only when health drops. Heals and unchanged values just
			// update the bar.
			if(previousHealth > health && health < maxHealth)
			{
				int damageTaken = (int)(previousHealth - health);
				_playerVisuals.HitParticleEffect(0.4f);
				_playerVisuals.HitFlashEffect(0.4f, 13f);
				// At least 1 is shown: a drop from 100 to 99.6 truncates to 0 but displays 1.
				_playerVisuals.DamageTextParticle(Mathf.Max(1, damageTaken));

				if(health <= 0f)
				{
					DeathSoundFX();
				}
				else
				{
					DmgSoundFX();
				}
			}
	}

	/// <summary>
	/// Resets locally first, then broadcasts full health to every client, including this one.
	/// </summary>
	public void Respawn()
	{
		ResetStatus();
		_photonView.RPC("RpcHealthSync", PhotonTargets.All, maxHealth);
	}

	public void DoDamage(float damage, short abilityId)
	{
		// Credits the damage to this player itself.
		DoDamage(damage, abilityId, this);
	}

	public void DoDamage(float damage, short abilityId, PlayerStatus abilityOwner)
	{
		if(isDead == false)
		{
			// Any active shield blocks all non-negative damage whatever its amount. Negative
			// damage still passes and heals.
			if(isShield == true && damage >= 0f)
			{
				return;
			}            
			// Clamped to 0..maxHealth, so 90 health taking -30 becomes 100.
			float newHealth = Mathf.Clamp(health - damage, 0f, maxHealth);
			// With PhotonTargets.All, PUN runs the RPC on this client immediately, so health below
			// already holds newHealth.
			_photonView.RPC("RpcHealthSync", PhotonTargets.All, newHealth);
			// Example: 10 health taking 25 drops to 0. This block awards the point to
			// abilityOwner, then the next runs DoPlayerDeath and clears startDead in the same
			// call.
			if(health <= 0f && (startDead == false && isDead == false))
			{
				startDead = true;
				GameManager.instance.AddPoint(abilityOwner, this, abilityId, 1);
			}

			if(health <= 0f && startDead == true)
			{
				_playerDeath.DoPlayerDeath();
				startDead = false;
			}
		}
	}

	/// <summary>
	/// Unboxes the first instantiation datum as the team, so it must have been sent as an int.
	/// </summary>
	public void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		// assuming that 0 index instation data is team.
		SetTeam((int)_photonView.instantiationData[0]);
	}

}
