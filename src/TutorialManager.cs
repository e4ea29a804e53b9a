/*
 * Runs the single-player tutorial as a chain of steps. Each step is a coroutine named after a
 * TutorialState value, started by SetTutorialState. Each coroutine loops while
 * currentTutorialState still equals its own step, polling flags that outside objects set through
 * ReachedMoveToObjective, DestroyedTargetDummyObjective and PickedUpPowerupBox. When a step calls
 * SetTutorialState, the next coroutine starts, and the current one leaves its loop on its next
 * resume to run its cleanup. Update keeps the guide arrow aimed at arrowTargetPosition, and
 * FixedUpdate supplies the frame counter that player input and abilities read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Photon;

public class TutorialManager : PunBehaviour, IGameManager {
	/// <summary>
	/// Values are listed in the order the tutorial plays them. Each name plus "State" must match a
	/// coroutine method here, because SetTutorialState starts it by string.
	/// </summary>
	public enum TutorialState {
		Start,
		Movement,
		BasicAbility,
		SecondCheckpoint,
		SpecialAbility,
		Powerup,
		ThirdCheckpoint,
		SlowLoris,
		End
	};

	public Transform tutorialArrow;
	public GameObject tutorialArrowGUI;

	public GameObject targetDummy;
	public GameObject targetSlowLoris;
	public GameObject powerupBox;

	public GameObject moveToObjective;
	/// <summary>
	/// The three objective flags are set by ReachedMoveToObjective, and only the matching state's
	/// coroutine clears them.
	/// </summary>
	bool movementObjectiveReached = false;

	public GameObject moveToObjective2;
	bool movementObjective2Reached = false;

	public GameObject moveToObjective3;
	bool movementObjective3Reached = false;

	bool targetDummyDestroyed = false;

	bool ability01Selected = false;
	bool ability02Selected = false;

	bool powerupPickedup = false;

	/// <summary>
	/// Where the player is held or returned to during the ability steps. From the second checkpoint
	/// onward its y is forced to 0.
	/// </summary>
	Vector3 checkpointPosition = Vector3.zero;
	/// <summary>
	/// The point Update turns the arrow toward each frame; each step reassigns it.
	/// </summary>
	Vector3 arrowTargetPosition = Vector3.zero;

	PlayerController tutorialPlayer;

	static TutorialManager _instance;

	public static TutorialManager instance
	{
    	get {
           // Looks the component up in the scene on first access and caches it. It stays null if
           // no TutorialManager exists.
           if (_instance == null) {
               _instance = GameObject.FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
           }
           return _instance;
       	}
   	}

   	FFNetworkManager networkManager;

	[HideInInspector]
	public int localFrame;
	public int serverFrame;

	public TutorialState currentTutorialState = TutorialState.Start;

	private TutorialManager() {}

    public int getLocalFrame()
	{
	    return localFrame;
	}

    public int getServerFrame()
	{
        return serverFrame;
    }

	public void SetTutorialState(TutorialState state) {
		Debug.Log("current state: " + state.ToString());

		currentTutorialState = state;

		// StartCoroutine runs the new coroutine up to its first yield before returning. So any
		// code after a SetTutorialState call inside another step runs after the new step's opening
		// lines.
		StartCoroutine(state.ToString() + "State");
	}

	public IEnumerator StartState() {
		Debug.Log("start state, spawn players");
		
		// This sets tutorialPlayer before StartState first yields. Start calls this step, so the
		// player exists before Update, which dereferences it, first runs.
		SpawnTutorialPlayer();
		tutorialPlayer.GetComponent<PlayerInput>().BlockControls(false,true,true,false);
		
		for (int i = 0; i< 2; i++) yield return null;

		SetTutorialState(TutorialState.Movement);

		// The state is already Movement by this point, so this loop body never runs and the
		// coroutine ends.
		while (currentTutorialState == TutorialState.Start) {

			yield return null;

		}

		yield break;
	}

	public IEnumerator MovementState() {
		// Waits two frames before showing the movement GUI.
		for (int i = 0; i< 2; i++) yield return null;
		TutorialGUI.instance.SetGUIState(TutorialGUI.GUIState.Movement);

		moveToObjective.SetActive(true);
		moveToObjective.transform.position = new Vector3(-1.39f, 0.5f, -5.32f);

		arrowTargetPosition = moveToObjective.transform.position;

		// The arrow appears six frames after its target is set.
		for (int i = 0; i< 6; i++) yield return null;

		tutorialArrow.gameObject.SetActive(true);

		while (currentTutorialState == TutorialState.Movement) {
			if (movementObjectiveReached) {
				movementObjectiveReached = false;

				checkpointPosition = tutorialPlayer.transform.position;

				SetTutorialState(TutorialState.BasicAbility);
				tutorialPlayer.transform.position = checkpointPosition;
				tutorialPlayer.GetComponent<PlayerInput>().BlockControls(true, false, true, false);
				tutorialPlayer.GetComponent<PlayerInput>().ResetBasicAbilityControls();
			}

			yield return null;
		}

		// This runs on the first resume after the state changes, while the next step is still in
		// its opening wait.
		moveToObjective.SetActive(false);
		tutorialArrow.gameObject.SetActive(false);

		yield break;
	}

	public IEnumerator BasicAbilityState() {
		// Holds the player at the checkpoint for two frames before the step begins.
		for (int i = 0; i< 2; i++) {
			tutorialPlayer.transform.position = checkpointPosition;

			yield return null;
		}

		TutorialGUI.instance.SetGUIState(TutorialGUI.GUIState.BasicAbility);

		targetDummy.transform.position = new Vector3(-3.16f, 0, -6.69f);
		targetDummy.SetActive(true);

		targetDummy.GetComponent<TargetDummyObjective>().ResetDummy(new List<int> {10,20,30,40});

		PlayerInputTutorial playerInput = tutorialPlayer.GetComponent<PlayerInputTutorial>();
		float timer = 0;

		while (currentTutorialState == TutorialState.BasicAbility) {

			if (targetDummyDestroyed) {
				targetDummyDestroyed = false;

				SetTutorialState(TutorialState.SecondCheckpoint);
				
			}

			// Counts seconds only while the basic ability is on cooldown, that is after it has
			// been used. The timer is not reset by the ability coming back off cooldown.
			if (!tutorialPlayer.GetComponent<PlayerAbilities>()._basicAbility.isOffCooldown) {
				timer += Time.deltaTime;
			}

			// At about 60 fps the timer passes 0.5 s after roughly 30 cooldown frames; if the
			// dummy is still alive, the blackout effect starts once.
			if (timer > .5f && targetDummy.GetComponent<TargetDummyObjective>().GetHealth() > 0) {

				if (!BlackOutEffectGUI.Instance.enabled) {
					BlackOutEffectGUI.Instance.enabled = true;
					BlackOutEffectGUI.Instance.Activate(1.1f);
				}

				
				// After 0.8 s the ability's trigger frame is set to −100, the player is sent back
				// to the checkpoint at y = 0, the timer restarts, and alternate text 1 is shown.
				if (timer > 0.8f) {
					tutorialPlayer.GetComponent<PlayerAbilities>()._basicAbility.triggerFrame = -100;
					tutorialPlayer.transform.position = new Vector3(checkpointPosition.x,0,checkpointPosition.z);
					timer = 0;

					TutorialGUI.instance.SetAltText(1);
				}

			}

			// More than one click shows the no-tapping message, and the count is clamped back to
			// 1.
			if (playerInput.clickCount > 1) {
				TutorialGUI.instance.ShowNoTappingMessage(1);
				playerInput.clickCount = 1;
			}

			yield return null;
		}

		// Cleanup runs once the state has moved on. It hides the dummy, changes the control
		// blocking, and unsubscribes the ability handlers.
		targetDummy.SetActive(false);


		tutorialPlayer.GetComponent<PlayerInput>().BlockControls(false, false, true, false);
		tutorialPlayer.GetComponent<PlayerInput>().ResetBasicAbilityControls();
		UnsubscribeEvents();
		
		yield break;
	}

	public IEnumerator SecondCheckpointState() {
		// Waits ten frames, which gives BasicAbilityState time to run its cleanup first.
		for (int i = 0; i< 10; i++) yield return null;

		TutorialGUI.instance.SetGUIState(TutorialGUI.GUIState.SecondCheckpoint);

		moveToObjective2.SetActive(true);
		moveToObjective2.transform.position = new Vector3(-2.21f, .5f, -1.97f);

		arrowTargetPosition = moveToObjective2.transform.position;

		for (int i = 0; i< 6; i++) yield return null;

		tutorialArrow.gameObject.SetActive(true);

		while (currentTutorialState == TutorialState.SecondCheckpoint) {
			if (movementObjective2Reached) {

				// Controls are changed before the state switch, so SpecialAbilityState starts with
				// them already set.
				tutorialPlayer.GetComponent<PlayerInput>().BlockControls(true, true, false, false);
				movementObjective2Reached = false;

				// The checkpoint is stored at ground level (y = 0), unlike the Movement step,
				// which keeps the player's full position.
				checkpointPosition = new Vector3(tutorialPlayer.transform.position.x, 0, tutorialPlayer.transform.position.z);

				SetTutorialState(TutorialState.SpecialAbility);
			}

			yield return null;
		}

		moveToObjective2.SetActive(false);
		tutorialArrow.gameObject.SetActive(false);

		yield break;
	}

	public IEnumerator SpecialAbilityState() {
		// Pins the player to the checkpoint for twelve frames before the step sets up.
		for (int i = 0; i< 12; i++) {
			tutorialPlayer.transform.position = checkpointPosition;

			yield return null;
		}

		TutorialGUI.instance.SetGUIState(TutorialGUI.GUIState.SpecialAbility);

		PlayerInputTutorial playerInput = tutorialPlayer.GetComponent<PlayerInputTutorial>();
		float timer = 0;

		tutorialPlayer.GetComponent<PlayerInput>().ResetBasicAbilityControls();
		tutorialPlayer.GetComponent<PlayerInput>().ResetSpecialAbilityControls();
		// Re-adds the ability handlers that BasicAbilityState removed, so PressedAbility01 can
		// register here.
		SubscribeEvents();
		
		targetDummy.transform.position = new Vector3(-1.61f, 0, -4.07f);
		targetDummy.SetActive(true);

		targetDummy.GetComponent<TargetDummyObjective>().ResetDummy(new List<int> {11,21,31,41});

		timer = 0;

		while (currentTutorialState == TutorialState.SpecialAbility) {

			if (targetDummyDestroyed) {
				targetDummyDestroyed = false;

				SetTutorialState(TutorialState.Powerup);
				
			}

			// Same timing rule as the basic step, but tied to the special ability's cooldown, with
			// alternate text 2.
			if (!tutorialPlayer.GetComponent<PlayerAbilities>()._specialAbility.isOffCooldown) {
				timer += Time.deltaTime;
			}

			if (timer > .5f && targetDummy.GetComponent<TargetDummyObjective>().GetHealth() > 0) {

				if (!BlackOutEffectGUI.Instance.enabled) {
					BlackOutEffectGUI.Instance.enabled = true;
					BlackOutEffectGUI.Instance.Activate(1.1f);
				}

				
				if (timer > 0.8f) {
					tutorialPlayer.GetComponent<PlayerAbilities>()._specialAbility.triggerFrame = -100;
					tutorialPlayer.transform.position = new Vector3(checkpointPosition.x,0,checkpointPosition.z);
					timer = 0;

					TutorialGUI.instance.SetAltText(2);
				}

			}

			if (playerInput.clickCount > 1) {
				TutorialGUI.instance.ShowNoTappingMessage(2);
				playerInput.clickCount = 1;
			}

			yield return null;
		}

		targetDummy.SetActive(false);

		tutorialPlayer.GetComponent<PlayerInput>().BlockControls(false, false, false, false);
		tutorialPlayer.GetComponent<PlayerInput>().ResetBasicAbilityControls();
		UnsubscribeEvents();
		
		yield break;
	}

	public IEnumerator PowerupState() {
		// After a twelve-frame wait the handlers are subscribed again, so PressedAbility02 can
		// react during this step.
		for (int i = 0; i< 12; i++) yield return null;

		TutorialGUI.instance.SetGUIState(TutorialGUI.GUIState.PowerupPickup);
		SubscribeEvents();

		powerupBox.transform.position = new Vector3(-5.57f, .82f, 7.01f);
		powerupBox.SetActive(true);
		arrowTargetPosition = powerupBox.transform.position;
	
		for (int i = 0; i< 6; i++) yield return null;

		tutorialArrow.gameObject.SetActive(true);

		float powerupTimer = 0;
		float timer = 0;
		PlayerAbilities playerAbilities = tutorialPlayer.GetComponent<PlayerAbilities>();

		while (currentTutorialState == TutorialState.Powerup) {

			// On pickup the GUI switches, and the dummy is reset with no list and placed as the
			// new arrow target. The timeout timer restarts.
			if (powerupPickedup) {
				powerupPickedup = false;

				tutorialPlayer.GetComponent<PlayerInput>().BlockControls(false, true, true, false);
				
				TutorialGUI.instance.SetGUIState(TutorialGUI.GUIState.Powerup);

				targetDummy.transform.position = new Vector3(-4.75f, 0, 4.07f);
				targetDummy.SetActive(true);
				targetDummy.GetComponent<TargetDummyObjective>().ResetDummy();

				arrowTargetPosition = targetDummy.transform.position;

				timer = 0;
			}

			// The arrow is hidden right away; the loop ends on the next resume.
			if (targetDummyDestroyed) {
				targetDummyDestroyed = false;

				SetTutorialState(TutorialState.ThirdCheckpoint);
				
				tutorialArrow.gameObject.SetActive(false);
				
			}

			//set respawn of powerupBox when not active
			if (!powerupBox.gameObject.activeSelf) {
				// Once the box has been inactive for more than 2 seconds, for example after being
				// picked up, it is switched back on.
				powerupTimer += Time.deltaTime;

				if (powerupTimer > 2) {
					powerupTimer = 0;

					powerupBox.SetActive(true);
				}
			}

			//check for timeout of powerup usage
			if (playerAbilities.currentPowerup == -1) {

				// While currentPowerup is −1 the timer grows. After 0.5 s, if the dummy still has
				// health, the arrow points back at the box.
				timer += Time.deltaTime;

				if (timer > .5f && targetDummy.GetComponent<TargetDummyObjective>().GetHealth() > 0) {
					arrowTargetPosition = powerupBox.transform.position;
				}
			}

			yield return null;
		}
		
		// Cleanup happens after the state moves to ThirdCheckpoint; it also unsubscribes the
		// ability handlers.
		targetDummy.SetActive(false);
		tutorialPlayer.GetComponent<PlayerInput>().BlockControls(false, false, false, false);
		tutorialPlayer.GetComponent<PlayerInput>().ResetBasicAbilityControls();
		tutorialPlayer.GetComponent<PlayerInput>().ResetSpecialAbilityControls();
		
		UnsubscribeEvents();
		
		yield break;
	}

	public IEnumerator ThirdCheckpointState() {
		// Waits ten frames, which lets PowerupState run its cleanup first.
		for (int i = 0; i< 10; i++) yield return null;

		TutorialGUI.instance.SetGUIState(TutorialGUI.GUIState.ThirdCheckpoint);

		moveToObjective3.SetActive(true);
		moveToObjective3.transform.position = new Vector3(.94f, .5f, 4.69f);

		arrowTargetPosition = moveToObjective3.transform.position;

		for (int i = 0; i< 6; i++) yield return null;

		tutorialArrow.gameObject.SetActive(true);

		while (currentTutorialState == TutorialState.ThirdCheckpoint) {
			if (movementObjective3Reached) {
				movementObjective3Reached = false;
				
				tutorialArrow.gameObject.SetActive(false);

				SetTutorialState(TutorialState.SlowLoris);
			}

			yield return null;
		}

		// The arrow is already hidden by the time the loop ends, so only the objective is switched
		// off here.
		moveToObjective3.SetActive(false);

		yield break;
	}

	public IEnumerator SlowLorisState() {
		for (int i = 0; i< 12; i++) yield return null;

		TutorialGUI.instance.SetGUIState(TutorialGUI.GUIState.SlowLoris);

		// Clears any leftover destroy flag, so only a kill during this step ends it.
		targetDummyDestroyed = false;

		targetSlowLoris.SetActive(true);
		targetSlowLoris.GetComponent<TargetDummyObjective>().ResetDummy( new List<int> {10,20,21,30,40});

		arrowTargetPosition = targetSlowLoris.transform.position;

		for (int i = 0; i< 6; i++) yield return null;
		tutorialArrow.gameObject.SetActive(true);

		while (currentTutorialState == TutorialState.SlowLoris) {
			if (targetDummyDestroyed) {

				//turn off movement of slowloris and animate him dying
				targetSlowLoris.GetComponent<SlowLorisMovement>().enabled = false;


				// Movement of the target is turned off before the flag is cleared and the state
				// set to End.
				targetDummyDestroyed = false;
				
				tutorialArrow.gameObject.SetActive(false);

				SetTutorialState(TutorialState.End);
			}


			yield return null;
		}




		//run death anim
		Animator anim = targetSlowLoris.transform.Find("_MageAnimator").GetComponent<Animator>();
		// Fires the death trigger and also plays "death01" on layer 0 directly.
		anim.SetTrigger("DeathTrigger");
		anim.Play("death01", 0);
		float defaultY = 0;
		Transform meshObject = targetSlowLoris.transform.Find("_MageAnimator/slowloris");
		Renderer rend = targetSlowLoris.transform.Find("_MageAnimator/slowloris/slow_loris").GetComponent<SkinnedMeshRenderer>();
		if (defaultY == 0) {
			defaultY = meshObject.localPosition.y;
		}
		float bodyY = 0;
		// Runs 118 physics steps. At step 80 it spawns the pooled object from SpawnSystem at the
		// target's position. Steps 70 to 109 sink the mesh and dim it.
		for (int i = 0; i < 118; i++) {
			yield return new WaitForFixedUpdate();
			if (i == 80) {
				//explode ground
				GameObject groundExplosion_instance = SpawnSystem.GetNextObject(1, true);
				groundExplosion_instance.transform.position = targetSlowLoris.transform.position;
			}
			if (i >= 70 && i < 110) {
				// The product is computed as an int and then divided as a float. At i = 70 it is
				// −4/23000, which lifts the mesh slightly. At i = 72 it is 0. At i = 109 it is 37
				// × 41 / 23000 ≈ 0.066, which lowers it.
				bodyY = (i - 72) * (i - 68) / 23000f;
				meshObject.localPosition = new Vector3(meshObject.localPosition.x, meshObject.localPosition.y - bodyY, meshObject.localPosition.z);
				// Brightness falls from about 0.895 at i = 70 (1 − (70/87 − 0.7)) to about 0.447
				// at i = 109.
				rend.material.SetFloat("_Brightness", (1 - (i/87f - .7f)));
			}
		}

		// The target is hidden only after the full animation has run.
		targetSlowLoris.SetActive(false);
		yield break;
	}

	public IEnumerator EndState() {
		TutorialGUI.instance.SetGUIState(TutorialGUI.GUIState.End);

		// Shows the end GUI for 100 frames, then leaves for the main menu.
		for (int i = 0; i< 100; i++) yield return null;

		StopGame();

		while (currentTutorialState == TutorialState.End) yield return null;
		yield break;
	}

    void Awake() {
        localFrame = 0;

		// tutorialArrow must be assigned in the inspector, or this throws.
		tutorialArrow.gameObject.SetActive(false);
    }

    void Start() {
		// Starting the first step here spawns the player before the first Update.
		SetTutorialState(TutorialState.Start);
    }

	void FixedUpdate() {
		localFrame++;
	}
	
    void Update() {
		// The angle on the XZ plane is measured from +X, then 90° is subtracted so that a target
		// straight ahead on +Z gives 0. A target on +X gives −90. The result is applied as a
		// rotation about the arrow's local Z.
		Vector3 vectorToTarget = arrowTargetPosition - tutorialPlayer.transform.position;
		float angle = Mathf.Atan2(vectorToTarget.z, vectorToTarget.x) * Mathf.Rad2Deg - 90;
		Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
		tutorialArrow.localRotation = Quaternion.Euler(0,0,angle);
	}

	public void StopGame() {
		// Disconnects through MainManager first, then loads the "MainMenu" scene.
		MainManager.instance.TutorialDisconect();
		SceneManager.LoadScene("MainMenu");
	}

	/// <summary>
	/// Only logs. The tutorial spawns its own player through SpawnTutorialPlayer.
	/// </summary>
	public void SpawnPlayer(PlayerObject playerObj) {
		Debug.Log("Spawn Player");
	}

	public void ReachedMoveToObjective() {
		// Reaching an objective outside the three checkpoint steps is ignored.
		if (currentTutorialState == TutorialState.Movement) {
			Debug.Log("reached objective");
			movementObjectiveReached = true;
		}
		else if (currentTutorialState == TutorialState.SecondCheckpoint) {
			Debug.Log("reached objective 2");
			movementObjective2Reached = true;
		}
		else if (currentTutorialState == TutorialState.ThirdCheckpoint) {
			Debug.Log("reached objective 3");
			movementObjective3Reached = true;
		}
	}

	public void DestroyedTargetDummyObjective() {
		Debug.Log("dummy destroyed");

		// This stays set until the current step's loop reads it and clears it.
		targetDummyDestroyed = true;
	}

	public bool IsDummyDestroyed() {
		return targetDummyDestroyed;
	}


	public void PickedUpPowerupBox() {
		Debug.Log("powerup pickedup");

		powerupPickedup = true;
		// Sets the flag here for PowerupState and also tells the GUI directly.
		TutorialGUI.instance.powerupPickedup = true;
	}

	void OnEnable () {
        // Hooks getLocalFrame into the static frame callbacks that PlayerInput and Ability use;
        // OnDisable removes them.
        PlayerInput.GetLocalFrameAction += getLocalFrame;
        Ability.GetLocalFrameAction += getLocalFrame;

		SubscribeEvents();
	}

    void OnDisable()
    {
        PlayerInput.GetLocalFrameAction -= getLocalFrame;
        Ability.GetLocalFrameAction -= getLocalFrame;

		UnsubscribeEvents();
	}

	void SubscribeEvents() {
		// Does nothing until the player is spawned. Each successful call adds another copy of each
		// handler, and each UnsubscribeEvents call removes one copy.
		if (tutorialPlayer != null) {
			PlayerInput.Ability01InputAction += PressedAbility01;
			PlayerInput.Ability02InputAction += PressedAbility02;
		}
	}

	void UnsubscribeEvents() {
		if (tutorialPlayer != null)
		{
			PlayerInput.Ability01InputAction -= PressedAbility01;
			PlayerInput.Ability02InputAction -= PressedAbility02;
		}
	}

	void PressedAbility01() {
		Debug.Log("ability 01");

		// Ability 1 only counts during the special ability step.
		if (currentTutorialState == TutorialState.SpecialAbility) {
			ability01Selected = true;
			TutorialGUI.instance.specialAbilitySelected = true;
		}
	} 

	void PressedAbility02() {
		Debug.Log("ability 02");

		// Ability 2 only counts during the powerup step.
		if(currentTutorialState == TutorialState.Powerup) {
			ability02Selected = true;
			TutorialGUI.instance.powerupSelected = true;
		}
	}

	public void SpawnTutorialPlayer() {
		Debug.Log("spawn tutorial player");

		// team, class, skin, helmet and weapon, as GameManager sends them
		int characterClass = (int) GameData.CHARACTER_CLASS.RED_PANDA;
		// The values go in the order team, class, skin, helmet and weapon. Team is 0 and the class
		// is fixed. PlayerPrefs.GetInt returns 0 when the player has saved no choice for that key.
		object[] objData = new object[] { 0, characterClass, PlayerPrefs.GetInt("playerSelectedSkin_" + characterClass), PlayerPrefs.GetInt("playerSelectedHelmet_" + characterClass), PlayerPrefs.GetInt("playerSelectedWeapon_" + characterClass) };

		// Instantiates the tutorial prefab over Photon at a fixed start point in group 0, passing
		// objData as its instantiation data.
		GameObject playerObject = PhotonNetwork.Instantiate("TutorialCharacters/_RedPandaTutorial", new Vector3(4.62f, 0, -5.31f), Quaternion.identity, 0, objData);

		PlayerStatus playerStatus = playerObject.GetComponent<PlayerStatus>();

		tutorialPlayer = playerStatus.GetComponent<PlayerController>();

		// Re-parents the arrow GUI under the player's "PlayerEffects" child and sets it 0.57 units
		// above that child's origin.
		tutorialArrowGUI.transform.parent = tutorialPlayer.transform.Find("PlayerEffects");

		tutorialArrowGUI.transform.localPosition = new Vector3(0,.57f,0);

		SubscribeEvents();
	}

	public void SetTestingTutorialState(int state) {
		// Jumps straight to a step from a test code. Codes 10 to 50 map to Movement, BasicAbility,
		// SpecialAbility, Powerup and End; any other value does nothing.
		switch (state) {
			case 10:
				SetTutorialState(TutorialState.Movement);
				break;
			case 20:
				SetTutorialState(TutorialState.BasicAbility);
				break;
			case 30:
				SetTutorialState(TutorialState.SpecialAbility);
				break;
			case 40:
				SetTutorialState(TutorialState.Powerup);
				break;
			case 50:
				SetTutorialState(TutorialState.End);
				break;
		}
	}
}
