using UnityEngine;
using UnityEngine.Analytics;

using System;

using Apex.AI.Components;

using FurFight.AI;

//  AI player controller that translates AI decisions into corresponding
//  in-game functions. Also starts movement and interfaces with animation controller.
public class PlayerAIController : MonoBehaviour, IContextProvider
{
    /// <summary>
    /// Order must match DifficultySelector.AIDifficulties and the int sent in instantiation data.
    /// </summary>
    public enum AIDifficulties { Easy, Medium, Hard };
    public AIDifficulties AIDifficulty;

    // AI context, networking, movement, status, animation, abilities and visuals components.
    private PlayerContext _context;
    private UtilityAIComponent _utilityAIComponent;
    private PhotonView _photonView;
    private PlayerAIMovement _playerAIMovement;
    private PlayerStatus _playerStatus;
    private PlayerAnimations _playerAnimations;
    private PlayerAbilities _playerAbilities;
    private PlayerVisuals _playerVisuals;

    public Vector2 movementVector;
    public Vector2 lastPosition;

    // Abilities we can access and control
    public bool doBasicAction;
    public bool doSpecialAction;
    public bool doPowerupAction;
    public Vector2 aimVector;

    /// <summary>
    /// Every AI on this object gets the same context, whatever its id.
    /// </summary>
    public Apex.AI.IAIContext GetContext(Guid aiId)
    {
        return _context;
    }

    /// <summary>
    /// While any ability flag is set, the character faces the aim vector instead of its movement
    /// direction.
    /// </summary>
    public bool isAimActive { get { return doBasicAction || doSpecialAction || doPowerupAction; } }

    // Setup player controller variables.
    private void Awake()
    {
        _context = new PlayerContext(this);

        _utilityAIComponent = GetComponent<UtilityAIComponent>();

        _photonView = gameObject.GetComponent<PhotonView>();
        _playerAIMovement = GetComponent<PlayerAIMovement>();
        _playerStatus = gameObject.GetComponent<PlayerStatus>();
        _playerAnimations = gameObject.GetComponent<PlayerAnimations>();
        _playerAbilities = gameObject.GetComponent<PlayerAbilities>();
        _playerVisuals = gameObject.GetComponent<PlayerVisuals>();

        // Only the master client runs the bot's decision making and pathfinding. On other clients
        // both stay off.
        if(!PhotonNetwork.isMasterClient)
        {
            _utilityAIComponent.enabled = false;
            GetComponent<NavMeshAgent>().enabled = false;
        }
    }

    // For physics / On key down events, FixedUpdate is called BEFORE update each frame.
    private void FixedUpdate()
    {
        // Status is advanced only on the master client.
        if (PhotonNetwork.isMasterClient)
            _playerStatus.DoUpdate();

        // Only allow motion of the owner's player
        if (_photonView.isMine)
        {
            _playerAIMovement.DoRotateCharacter(isAimActive, movementVector, aimVector);
            _playerAIMovement.DoFixedUpdate(movementVector);

            // Basic and special abilities receive the same aim vector.
            _playerAbilities.DoUpdate(doBasicAction, aimVector, doSpecialAction, aimVector, doPowerupAction);

            // Reset ai input values
            doBasicAction = false;
            doSpecialAction = false;
            doPowerupAction = false;
        }
    }

    private void Update()
    {
        if (_photonView.isMine)
        {
        }
    }

    // Update after FixedUpdate and Update has completed, update animations
    private void LateUpdate()
    {
        if (_photonView.isMine)
        {
            // Direction of travel since the previous LateUpdate. For example, a move from (0,0) to
            // (0.1,0) gives (1,0). Standing still gives zero.
            movementVector = (new Vector2(this.transform.localPosition.x, this.transform.localPosition.z) - lastPosition).normalized;
            lastPosition = new Vector2(this.transform.localPosition.x, this.transform.localPosition.z);

            _playerAnimations.DoUpdate(movementVector);
        }
    }

    public void UpdateMovementDestination(Vector3 destination)
    {
        _playerAIMovement.UpdateMovementDestination(destination);
    }

    public void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        // Difficulty is read from slot 1 of the instantiation data, which must hold an int in enum
        // order.
        AIDifficulty = (AIDifficulties)((int)_photonView.instantiationData[1]);
    }
}
