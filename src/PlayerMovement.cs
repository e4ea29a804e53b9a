/*
 * Moves and turns a player on each fixed step from IPlayerInput and PlayerStatus. DoFixedUpdate
 * turns the character toward aim or movement, then applies a ground-plane step from
 * CalculateMoveStep through the CharacterController. DoUpdate publishes the facing yaw, position
 * and movement input through static events. Status flags pick the step in a fixed priority: dead,
 * charge, knockback, action stop, casting, speed change, then normal movement.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PlayerMovement : MonoBehaviour
{
    public PlayerMovementProperties movementProperties;
    
    private CharacterController _characterController;
    IPlayerInput _playerInput;
    private PlayerStatus _playerStatus;

    public delegate void UpdatePlayerDirectionDelegate(float yawAngle);
    public static event UpdatePlayerDirectionDelegate UpdatePlayerDirectionAction;

    public delegate void UpdatePlayerPositionDelegate(Vector3 position);
    public static event UpdatePlayerPositionDelegate UpdatePlayerPositionAction;

    public delegate void UpdatePlayerMovementInputDelegate(Vector2 movementInput);
    public static event UpdatePlayerMovementInputDelegate UpdatePlayerMovementInputAction;
    
    void Awake()
    {
        _characterController = gameObject.GetComponent <CharacterController> ();
     
        _playerInput = gameObject.GetComponent <IPlayerInput> ();
        _playerStatus = gameObject.GetComponent<PlayerStatus> ();     
    }
    
    /// <summary>
    /// Rotation comes before the step, so the backward penalty is measured against the new facing.
    /// </summary>
    public void DoFixedUpdate()
    {
        RotateCharacter();

        Vector2 step = CalculateMoveStep(_playerInput.movementVector);
        _characterController.Move(new Vector3(step.x, 0, step.y));
    }

    public void DoUpdate()
    {
        if (UpdatePlayerDirectionAction != null)
        {
            UpdatePlayerDirectionAction(transform.localRotation.eulerAngles.y);
        }

        if (UpdatePlayerPositionAction != null)
        {
            UpdatePlayerPositionAction(transform.localPosition);
        }

        if (UpdatePlayerMovementInputAction != null)
        {
            UpdatePlayerMovementInputAction(_playerInput.movementVector);
        }
    }

    /// <summary>
    /// Returns a one-step displacement whose y component is applied as world z.
    /// </summary>
    public Vector2 CalculateMoveStep(Vector2 movementInput)
    {
        Vector2 localMovement = Vector2.zero;

        if (_playerStatus.isDead)
        {
            return Vector2.zero;
        }

        // Charge and knockback skip movementSpeed and fixedDeltaTime, so their values are used
        // directly as per-step distances.
        if(_playerStatus.isCharge)
        {
            localMovement = _playerStatus.chargeDirection;
        }else if (_playerStatus.isKnockback)
        {
            localMovement = _playerStatus.knockbackDirection * _playerStatus.knockbackAmount;
        }else if (_playerStatus.isActionStop)
        {
            localMovement = Vector2.zero;
        }
        else if (_playerStatus.isCasting)
        {
            localMovement = Vector2.zero;
        }else if (_playerStatus.isSpeedDebuff || _playerStatus.isSpeedBuff)
        {
            float angle = 0.0f;
            if(movementInput != Vector2.zero)
            {
                // Angle between the ground-plane facing and the input, from 0 to 180. Above 90 the
                // factor blends linearly from 1 at 90 to backMoveCoeficient at 180; with a
                // coefficient of 0.5, 135 gives 0.75 and 180 gives 0.5.
                angle = Vector2.Angle(new Vector2(transform.forward.x, transform.forward.z), movementInput);
            }

            if(angle > 90.0f)
            {
               localMovement = movementInput * (movementProperties.backMoveCoeficient * ((angle-90)/90) + (1 - (angle-90)/90));
            }else
            {
                localMovement = movementInput;
            }
            localMovement *= _playerStatus.speedCoeficient;

            localMovement = localMovement * movementProperties.movementSpeed * Time.fixedDeltaTime;
        }else{
            float angle = 0.0f;
            if(movementInput != Vector2.zero)
            {
                angle = Vector2.Angle(new Vector2(transform.forward.x, transform.forward.z), movementInput);
            }

            if(angle > 90.0f)
            {
               localMovement = movementInput * (movementProperties.backMoveCoeficient * ((angle-90)/90) + (1 - (angle-90)/90));
            }else
            {
                localMovement = movementInput;
            }

            // For unit input, movementSpeed 5 and a 0.02 s step, this moves 0.1 units per step, or
            // 5 per second.
            localMovement = localMovement * movementProperties.movementSpeed * Time.fixedDeltaTime;
        }

        return localMovement;
    }

    private void RotateCharacter ()
    {
        if (_playerStatus.isDead)
        {
            return;
        }

        // Knockback and action stop freeze the facing. Aim wins over movement, and movement turns
        // the player only when neither aim flag is set, so after an aim release the old facing
        // holds until isAiming times out.
        if (!_playerStatus.isKnockback && !_playerStatus.isActionStop)
        {
            // LookRotation gets only a nonzero aim; an active aim that is still zero keeps the
            // current facing.
            if ((_playerInput.isAimActive || _playerInput.isAiming) && _playerInput.aimingVector != Vector2.zero)
            {
                transform.localRotation = Quaternion.LookRotation(new Vector3(_playerInput.aimingVector.x, 0, _playerInput.aimingVector.y));
            }
            else if (!_playerInput.isAimActive && !_playerInput.isAiming && _playerInput.movementVector != Vector2.zero) 
            {				
                transform.localRotation = Quaternion.LookRotation(new Vector3(_playerInput.movementVector.x, 0, _playerInput.movementVector.y));
            }
        }
    }
}
