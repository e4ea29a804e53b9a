using UnityEngine;

namespace FurFight.AI
{
    /// <summary>
    /// The NavMeshAgent walks to destinations. The CharacterController applies charge and knockback
    /// steps directly.
    /// </summary>
    [RequireComponent(typeof(NavMeshAgent))]
    public class PlayerAIMovement : MonoBehaviour
    {
        public PlayerMovementProperties movementProperties;

        private CharacterController _characerController;
        private NavMeshAgent        _navMeshAgent;

        private PlayerStatus        _playerStatus;

        #region Unity Initialization

        void Awake()
        {
            _navMeshAgent = GetComponent<NavMeshAgent>();
            // Rotation is set by DoRotateCharacter from aim or movement, so the agent must not
            // turn the model.
            _navMeshAgent.updateRotation = false;
            // Initial speed only. It is overwritten on every FixedUpdate.
            _navMeshAgent.speed = movementProperties.movementSpeed;

            _playerStatus = gameObject.GetComponent<PlayerStatus>();

            // Not covered by RequireComponent, yet charge and knockback need it on this object.
            _characerController = GetComponent<CharacterController>();
        }

        #endregion

        #region Update Methods

        public void DoFixedUpdate(Vector2 movementVector)
        {
            float moveSpeed = CalculateMoveSpeed(movementVector);

            // Speed 0 during charge or knockback stops the agent's own motion while the controller
            // moves the body.
            _navMeshAgent.speed = moveSpeed;

            if (!_playerStatus.isDead)
            {
                // Take care of movement special cases
                // Dashed move about the same as a normal move, but bypasses input limiting
                // Knockback moves us some units away from origin
                if (_playerStatus.isCharge || _playerStatus.isKnockback)
                {
                    Vector2 nextStep = CalculateMoveStep();
                    // The step is applied once per FixedUpdate without deltaTime. For example,
                    // knockback (1,0) times amount 0.2 moves 0.2 units per step, or 10 units/s at
                    // 50 steps per second.
                    _characerController.Move(new Vector3(nextStep.x, 0.0f, nextStep.y));
                }
            }
        }

        /// <summary>
        /// Each blocking state returns 0 before any speed rule is applied, so their order does not
        /// change the result.
        /// </summary>
        public float CalculateMoveSpeed(Vector2 movementInput)
        {
            // If player is dead they cannot move
            if (_playerStatus.isDead)
                return 0.0f;

            // If the player is dashing they cannot control their movement
            if (_playerStatus.isCharge)
                return 0.0f;

            // If the player is knocked back, they cannot control their movement
            if (_playerStatus.isKnockback)
                return 0.0f;

            // If the player is in an action stopped state, (ie stunned, rooted, casting)
            if (_playerStatus.isActionStop)
                return 0.0f;

            if (_playerStatus.isCasting)
                return 0.0f;

            // If the player is affected by speed changes, slow them down accordingly
            if (_playerStatus.isSpeedDebuff || _playerStatus.isSpeedBuff)
            {
                float backwardsModifier = 0.0f;

                // Angle from 0 to 180 between facing and input. Zero input counts as facing
                // forward.
                if (movementInput != Vector2.zero)
                    backwardsModifier = Vector2.Angle(new Vector2(transform.forward.x, transform.forward.z), movementInput);

                // If we are walking towards our player direction, move us according to our movement debuff moves speed
                // The further back input we give, the min movement towards front gets very small maximizing their back move speed coefficient
                if (backwardsModifier > 90.0f)
                {
                    // Same blend as the unbuffed case, scaled by speedCoeficient.
                    return movementProperties.movementSpeed * _playerStatus.speedCoeficient *
                        (movementProperties.backMoveCoeficient * ((backwardsModifier - 90.0f) / 90.0f) + (1.0f - (backwardsModifier - 90.0f) / 90.0f));
                }

                // If we are walking towards anything other than back, then just give the player full control
                return movementProperties.movementSpeed * _playerStatus.speedCoeficient;
            }

            // Check if our movement input vector is more backwards or forwards
            float backwardsMod = 0.0f;

            // Input here is the actual travel direction from the controller's LateUpdate.
            if (movementInput != Vector2.zero)
                backwardsMod = Vector2.Angle(new Vector2(transform.forward.x, transform.forward.z), movementInput);

            // If we are walking towards our player direction, move us according to our movement debuff moves speed
            // The further back input we give, the min movement towards front gets very small maximizing their back move speed coefficient
            if (backwardsMod > 90.0f)
            {
                // Blends from full speed at 90 degrees to movementSpeed times backMoveCoeficient
                // at 180. For example, speed 6, coefficient 0.5 and 135 degrees give 6 × (0.25 +
                // 0.5) = 4.5.
                return movementProperties.movementSpeed *
                    (movementProperties.backMoveCoeficient * ((backwardsMod - 90.0f) / 90.0f) + (1.0f - (backwardsMod - 90.0f) / 90.0f));
            }

            // If we are walking towards anything other than back, then just give the player full control
            return movementProperties.movementSpeed;
        }

        // Return a new position to move to.
        // Movement is determined by current movement state:
        // Normal, dashed, or knockbacked
        public Vector2 CalculateMoveStep()
        {
            // Default to a zero move step
            Vector2 moveStep = Vector2.zero;

            // A dead player cannot move
            if (_playerStatus.isDead)
                return moveStep;

            // Return direction of dash if dashing
            if (_playerStatus.isCharge)
            {
                // Charge wins over knockback when both are set.
                moveStep = _playerStatus.chargeDirection;
            }
            // Return direction of knockback scaled by knockback magnitude
            else if (_playerStatus.isKnockback)
            {
                moveStep = _playerStatus.knockbackDirection * _playerStatus.knockbackAmount;
            }

            return moveStep;
        }

        // Apply rotation to player character model based on movement vector
        public void DoRotateCharacter(bool isAimActive, Vector2 movementVector, Vector2 aimVector)
        {
            // Dont rotate at all if we are dead
            if (_playerStatus.isDead)
                return;

            // Allow rotation if we are not knocked back or actionStopped
            if (!_playerStatus.isKnockback && !_playerStatus.isActionStop)
            {
                // Enable on joystick change
                if (isAimActive)
                {
                    // Zero vectors are skipped because LookRotation needs a non-zero direction.
                    if (aimVector != Vector2.zero)
                    {
                        transform.localRotation = Quaternion.LookRotation(new Vector3(aimVector.x, 0.0f, aimVector.y));
                    }
                }
                else
                {
                    // Normalize x and y since LookRotation uses only direction
                    if (movementVector != Vector2.zero)
                    {
                        transform.localRotation = Quaternion.LookRotation(new Vector3(movementVector.x, 0.0f, movementVector.y));
                    }
                }
            }
        }

        #endregion

        public void UpdateMovementDestination(Vector3 destination)
        {
            // Only reached on the master client, where the agent is enabled.
            _navMeshAgent.destination = destination;
        }
    }
}
