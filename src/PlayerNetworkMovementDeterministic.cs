/*
 * Interpolates a remote player from a buffered snapshot ring in the same way as
 * PlayerNetworkMovement, but compresses each snapshot on the wire. X and z are quantised to 1/1024
 * unit and packed together into one int, and yaw is packed into one byte. Receivers unpack these,
 * stamp the tick from the message timestamp and push the state into the 32-slot ring. FixedUpdate
 * replays that ring behind network time and then hands the step's displacement to
 * PlayerAnimations.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class PlayerNetworkMovementDeterministic : Photon.MonoBehaviour {

	private const int BUFFER_SIZE = 32;

	private PlayerAnimations _playerAnimations;
	private int interpolatedTick;
	private int _stateBufferTail;
	private int _stateBufferHead;
	private int serializeCount;
	private int updateCount;
	private int fixedUpdateCount;
	private float startTime;

	public float interpolationDelay = 0.2f;

	private bool firstFixedUpdateThisUpdate = true;

	public int interpolationFrames {
		get { return (int)(interpolationDelay / Time.fixedDeltaTime); }
	}

	internal struct State {
		internal int tick;
		internal float posX;
		internal float posY;
		internal float yaw;
	}

	private State[] _stateBuffer = new State[BUFFER_SIZE];

	private Vector2 lastPosition = Vector2.zero;

	private void Awake()
	{
		_playerAnimations = gameObject.GetComponent<PlayerAnimations>();
	}

	private void Start()
	{
		startTime = Time.time;
	}

	private void Update()
	{
		firstFixedUpdateThisUpdate = true;
		updateCount++;
		// Pressing U logs the head index, the target tick, then every slot's tick and position.
		if(Input.GetKeyDown(KeyCode.U))
		{
			PrintOutBuffer();
		}
		if(Input.GetKeyDown(KeyCode.I))
		{
			PrintOutCounters();
		}
	}

	private void FixedUpdate()
	{
		fixedUpdateCount++;
		if(photonView.isMine)
		{
			return;
		}

		if(firstFixedUpdateThisUpdate)
		{
			// PhotonNetwork.time is server time, so the target is on the same clock as the ticks
			// stamped from info.timestamp.
			interpolatedTick = (int)(PhotonNetwork.time / Time.fixedDeltaTime) - interpolationFrames;
			firstFixedUpdateThisUpdate = false;
		}
		else
		{
			interpolatedTick++;
		}

			if(interpolatedTick < _stateBuffer[_stateBufferHead].tick)
			{
				for(int i = BUFFER_SIZE; i > 0; i--)
				{
					int stateBufferIndex = (i + _stateBufferHead) % BUFFER_SIZE;
					if(interpolatedTick >= _stateBuffer[stateBufferIndex].tick)
					{
						State startState = _stateBuffer[stateBufferIndex];
						State endState = _stateBuffer[(stateBufferIndex+1) % BUFFER_SIZE];

						float tickDiff = endState.tick - startState.tick;
						float offset = interpolatedTick - startState.tick;
						float interpolationPoint = offset / tickDiff;

						transform.localPosition = Vector3.Lerp(new Vector3(startState.posX, 0, startState.posY), new Vector3(endState.posX, 0, endState.posY), interpolationPoint);
						transform.localRotation = Quaternion.Slerp(Quaternion.Euler(0, startState.yaw, 0), Quaternion.Euler(0, endState.yaw, 0), interpolationPoint);
						break;
					}
				}
			}
			else
			{
				State latestState = _stateBuffer[_stateBufferHead];
				transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(latestState.posX, 0, latestState.posY), Time.fixedDeltaTime*10f);
				transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(0, latestState.yaw, 0), Time.fixedDeltaTime*10f);
			}
		CalculateAnimationVector();
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		serializeCount++;
		State state = new State();
		state.posX = 0f;
		state.posY = 0f;
		state.yaw = 0f;

		if (stream.isWriting)
		{
			int position = PackPositionToInt(transform.localPosition.x, transform.localPosition.z);
			byte yaw = PackYawRotationToByte(transform.localRotation.eulerAngles.y);
			// Writer and reader must both serialize tick, packed position and yaw in this order.
			// The tick sent is the fresh state's value, and receivers replace it from the
			// timestamp.
			stream.Serialize(ref state.tick);
			stream.Serialize(ref position);
			stream.Serialize(ref yaw);
		}
		else
		{
			int position = 0;
			byte yaw = 0;
			stream.Serialize(ref state.tick);
			stream.Serialize(ref position);
			stream.Serialize(ref yaw);
			// Anything else you write to the stream will be sent out to other clients, who reads it with isReading
			Vector2 unpackedPosition = UnpackPositionFromInt(position);
			float unpackedYaw = UnpackYawRotationFromByte(yaw);

			state.tick = (int)(info.timestamp / Time.fixedDeltaTime);

			state.posX = unpackedPosition.x;
			state.posY = unpackedPosition.y;
			state.yaw = unpackedYaw;
			AddToStateBuffer(state);
		}
	}

	/// <summary>
	/// Scales each axis by 1024 and truncates to a short, so each axis covers about -32 to +32
	/// units at 1/1024 precision. X fills the high 16 bits. Y is cast to ushort first so its sign
	/// bits cannot alter the high half. Example: x = 1.5, y = -2 gives 1536 &lt;&lt; 16 plus 63488.
	/// </summary>
	private int PackPositionToInt(float positionX, float positionY)
	{
		int packedPosition = 0;

		short packedPosX = (short)(positionX*1024f);
		short packedPosY = (short)(positionY*1024f);
		packedPosition = packedPosX << 16;
		packedPosition += (ushort)packedPosY;
		// 1 unit = 1 meter * 1024; shift value by 16 bits to the left and fill with packedPosY
		
		return packedPosition;
	}

	/// <summary>
	/// An arithmetic right shift recovers the signed high half, and shifting left then right
	/// sign-extends the low half. For the example above this yields 1536 and -2048, so (1.5, -2).
	/// </summary>
	private Vector2 UnpackPositionFromInt(int position)
	{
		Vector2 unpackedPosition = new Vector2();
		short posX = (short)(position >> 16);
		short posY = (short)(position << 16 >> 16);
		unpackedPosition.x = posX / 1024f;
		unpackedPosition.y = posY / 1024f;
		return unpackedPosition;
	}

	/// <summary>
	/// Maps 0–360 degrees onto 256 steps of about 1.41 degrees, truncating: 90 becomes 64 and 359
	/// becomes 255.
	/// </summary>
	private byte PackYawRotationToByte(float yaw)
	{
		return (byte)(yaw * 256f / 360f);
	}

	/// <summary>
	/// Reverses the packing, so 64 gives 90 and 255 gives about 358.6. The remainder lost by
	/// truncation is not restored.
	/// </summary>
	private float UnpackYawRotationFromByte(byte yawByte)
	{
		return yawByte * 360f / 256f;
	}

	private void AddToStateBuffer(State state)
	{
		_stateBuffer[_stateBufferTail] = state;
		_stateBufferHead = _stateBufferTail;
		_stateBufferTail = (_stateBufferTail + 1) % BUFFER_SIZE;	
	}

	/// <summary>
	/// Takes this step's displacement in the XZ plane and finds its heading relative to the facing
	/// direction. That angle becomes a sideways (sin) and forward (cos) pair. Example: moving
	/// straight ahead gives angle 0 and (0, 1), and moving straight backward gives 180 and (0, -1).
	/// </summary>
	private void CalculateAnimationVector()
	{
		Vector2 deltaPos = new Vector2(transform.localPosition.x - lastPosition.x, transform.localPosition.z - lastPosition.y);

		float animAngle = 0f;
		bool idle = false;

		animAngle = Mathf.DeltaAngle((Mathf.Atan2(deltaPos.y, deltaPos.x) * Mathf.Rad2Deg), (Mathf.Atan2(transform.forward.z, transform.forward.x) * Mathf.Rad2Deg));

		float xMoveInputAnim = Mathf.Sin(Mathf.Deg2Rad * animAngle);
        float yMoveInputAnim = Mathf.Cos(Mathf.Deg2Rad * animAngle);

		// Negates the sideways component whenever the motion has a backward part (cos below zero).
		if (yMoveInputAnim < 0f)
        {
            xMoveInputAnim = -xMoveInputAnim;
        }

		// Only an exactly zero displacement counts as idle, so any drift, such as from the easing
		// branch, counts as moving.
		if (deltaPos == Vector2.zero)
		{
			idle = true;
		}

		Vector2 animVector = new Vector2(xMoveInputAnim, yMoveInputAnim);

		_playerAnimations.DoMovementAnimation(animVector, idle);
		if(_playerAnimations._animateEyes)
		{
			_playerAnimations.DoEyesAnimation();
		}

        // Stored after animating so that the next call measures displacement since this step.
        lastPosition = new Vector2(transform.localPosition.x, transform.localPosition.z);
	}


	private void PrintOutBuffer()
	{
		Debug.Log(string.Empty);
		Debug.Log(_stateBufferHead + ", " + interpolatedTick);
		for(int i = 0; i < BUFFER_SIZE; i++)
		{
			Debug.Log(_stateBuffer[i].tick + " - (" + _stateBuffer[i].posX + ", " + _stateBuffer[i].posY + ")");
		}
		Debug.Log(string.Empty);
	}

	private void PrintOutCounters()
	{
		Debug.Log(string.Empty);
		Debug.Log("seconds: " + (Time.time - startTime));
		Debug.Log("SC: " + serializeCount + ", FUC: " + fixedUpdateCount + ", UC: " + updateCount);
		Debug.Log("sendR: " + PhotonNetwork.sendRate + ", sendRS: " + PhotonNetwork.sendRateOnSerialize + ", FR: " + Application.targetFrameRate);
		Debug.Log(string.Empty);
	}
}
