/*
 * Drives one player's components in Unity's update order. The master client steps PlayerStatus for
 * every player. The owning client reads input in Update, moves and fires abilities in FixedUpdate,
 * and draws aimers and animations in LateUpdate. On network instantiation it applies the chosen
 * class and cosmetics, and on the master it records them in the sender's PlayerObject.
 */
using UnityEngine;

using UI;

public class PlayerController : MonoBehaviour 
{
	private PhotonView _photonView;
	private IPlayerInput _playerInput;
	private PlayerMovement _playerMovement;
	private PlayerStatus _playerStatus;
	private PlayerAnimations _playerAnimations;
	private PlayerAbilities _playerAbilities;
	private PlayerVisuals _playerVisuals;

	void Awake()
	{
		_photonView = gameObject.GetComponent<PhotonView>();
		_playerInput = gameObject.GetComponent<IPlayerInput>();
		_playerMovement = gameObject.GetComponent<PlayerMovement>();
		_playerStatus = gameObject.GetComponent<PlayerStatus>();

		_playerAnimations = gameObject.GetComponent<PlayerAnimations>();
		_playerAbilities = gameObject.GetComponent<PlayerAbilities>();
		_playerVisuals = gameObject.GetComponent<PlayerVisuals>();

		if (_photonView.isMine)
		{
			// Only the local player's object becomes the camera target.
			CameraController.instance.SetTarget(transform);
		}
	}
	
	void FixedUpdate()
	{	
		// On the master this runs for every player object, not only its own.
		if (PhotonNetwork.isMasterClient)
		{
			_playerStatus.DoUpdate();
		}

		if (_photonView.isMine)
		{
			_playerMovement.DoFixedUpdate();
			_playerAbilities.DoUpdate(_playerInput.doBasicAction, _playerInput.basicActionVector, _playerInput.doSpecialAction, _playerInput.specialActionVector, _playerInput.doPowerupAction);
		
			// Called after the abilities have read this step's action flags, so the reset cannot
			// change what they saw in this step.
			_playerInput.DoResetPlayerInput();
		}
	}
	
	void Update()
	{
		if (_photonView.isMine)
		{
			_playerInput.DoUpdate();
			_playerMovement.DoUpdate();
		}
	}
	
	void LateUpdate()
	{
		if (_photonView.isMine)
		{
			_playerAbilities.DoUpdateAimers(_playerInput.drawAimer, _playerInput.isAimActive, _playerInput.currentAbility, _playerInput.aimingVector, _playerInput.movementVector);
			_playerAnimations.DoUpdate(_playerInput.movementVector);
		}
	}

	/*INSTANTIATE*/
	public void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		//load the updates with respect to this player's choices
		CharacterFactory.instance.UpdateCharacter(gameObject, (int) _photonView.instantiationData[1], (int) _photonView.instantiationData[2], (int) _photonView.instantiationData[3], (int) _photonView.instantiationData[4], null, Vector3.zero, Quaternion.identity);

		//update PLayerObject information on the master client
		if (PhotonNetwork.isMasterClient && info.sender!=null)
		{
			PlayerObject player = PlayerObjectStore.GetPlayer(info.sender); //search for the playerobject of this player
			
			// Unknown senders and bots are skipped.
			if (player!=null && !player.isBot)
			{
				//update player object to store this information: in the player object list on the master client side
				player.characterClass = ((int) _photonView.instantiationData[1]);
				player.skinId = ((int) _photonView.instantiationData[2]);
				player.helmetId = ((int) _photonView.instantiationData[3]);
				player.weaponId = ((int) _photonView.instantiationData[4]);
			}
		}
	}
}
