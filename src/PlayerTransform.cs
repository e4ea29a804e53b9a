using UnityEngine;
using System;

/// <summary>
/// Streams this player's ground position and yaw through Photon and, on remote copies, plays them
/// back about InterpolationDelay seconds in the past.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class PlayerTransform : Photon.MonoBehaviour 
{
	#region MultiplayerPlayerMovement

	private Animator _animatorController; 
	private Vector2 lastPosition;

	private int m_TimestampCount;
	/// <summary>
	/// Newest received state sits at index 0; only the first m_TimestampCount slots hold real data.
	/// </summary>
	private State[] m_BufferedState = new State[20];
	public double InterpolationDelay = 0.15;

	internal struct State
	{
		internal double timestamp;
		internal float posX, posY;
		internal float yaw;
	}

	public void Start()
	{
		_animatorController = gameObject.GetComponent<Animator>();
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			// Send data to server
			float posX = transform.localPosition.x;
			// The network Y field carries world Z; height is not sent and playback pins it to 0.
			float posY = transform.localPosition.z;
			float yaw = transform.eulerAngles.y;
			// Order of the three Serialize calls must match the reading side exactly.
			int timestamp = Environment.TickCount;
			stream.Serialize(ref posX);
			stream.Serialize(ref posY);
			stream.Serialize(ref yaw);
		}
		else
		{
			// Receive data 
			float posX = 0;
			float posY = 0;
			float yaw = 0;

			stream.Serialize(ref posX);
			stream.Serialize(ref posY);
			stream.Serialize(ref yaw);

			// Shift buffer contents, dropping the oldest entry
			for (int i = m_BufferedState.Length - 1; i >= 1; i--)
			{
				// Copying from the end backwards keeps each entry from being overwritten before it
				// moves.
				m_BufferedState[i] = m_BufferedState[i - 1];
			}

			// Save current received state as 0 in buffer
			State state;
			// Photon's send time, not local receive time, so playback lines up with
			// PhotonNetwork.time.
			state.timestamp = info.timestamp;
			state.posX = posX;
			state.posY = posY;
			state.yaw = yaw;
			m_BufferedState[0] = state;

			// Increment state count but never exceed buffer size
			m_TimestampCount = Mathf.Min(m_TimestampCount + 1, m_BufferedState.Length);

			// Check integrity, newest packet first
			for (int i = 0; i < m_TimestampCount - 1; i++)
			{
				// Out-of-order packets are only logged; the buffer is not re-sorted.
				if (m_BufferedState[i].timestamp < m_BufferedState[i + 1].timestamp)
				{
					UnityEngine.Debug.Log("State inconsistent");
				}
			}
		}
	}

	public void FixedUpdate()
	{
		// Only remote copies in a room are driven from the buffer.
		if (photonView.isMine || !PhotonNetwork.inRoom) return;

		// This is the time in the past for which we have to calculate the position.
		double interpolationTime = PhotonNetwork.time - InterpolationDelay;

		// Use interpolation if the newest state is newer than the interpolation time.
		if (m_BufferedState[0].timestamp > interpolationTime)
		{
			// Walks from newest to oldest; the first state at or before interpolationTime is used,
			// or the oldest if none is.
			for (int i = 0; i < m_TimestampCount; i++)
			{
				// Find the state which matches the interpolation time or use last state.
				if (m_BufferedState[i].timestamp <= interpolationTime || i == m_TimestampCount - 1)
				{
					// The state one slot newer than the best playback state.
					State rhs = m_BufferedState[Mathf.Max(i - 1, 0)];
					// The best playback state
					State lhs = m_BufferedState[i];   
					
					// Use the time between the state and our interpolation time.
					double length = rhs.timestamp - lhs.timestamp;
					// Example: lhs at 1.00, rhs at 1.10, interpolationTime 1.05 gives t = 0.5.
					float t = 0.0F;
					
					// if t=0 => lhs is used directly.
					if (length > 0.0001)
						t = (float)((interpolationTime - lhs.timestamp) / length);

					// Linearly interpolate from source to target.
					transform.localPosition = Vector3.Lerp(new Vector3(lhs.posX, 0, lhs.posY), new Vector3(rhs.posX, 0, rhs.posY), t); 
					// Slerp from source to target (slerp is better => always the shortest path)
					transform.localRotation = Quaternion.Slerp(Quaternion.Euler(0, lhs.yaw, 0), Quaternion.Euler(0, rhs.yaw, 0), t);

					// Only one pair is applied per step.
					break;
				}
			}
		}
		// Newest state is older than the interpolation time: move towards it.
		else
		{
			// With no newer data, position eases toward the last known state at 20 times deltaTime
			// per step instead of snapping.
			State state = m_BufferedState[0]; 
			transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(state.posX, 0, state.posY), Time.deltaTime * 20.0F);
			transform.localRotation = Quaternion.Euler( 0, state.yaw, 0 ); // No extrapolation for rotation
		}

		// Per-step movement delta, not an absolute position.
		Vector2 movementDelta = new Vector2(transform.localPosition.x - lastPosition.x, transform.localPosition.z - lastPosition.y);
		float lookAngle = 0;

		if (movementDelta != Vector2.zero)
		{
			// Signed angle between movement direction and facing, used to pick the walk blend
			// direction.
			lookAngle = Mathf.DeltaAngle(Mathf.Atan2(movementDelta.y, movementDelta.x) * Mathf.Rad2Deg, Mathf.Atan2(transform.forward.z, transform.forward.x) * Mathf.Rad2Deg);
			float s = Mathf.Sin(lookAngle * Mathf.Deg2Rad);
			float c = Mathf.Cos(lookAngle * Mathf.Deg2Rad);

			// Flipping X when moving backwards keeps strafing direction consistent with the
			// facing.
			if(c < 0)
				s = -s;

			this._animatorController.SetFloat("X",s);
			this._animatorController.SetFloat("Y",c);
			this._animatorController.SetBool("isIdle",false);
		}
		else
		{
			this._animatorController.SetFloat("X",0);
			this._animatorController.SetFloat("Y",0);
			this._animatorController.SetBool("isIdle",true);
		}

		// Stored after the move so the next step measures only its own displacement.
		lastPosition = new Vector2(transform.localPosition.x, transform.localPosition.z);
	}

	#endregion MultiplayerPlayerMovement
}
