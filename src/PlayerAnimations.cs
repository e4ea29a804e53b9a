/*
 * Converts movement input into the animator parameters X, Y and isIdle, measured relative to the
 * direction the character faces. It can also switch eye texture cells based on an animated bone's
 * height, and it fires the death trigger. DoUpdate is the per-frame entry point, and the class
 * needs PlayerStatus and Animator on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerStatus))]
[RequireComponent(typeof(Animator))]
public class PlayerAnimations : MonoBehaviour 
{
	public bool _animateEyes;
	
	// Serialized.
	[SerializeField]
	public Transform _eyesBone;
	[SerializeField]
	public Renderer _eyesMaterial;

	private Animator _animator; // Cached.
	private PlayerStatus _playerStatus;

	void Awake()
	{
		_animator = gameObject.GetComponent<Animator>(); //Two ways of doing it: Attach manually and with GC, otherwise search for it on awake.
		_playerStatus = gameObject.GetComponent<PlayerStatus>();
	}

	public void DoUpdate(Vector2 movementVector)
	{
		this.MovementAnimationFromMovementVector(movementVector);
		if (_animateEyes)
			DoEyesAnimation();
	}
	
	/*MOVEMENT ANIMATION*/
	private void MovementAnimationFromMovementVector(Vector2 movementInput)
	{
		float x = 0f;
		float y = 0f;
		bool isIdle = true;
		
		// A dead player reports zeros and idle. So does a player in knockback, action-stopped, or
		// with zero input, because all of them skip the branch below.
		if (_playerStatus.isDead)
		{
			//do nothing
		}
		else if (!(_playerStatus.isKnockback) && !(_playerStatus.isActionStop) && movementInput!=Vector2.zero)
		{
			//sprite orientation
			float playerAngle = Mathf.DeltaAngle( Mathf.Atan2(movementInput.y, movementInput.x)*Mathf.Rad2Deg, Mathf.Atan2(transform.forward.z,transform.forward.x)*Mathf.Rad2Deg );
			
			// playerAngle is the facing angle minus the movement angle. Example facing +x with
			// input (0.5, 0.5): DeltaAngle(45, 0) is -45, so x = -0.707 and y = 0.707, and after
			// scaling by the magnitude 0.707 they become -0.5 and 0.5.
			x = Mathf.Sin(playerAngle*Mathf.Deg2Rad);
			y = Mathf.Cos(playerAngle*Mathf.Deg2Rad);
			
			if (y<0)
				x = -x;
			
			// Clamping the magnitude to 1 keeps X and Y within unit length even for input longer
			// than 1.
			x *= Mathf.Clamp(movementInput.magnitude, 0, 1f);
			y *= Mathf.Clamp(movementInput.magnitude, 0, 1f);
			
			isIdle = false;
		}
		
		DoMovementAnimation(new Vector2(x, y), isIdle);
	}
	
	public void DoMovementAnimation(Vector2 movementAnimationVector, bool isIdle)
	{
		//sprite orientation
		_animator.SetFloat("X", movementAnimationVector.x);
		_animator.SetFloat("Y", movementAnimationVector.y);
		_animator.SetBool("isIdle", isIdle);
	}

	public void DoEyesAnimation()
	{
		// Each test matches a 0.04-wide band around 0.1, 0.2 and so on up to 0.9, and picks a cell
		// of a 3 by 3 grid in steps of 0.328. A height between bands keeps the last offset.
		// Reading .material gives this renderer its own material instance.
		if (_eyesBone.localPosition.y >= 0.08f && _eyesBone.localPosition.y < 0.12f)
			_eyesMaterial.material.mainTextureOffset = new Vector2(0f,0f);
		if (_eyesBone.localPosition.y >= 0.18f && _eyesBone.localPosition.y < 0.22f)
			_eyesMaterial.material.mainTextureOffset = new Vector2(0.328f,0f);
		if (_eyesBone.localPosition.y >= 0.28f && _eyesBone.localPosition.y < 0.32f)
			_eyesMaterial.material.mainTextureOffset = new Vector2(0.656f,0f);
		if (_eyesBone.localPosition.y >= 0.38f && _eyesBone.localPosition.y < 0.42f)
			_eyesMaterial.material.mainTextureOffset = new Vector2(0f,-0.328f);
		
		if (_eyesBone.localPosition.y >= 0.48f && _eyesBone.localPosition.y < 0.52f)
			_eyesMaterial.material.mainTextureOffset = new Vector2(0.328f,-0.328f);
		if (_eyesBone.localPosition.y >= 0.58f && _eyesBone.localPosition.y < 0.62f)
			_eyesMaterial.material.mainTextureOffset = new Vector2(0.656f,-0.328f);
		
		if (_eyesBone.localPosition.y >= 0.68f && _eyesBone.localPosition.y < 0.72f)
			_eyesMaterial.material.mainTextureOffset = new Vector2(0f,-0.656f);
		if (_eyesBone.localPosition.y >= 0.78f && _eyesBone.localPosition.y < 0.82f)
			_eyesMaterial.material.mainTextureOffset = new Vector2(0.328f, -0.656f);
		if (_eyesBone.localPosition.y >= 0.88f && _eyesBone.localPosition.y < 0.92f)
			_eyesMaterial.material.mainTextureOffset = new Vector2(0.656f, -0.656f);
	}

	public void DoDeathAnimation()
	{
		_animator.SetTrigger("DeathTrigger");
	}
}
