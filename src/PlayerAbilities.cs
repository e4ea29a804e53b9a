/*
 * Holds a player's basic, special and powerup abilities and fires them from input each physics
 * step. Each frame it draws the aimer for the selected ability and reports cooldown fractions
 * through a static event. The current powerup index, with -1 meaning none, is set through an
 * RPC-callable path, which also shows or hides the powerup icon on the owning client.
 */
using UnityEngine;
using PowerUp;

public class PlayerAbilities : MonoBehaviour 
{
	//ability array
	[SerializeField]
	public Ability _basicAbility; //0
	[SerializeField]
	public Ability _specialAbility; //1
	[SerializeField]
	public Ability[] _powerups; //2


	private PhotonView _photonView;
	private PlayerStatus _playerStatus;

	private int _currentPowerup = -1;

	public int currentPowerup
	{
		get{ return _currentPowerup; }
	}

	public void SetCurrentPowerup(int powerupId)
	{
		// Only -1 through 3 are accepted; any other id is ignored and the previous powerup stays.
		// Storing 3 needs _powerups to hold at least four entries.
		if (powerupId > -2 && powerupId < 4)
		{
			_currentPowerup = powerupId;
		}
		
	}

	void Awake()
	{
		_playerStatus = gameObject.GetComponent<PlayerStatus>();
		_photonView = gameObject.GetComponent<PhotonView>();
	}

	public void DoUpdate(bool doBasicAction, Vector2 basicActionVector, bool doSpecialAction, Vector2 specialActionVector, bool doPowerupAction)
	{
		if (_playerStatus.isDead || _playerStatus.isActionStop) 
			return;
		
		DoBasicAttack(doBasicAction, basicActionVector);
		DoSpecialAttack(doSpecialAction, specialActionVector);
		DoPowerup(doPowerupAction);
	}

	
	private void DoBasicAttack(bool doAbility, Vector2 aimVector)
	{
		//if mouse press, get mouse direction, do basic attack
		if (doAbility)
			_basicAbility.ClientTrigger(new Vector2(transform.localPosition.x, transform.localPosition.z), aimVector);
	}
	
	private void DoSpecialAttack(bool doAbility, Vector2 aimVector)
	{
		//if mouse press and cooldown over, get mouse direction, do special attack
		if (doAbility)
			_specialAbility.ClientTrigger(new Vector2(transform.localPosition.x, transform.localPosition.z), aimVector);

	}

	private void DoPowerup(bool doAbility)
	{
		//if mouse press and cooldown over, get mouse direction, do powerup attack
		if (doAbility && _currentPowerup!=-1 && _powerups[_currentPowerup].isOffCooldown)
			_powerups[_currentPowerup].ClientTrigger(new Vector2(transform.localPosition.x, transform.localPosition.z), Vector2.zero);
	}

	public delegate void UpdateCooldownDelegate(int abilityId, float cooldownShare);
	public static event UpdateCooldownDelegate UpdateCooldownAction;

	public void DoUpdateAimers(bool drawAimer, bool isAimActive, int currentAbility, Vector2 aimingVector, Vector2 movementVector)
	{
		// Everything is hidden first so only the selected ability's aimer remains; a
		// currentAbility outside 0, 1 and 2 leaves every aimer hidden.
		AimerGUI.instance.HideAllAimers();
		switch (currentAbility)
		{
		case 0:
			_basicAbility.ShowMaxRangeAimer();
			if (drawAimer)
			{
				// While aiming is active the aim vector sets the direction; otherwise the aimer
				// follows the movement vector.
				if(isAimActive)
					_basicAbility.ShowAimer(aimingVector.x, aimingVector.y);
				else
					_basicAbility.ShowAimer(movementVector.x, movementVector.y);
			}
			
			break;
		case 1:
			_specialAbility.ShowMaxRangeAimer();
			if (drawAimer)
			{
				if(isAimActive)
					_specialAbility.ShowAimer(aimingVector.x, aimingVector.y);
				else
					_specialAbility.ShowAimer(movementVector.x, movementVector.y);
			}
			
			break;
		case 2:
			if (currentPowerup != -1 && currentPowerup<4) //just for safety maybe?
			{
				_powerups[currentPowerup].ShowMaxRangeAimer();
				if (drawAimer)
				{
					if (isAimActive)
						_powerups[currentPowerup].ShowAimer(aimingVector.x, aimingVector.y);
					else
						_powerups[currentPowerup].ShowAimer(movementVector.x, movementVector.y);
				}
			}

			break;
		}
		

		//update the skill charging
		if (UpdateCooldownAction != null)
		{
			// Event ids are one higher than the switch cases: 1 is basic, 2 is special and 3 is
			// the powerup, which is reported only when one is held.
			UpdateCooldownAction(1, _basicAbility.GetCooldownShare());
			UpdateCooldownAction(2, _specialAbility.GetCooldownShare());
			if (currentPowerup!=-1)
				UpdateCooldownAction(3, _powerups[currentPowerup].GetCooldownShare());
		}
	}

	public delegate void ShowPowerupSpriteDelegate(Sprite sprite);
	public static event ShowPowerupSpriteDelegate ShowPowerupSpriteAction;
	
	public delegate void HidePowerupSpriteDelegate();
	public static event HidePowerupSpriteDelegate HidePowerupSpriteAction;
	
	public delegate void HideAllAimersDelegate();
	public static event HideAllAimersDelegate HideAllAimersAction;

	public void ResetState()
	{
		// This is a direct call, not a network RPC, so only this instance clears its powerup.
		this.RpcPickedupPowerup(-1);
	}
	
	[PunRPC]
	public void RpcPickedupPowerup(int powerupId)
	{
		PickedupPowerup(powerupId);
	}
	
	public void PickedupPowerup(int powerupId)
	{
		this.SetCurrentPowerup(powerupId);

		// The powerup index changes on every instance that runs this, but only the owning,
		// non-scene view raises the icon events.
		if (_photonView.isMine && !_photonView.isSceneView)
		{

			if (currentPowerup == -1)
			{
				if (HidePowerupSpriteAction!=null)
					HidePowerupSpriteAction();
			}
			else
			{
				if (ShowPowerupSpriteAction != null)
					ShowPowerupSpriteAction(_powerups[_currentPowerup]._abilityUISprite);
			}
				
		}

	}
}
