using UnityEngine;

public abstract class IPlayerInput : MonoBehaviour {

	/// <summary>
	/// Default does nothing; input sources that poll each frame override it.
	/// </summary>
	public virtual void DoUpdate()
	{
		return;
	}

	public abstract bool isAimActive { //whether input button is pressed (keyboard mode: mouse button, mobile mode: make an imput on the canvas, controller mode: ???)
		get;
	}
	
	public abstract bool isAiming { //whether input button is pressed or there is an input vetor in the correct direction
		get;
	}

	public abstract Vector2 aimingVector {
		get;
	}
	
	public abstract Vector2 movementVector {
		get;
	}

	public abstract Vector2 basicActionVector {
		get;
	}
	
	public abstract Vector2 specialActionVector {
		get;
	}

	public abstract int currentAbility {
		get;
	}

	public abstract bool drawAimer {
		get;
	}

	public abstract bool doBasicAction {
		get;
	}

	public abstract bool doSpecialAction {
		get;
	}
	
	public abstract bool doPowerupAction {
		get;
	}
	
	/// <summary>
	/// Called after each fixed step has used the one-shot action flags, so each press fires only
	/// once.
	/// </summary>
	public abstract void DoResetPlayerInput();
}
