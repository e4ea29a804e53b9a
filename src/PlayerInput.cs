/*
 * Turns touch or mouse-and-keyboard input into movement, aiming and ability triggers that other
 * player code reads through the IPlayerInput properties. DoUpdate runs only the touch path. That
 * path claims each new finger for one control by screen zone, then tracks it by finger id until it
 * lifts. Static events let a GUI supply control centers, sizes and the frame count, and follow and
 * redraw the on-screen controls. An ability fires on release, and its do flag stays set until
 * DoResetPlayerInput clears it.
 */
using UnityEngine;

public class PlayerInput : IPlayerInput
{
    /// <summary>
    /// The touch path invokes this directly whenever an ability finger is claimed or held, so a
    /// handler must be attached before touch input is processed.
    /// </summary>
    public static event GetLocalFrameDelegate GetLocalFrameAction;

    /// <summary>
    /// The handler must return at least nine values, in the layout read by Awake.
    /// </summary>
    public static event GetGUIInitializationValuesDelegate GetGUIInitializationValuesAction;
    public static event GetGUIMovementCenterDelegate GetGUIMovementCenterAction;
    public static event GetGUIBasicCenterDelegate GetGUIBasicCenterAction;
    public static event GetGUISpecialCenterDelegate GetGUISpecialCenterAction;
    public static event GUIFolowInputDelegate GUIFolowInputAction;
    public static event GUIUnfolowInputDelegate GUIUnfolowInputAction;
    public static event GUIUpdateInputDelegate GUIUpdateInputAction;

    public static event MovementInputHandler MovementInputAction;
    public static event AimingInputHandler AimingInputAction;
    public static event Ability01InputHandler Ability01InputAction;
    public static event Ability02InputHandler Ability02InputAction;


    protected Vector2 _GUIability01Center;
    protected Vector2 _GUIability02Center;

    protected float _GUIability01Radius;
    protected float _GUIability02Radius;
    protected float _GUImovementRadius;
    protected float _GUIaimingRadius;

    protected float _canvasScale;

    protected Vector2 _movementVector;
    protected Vector2 _aimingVector;

    protected bool _isAiming;
    protected bool _drawAimer;
    protected bool _isAimActive;

    protected bool _doBasicAction;
    protected Vector2 _basicActionVector;

    protected bool _doSpecialAction;
    protected Vector2 _specialActionVector;

    protected bool _doPowerupAction;

    protected int _currentAbility;

    /// <summary>
    /// Indexed 0 movement, 1 basic, 2 special, 3 powerup, matching the argument order of
    /// BlockControls.
    /// </summary>
    protected bool[] _blockedControls = new bool[4];
    protected Touch currentTouch;

    /// <summary>
    /// Each pairs the finger id that owns a control with the anchor its drag is measured from;
    /// fingerId -1 means unclaimed, since touch finger ids are never negative.
    /// </summary>
    protected MyTouch movementFirstTouch = new MyTouch();
    protected MyTouch basicAbilityFirstTouch = new MyTouch();
    protected MyTouch specialAbilityFirstTouch = new MyTouch();

    /// <summary>
    /// Last non-zero movement or aimed direction; it is the fallback direction for an ability
    /// released while standing still without aiming.
    /// </summary>
    protected Vector2 lastInputVector;
    /// <summary>
    /// Frame value from when an ability finger was last claimed, or on PC the last frame with
    /// non-zero aim; it times the hold before aim activates and how long aiming lingers.
    /// </summary>
    protected int lastAimFrame;

    public float aimingTime = 1;

    /// <summary>
    /// Converts aimingTime seconds into whole fixed steps by truncation: 1 s at a 0.02 s fixed
    /// timestep gives 50.
    /// </summary>
    public float aimingTimeFrames
    {
        get
        {
            return (int)(aimingTime / Time.fixedDeltaTime);
        }
    }

    protected class MyTouch
    {
        public Vector2 position;
        public int fingerId;

        public MyTouch()
        {
            position = Vector2.zero;
            fingerId = -1;
        }
    }

    public override Vector2 movementVector
    {
        get
        {
            return (_movementVector);
        }
    }

    public override Vector2 aimingVector
    {
        get
        {
            return (_aimingVector);
        }
    }

    public override bool isAiming
    {
        get
        {
            return (_isAiming);
        }
    }

    public override bool drawAimer
    {
        get
        {
            return (_drawAimer);
        }
    }

    public override bool isAimActive
    {
        get
        {
            return (_isAimActive);
        }
    }

    public override bool doBasicAction
    {
        get
        {
            return (_doBasicAction);
        }
    }

    public override Vector2 basicActionVector
    {
        get
        {
            return (_basicActionVector);
        }
    }

    public override bool doSpecialAction
    {
        get
        {
            return (_doSpecialAction);
        }
    }

    public override Vector2 specialActionVector
    {
        get
        {
            return (_specialActionVector);
        }
    }

    public override bool doPowerupAction
    {
        get
        {
            return (_doPowerupAction);
        }
    }

    public override int currentAbility
    {
        get
        {
            return (_currentAbility);
        }
    }

    protected void Awake()
    {
        // Layout: 0 canvas scale, 1–2 ability01 center, 3 its size, 4–5 ability02 center, 6 its
        // size, 7 movement size, 8 aiming size. Each size is multiplied by the scale and halved
        // into a radius, except aiming, which takes 0.65 of the scaled size; size 200 at scale 1.5
        // gives 150, or 195 for aiming. With no handler every value, and so every radius, is zero.
        float[] values = new float[9];

        if (GetGUIInitializationValuesAction != null)
        {
            values = GetGUIInitializationValuesAction();
        }
        else
        {
            values = new float[9];
        }

        _canvasScale = values[0];

        _GUIability01Center = new Vector2(values[1], values[2]);
        _GUIability01Radius = (values[3] * _canvasScale) / 2;
        
        _GUIability02Center = new Vector2(values[4], values[5]);
        _GUIability02Radius = (values[6] * _canvasScale) / 2;

        _GUImovementRadius = (values[7] * _canvasScale) / 2;
        _GUIaimingRadius = (values[8] * _canvasScale) * 0.65f;
    }

    public override void DoUpdate()
    {
        PoolInputTouch();
    }

    /// <summary>
    /// Used when an ability finger lifts after aim became active: the drag vector, length 0 to 1,
    /// becomes the action vector of ability 0 or 1, and its direction is kept as lastInputVector.
    /// </summary>
    protected virtual void AimActive(int currentAbility)
    {
        switch (currentAbility)
        {
            case 0:
                _basicActionVector = _aimingVector;
                break;
            case 1:
                _specialActionVector = _aimingVector;
                break;
            default:
                break;
        }

        lastInputVector = _aimingVector.normalized;
    }

    /// <summary>
    /// Handles a quick tap that never activated aim: the ability goes along the current movement,
    /// or along lastInputVector when standing still. _movementVector is zeroed at the start of each
    /// touch pass, so it holds movement only if the movement finger came earlier in the same pass.
    /// </summary>
    protected virtual void AimNotActive(int currentAbility)
    {
        if (_movementVector == Vector2.zero)
        {
            switch (currentAbility)
            {
                case 0:
                    _basicActionVector = lastInputVector;
                    break;
                case 1:
                    _specialActionVector = lastInputVector;
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (currentAbility)
            {
                case 0:
                    _basicActionVector = _movementVector;
                    break;
                case 1:
                    _specialActionVector = _movementVector;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// PC path: movement comes from the Horizontal and Vertical axes. Aim is the mouse offset from
    /// screen center, divided by screen width and multiplied by 5, so 100 px right of center on a
    /// 1000 px wide screen gives (0.5, 0). Aim always counts as active.
    /// </summary>
    protected virtual void PoolInputPC()
    {
        _movementVector = Vector2.zero;
        _aimingVector = Vector2.zero;
        _isAimActive = true;

        _movementVector.x = Input.GetAxis("Horizontal");
        _movementVector.y = Input.GetAxis("Vertical");
        // Normalize makes any non-zero axis input full length; zero input stays zero.
        _movementVector.Normalize();

        _aimingVector = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - new Vector2(Screen.width / 2, Screen.height / 2);
        _aimingVector = _aimingVector / Screen.width * 5.0f;

        if (Input.GetMouseButtonDown(0))
        {
            _drawAimer = true;
        }

        // While an earlier basic action is still pending, the mouse is ignored for it; the release
        // frame sets the flag and captures the aim vector in the same pass.
        if (!_doBasicAction)
        {
            if (Input.GetMouseButtonDown(0))
            {
                _currentAbility = 0;
            }

            if (Input.GetMouseButtonUp(0))
            {
                _doBasicAction = true;
                _drawAimer = false;
            }

            if (_doBasicAction)
            {
                _basicActionVector = _aimingVector;
            }
        }

        if (!_doSpecialAction)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                _currentAbility = 1;
            }

            if (Input.GetKeyUp(KeyCode.Alpha1))
            {
                _doSpecialAction = true;
                _drawAimer = false;
            }

            if (_doSpecialAction)
            {
                _specialActionVector = _aimingVector;
            }
        }

        // The powerup key sets only the flag and has no direction vector.
        if (!_doPowerupAction)
        {
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                _currentAbility = 2;
            }

            if (Input.GetKeyUp(KeyCode.Alpha2))
            {
                _doPowerupAction = true;
                _drawAimer = false;
            }
        }

        // Any mouse position off exact center counts as aiming and refreshes lastAimFrame when a
        // frame handler exists.
        if (_aimingVector != Vector2.zero)
        {
            _isAiming = true;

            if (GetLocalFrameAction != null)
            {
                lastAimFrame = GetLocalFrameAction();
            }
        }
        else
        {
            _isAiming = false;
        }
    }

    /// <summary>
    /// Each touch is matched first to the finger that owns a control. Only unclaimed touches are
    /// checked against the powerup button and screen zones; every touch is handled each frame.
    /// </summary>
    protected virtual void PoolInputTouch()
    {
        // Both vectors restart at zero, so each holds a value only while its owning finger is
        // among this pass's touches.
        _movementVector = Vector2.zero;
        _aimingVector = Vector2.zero;
        
        // The anchors are refreshed from the GUI centers on every pass, overwriting the touch-down
        // point stored at claim time; with no handler, drags are measured from the screen origin.
        if (GetGUIMovementCenterAction != null)
        {
            movementFirstTouch.position = GetGUIMovementCenterAction();
        }
        else
        {
            movementFirstTouch.position = new Vector2(0, 0);
        }

        if (GetGUIBasicCenterAction != null)
        {
            basicAbilityFirstTouch.position = GetGUIBasicCenterAction();
        }
        else
        {
            basicAbilityFirstTouch.position = new Vector2(0, 0);
        }

        if (GetGUISpecialCenterAction != null)
        {
            specialAbilityFirstTouch.position = GetGUISpecialCenterAction();
        }
        else
        {
            specialAbilityFirstTouch.position = new Vector2(0, 0);
        }

        for (int i = 0; i < Input.touchCount; i++)
        {
            currentTouch = Input.GetTouch(i);

            if (currentTouch.fingerId == movementFirstTouch.fingerId)
            {
                // The offset is clamped to the control radius and divided by it, giving length 0
                // to 1. A squared length under 0.1 (length under about 0.32) is a dead zone, and
                // anything larger snaps to unit length. With radius 100, a 30 px drag gives 0.3
                // and is dropped, while 50 px gives 0.5 and becomes full speed.
                _movementVector = currentTouch.position - movementFirstTouch.position;
                _movementVector = Vector2.ClampMagnitude(_movementVector, _GUImovementRadius);
                _movementVector = _movementVector / _GUImovementRadius;

                // A blocked movement control keeps its finger and GUI updates; only the vector is
                // zeroed.
                if (_movementVector.SqrMagnitude() < 0.1f || _blockedControls[0])
                {
                    _movementVector = Vector2.zero;
                }
                else
                {
                    _movementVector.Normalize();
                    lastInputVector = _movementVector;
                }

                // On Ended or Canceled the finger is released and the GUI stops following control
                // 0, but the update call below still sends the lifted position.
                if (currentTouch.phase == TouchPhase.Ended || currentTouch.phase == TouchPhase.Canceled)
                {
                    movementFirstTouch.position = Vector2.zero;
                    movementFirstTouch.fingerId = -1;

                    if (GUIUnfolowInputAction != null)
                    {
                        GUIUnfolowInputAction(0);
                    }
                }

                if (GUIUpdateInputAction != null)
                {
                    GUIUpdateInputAction(0, currentTouch.position);
                }
            }
            else if (currentTouch.fingerId == basicAbilityFirstTouch.fingerId && !_blockedControls[1])
            {
                // The blocked test is part of the match condition, so while basic is blocked its
                // finger stops matching here and reaches the zone checks as an unclaimed touch.
                _aimingVector = currentTouch.position - basicAbilityFirstTouch.position;
                _aimingVector = Vector2.ClampMagnitude(_aimingVector, _GUIaimingRadius);
                _aimingVector = _aimingVector / _GUIaimingRadius;

                // Ended fires the action with the aimed vector if aim became active, otherwise
                // through AimNotActive; Canceled drops the press without firing.
                if (currentTouch.phase == TouchPhase.Ended)
                {
                    Debug.Log("trigger basic attack");
                    _doBasicAction = true;

                    if (_isAimActive)
                    {
                        AimActive(0);
                    }
                    else
                    {
                        AimNotActive(0);
                    }
                    
                    // Aim state is one set of fields shared by both ability controls, so a release
                    // of either clears it.
                    _isAimActive = false;
                    _drawAimer = false;
                    
                    basicAbilityFirstTouch.position = Vector2.zero;
                    basicAbilityFirstTouch.fingerId = -1;

                    // Releases GUI ids 1, 2 and 3 together, the same set the Reset…Controls
                    // methods release.
                    if (GUIUnfolowInputAction != null)
                    {
                        GUIUnfolowInputAction(1);
                        GUIUnfolowInputAction(2);
                        GUIUnfolowInputAction(3);
                    }
                }
                else if (currentTouch.phase == TouchPhase.Canceled)
                {
                    ResetBasicAbilityControls();
                }
                else
                {
                    // Aim activates once the squared drag passes 0.3 (about 0.55 of the aim
                    // radius) or the finger has been held more than 10 frames since its claim, and
                    // it then stays set until release.
                    if (_aimingVector.SqrMagnitude() > 0.3f)
                    {
                        _isAimActive = true;
                    }

                    if (GetLocalFrameAction() - lastAimFrame > 10)
                    {
                        _isAimActive = true;
                    }
                }

                if (GUIUpdateInputAction != null)
                {
                    GUIUpdateInputAction(1, currentTouch.position);
                }
            }
            else if (currentTouch.fingerId == specialAbilityFirstTouch.fingerId && !_blockedControls[2])
            {
                // Mirrors the basic branch with GUI id 2 and a stricter activation threshold of
                // squared length 0.6, about 0.77 of the radius.
                _aimingVector = currentTouch.position - specialAbilityFirstTouch.position;
                _aimingVector = Vector2.ClampMagnitude(_aimingVector, _GUIaimingRadius);
                _aimingVector = _aimingVector / _GUIaimingRadius;

                if (currentTouch.phase == TouchPhase.Ended)
                {
                    Debug.Log("trigger special attack");
                    _doSpecialAction = true;

                    if (_isAimActive)
                    {
                        AimActive(1);
                    }
                    else
                    {
						AimNotActive(1);
                    }

                    _isAimActive = false;
                    _drawAimer = false;
                    
                    specialAbilityFirstTouch.position = Vector2.zero;
                    specialAbilityFirstTouch.fingerId = -1;

                    if (GUIUnfolowInputAction != null)
                    {
                        GUIUnfolowInputAction(1);
                        GUIUnfolowInputAction(2);
                        GUIUnfolowInputAction(3);
                    }
                }
                else if (currentTouch.phase == TouchPhase.Canceled)
                {
                    ResetSpecialAbilityControls();
                }
                else
                {
                    if (_aimingVector.SqrMagnitude() > 0.6f)
                    {
                        _isAimActive = true;
                    }

                    if (GetLocalFrameAction() - lastAimFrame > 10)
                    {
                        _isAimActive = true;
                    }
                }

                if (GUIUpdateInputAction != null)
                {
                    GUIUpdateInputAction(2, currentTouch.position);
                }
            }
            else
            {
                // Unclaimed touches are checked in priority order, and each zone ends with
                // continue: the powerup circle first, then the upper-right triangle for special,
                // the left half for movement, and the rest of the right half for basic. Any phase
                // reaches here, so a finger that starts on the powerup circle and slides off it is
                // claimed by the zone it enters.
                Debug.Log(currentTouch.position.x + " - " + currentTouch.position.y);
                // The powerup zone is a circle of 1.3 times the ability02 radius around its
                // center. It never claims a finger, and any contact selects ability 2, but it
                // fires only on an unblocked Ended phase.
                if (Vector2.Distance(currentTouch.position, _GUIability02Center) < _GUIability02Radius * 1.3f)
                {
                    if (currentTouch.phase == TouchPhase.Ended && !_blockedControls[3])
                    {
                        Debug.Log("use powerup");
                        _doPowerupAction = true;
                    }

                    _currentAbility = 2;
                    continue;
                }

                // The boundary runs from (W/2, H) to (W, 0). On a 1000×500 screen it is y = 1000 −
                // x, so (900, 200) lies above 100 and goes to special, while (600, 300) lies below
                // 400 and falls to basic.
                if (currentTouch.position.x >= Screen.width / 2 && currentTouch.position.y > (-2.0f * Screen.height / Screen.width) * currentTouch.position.x + 2.0f*Screen.height)
                {
                    specialAbilityFirstTouch.fingerId = currentTouch.fingerId;
                    specialAbilityFirstTouch.position = currentTouch.position;
                    // The claim stamps lastAimFrame, so the 10-frame hold rule counts from
                    // touch-down.
                    lastAimFrame = GetLocalFrameAction();
                    _currentAbility = 1;

                    if (GUIUpdateInputAction != null)
                    {
                        GUIUpdateInputAction(2, currentTouch.position);
                    }

                    if (GUIFolowInputAction != null)
                    {
                        GUIFolowInputAction(2, 2);
                    }

                    continue;
                }

                // A new touch in this half takes the movement control even if another finger holds
                // it; the same holds for basic in the right half.
                if (currentTouch.position.x < Screen.width / 2)
                {
                    movementFirstTouch.fingerId = currentTouch.fingerId;
                    movementFirstTouch.position = currentTouch.position;

                    if (GUIUpdateInputAction != null)
                    {
                        GUIUpdateInputAction(0, currentTouch.position);
                    }

                    if (GUIFolowInputAction != null)
                    {
                        GUIFolowInputAction(0, 0);
                    }

                    continue;
                }

                if (currentTouch.position.x >= Screen.width / 2)
                {
                    basicAbilityFirstTouch.fingerId = currentTouch.fingerId;
                    basicAbilityFirstTouch.position = currentTouch.position;
                    lastAimFrame = GetLocalFrameAction();
                    _currentAbility = 0;

                    if (GUIUpdateInputAction != null)
                    {
                        GUIUpdateInputAction(1, currentTouch.position);
                    }

                    if (GUIFolowInputAction != null)
                    {
                        GUIFolowInputAction(1, 1);
                    }

                    continue;
                }
            }
        }

        // After all touches, an active non-zero aim shows the aimer. Otherwise the aimer hides at
        // once, but a set _isAiming stays true until more than aimingTimeFrames have passed since
        // lastAimFrame. With 50, a claim at frame 100 keeps it through frame 150.
        if (_aimingVector != Vector2.zero && isAimActive)
        {
            _isAiming = true;
            _drawAimer = true;
        }
        else if (GetLocalFrameAction() - lastAimFrame > aimingTimeFrames)
        {
            _isAiming = false;
            _drawAimer = false;
        }
        else
        {
            _drawAimer = false;
        }
    }

    /// <summary>
    /// Only the actions that fired are cleared, and each clear also resets _currentAbility to 0.
    /// </summary>
    public override void DoResetPlayerInput()
    {
        if (doBasicAction)
        {
            ResetBasicAbilityAction();
        }

        if (doSpecialAction)
        {
            ResetSpecialAbilityAction();
        }

        if (doPowerupAction)
        {
            ResetPowerupAction();
        }
    }

    public void ResetBasicAbilityAction()
    {
        _doBasicAction = false;
        _basicActionVector = Vector2.zero;
        _currentAbility = 0;
    }

    public void ResetSpecialAbilityAction()
    {
        _doSpecialAction = false;
        _specialActionVector = Vector2.zero;
        _currentAbility = 0;
    }

    public void ResetPowerupAction()
    {
        _doPowerupAction = false;
        _currentAbility = 0;
    }

    /// <summary>
    /// Blocking movement zeroes its vector, blocking basic or special stops its finger matching,
    /// and blocking powerup keeps ability selection but stops firing.
    /// </summary>
    public void BlockControls(bool mov, bool basic, bool special, bool powerup)
    {
        _blockedControls[0] = mov;
        _blockedControls[1] = basic;
        _blockedControls[2] = special;
        _blockedControls[3] = powerup;
    }

    /// <summary>
    /// Drops the basic finger claim and the shared aim state without firing; the touch path uses it
    /// for Canceled touches.
    /// </summary>
    public void ResetBasicAbilityControls()
    {
        _isAimActive = false;
        _drawAimer = false;
        
        basicAbilityFirstTouch.position = Vector2.zero;
        basicAbilityFirstTouch.fingerId = -1;

        if (GUIUnfolowInputAction != null)
        {
            GUIUnfolowInputAction(1);
            GUIUnfolowInputAction(2);
            GUIUnfolowInputAction(3);
        }
    }

    public void ResetSpecialAbilityControls()
    {
        _isAimActive = false;
        _drawAimer = false;
        
        specialAbilityFirstTouch.position = Vector2.zero;
        specialAbilityFirstTouch.fingerId = -1;

        if (GUIUnfolowInputAction != null)
        {
            GUIUnfolowInputAction(1);
            GUIUnfolowInputAction(2);
            GUIUnfolowInputAction(3);
        }
    }

    //DELEGATES
    public delegate void Ability01InputHandler();

    public delegate void Ability02InputHandler();

    public delegate void AimingInputHandler();

    /// <summary>
    /// This class calls it with ids (0, 0) for movement, (1, 1) for basic and (2, 2) for special;
    /// the update delegate uses the same control ids.
    /// </summary>
    public delegate void GUIFolowInputDelegate(int inputId, int controlId);

    public delegate void GUIUnfolowInputDelegate(int inputId);

    public delegate void GUIUpdateInputDelegate(int controlId, Vector2 position);
    
    public delegate Vector2 GetGUIBasicCenterDelegate();

    public delegate float[] GetGUIInitializationValuesDelegate();
    
    public delegate Vector2 GetGUIMovementCenterDelegate();

    public delegate Vector2 GetGUISpecialCenterDelegate();

    public delegate int GetLocalFrameDelegate();

    public delegate void MovementInputHandler();
}
