/*
 * Turns Unity touch events and battle-screen button states into per-control touch records, one
 * cTouch per e_Touch value, which other code reads by control or by finger id. Each frame, Update
 * copies button-pressed flags from the battle screen and then walks that frame's touches. A new
 * touch is bound to the first button whose press started this frame, or to the screen slot if
 * there is none, and later phases of that finger reach their slot through its finger id. Moves
 * update position and delta, and a touch that ends within 10 pixels of its start becomes a
 * one-frame click. The button flags are then copied into prevInput so the next frame can detect
 * new presses; DeltaPosition and IsCanScreen read the screen and attack slots according to the
 * joypad type.
 */
using UnityEngine;
using System.Collections.Generic;

public class CInput 
{
    /// <summary>
    /// Auto-fire mode, held by the AutoFire property; nothing in this class reads it.
    /// </summary>
    public enum e_AutoFire
    {
        none,
        autoFire,
        autoTarget,
    }

    /// <summary>
    /// Identifies input slots. The values from move to buttonOption are on-screen buttons fed from
    /// the battle UI, and screen takes any touch that starts on no newly pressed button. max only
    /// gives the slot count (11) and has no slot of its own. The Began scan relies on screen coming
    /// right after the buttons.
    /// </summary>
    public enum e_Touch
    {
        move,
        attack,
        roll,
        skill,
        skill2,
        skill3,
        autoFire0,
        autoFire1,
        buttonChat,
        buttonOption,
        screen,
        max,
    }

    /// <summary>
    /// DeltaPosition and IsCanScreen treat deerHunter, deerHunter_Press and warmingUp as
    /// screen-only modes, and every other value, none included, as screen plus attack.
    /// </summary>
    public enum e_JoypadType
    {
        none = 0,
        normal,
        targetCenter,
        targetFreeze,
        screenDragPossible,
        fast,
        deerHunter,
        deerHunter_Press,
        movingShot,
        warmingUp,
        F,
    }

    public enum e_MoveControl
    {
        normal,
        drag,
    }

    /// <summary>
    /// State of one input slot. fingerId is -1 while no finger is bound, and input and prevInput
    /// hold this frame's and last frame's button-pressed flags. moving turns true once the finger
    /// is more than 10 pixels from startPosition. click is true only until the next update after a
    /// touch ends without moving.
    /// </summary>
    public class cTouch
    {
        public e_Touch                                  eTouch;
        public int                                      fingerId = -1;
        public bool                                     movingStart;
        public bool                                     moving;
        public Vector2                                  startPosition;
        public Vector2                                  movePosition;
        public Vector2                                  prevMovePosition;
        public Vector2                                  deltaPosition;
        public float                                    startTime;
        public float                                    endTime;

        public bool                                     prevInput;
        public bool                                     input;
        public bool                                     click;
    }

    /// <summary>
    /// True when a touch began during the latest UpdateTouchInput; cleared at the start of each
    /// update.
    /// </summary>
    bool                                                InputEvent = false;
    /// <summary>
    /// Holds one record per e_Touch value below max, filled in the constructor; it is also the lock
    /// object used while enumerating slots.
    /// </summary>
    Dictionary<e_Touch, cTouch>                         inputTouch = new Dictionary<e_Touch, cTouch>();
    /// <summary>
    /// Scratch reference that every accessor below overwrites; it has no meaning between calls.
    /// </summary>
    cTouch                                              Touch;
    e_JoypadType                                        joypadType = e_JoypadType.normal;
    e_JoypadType                                        defaultJoypadType;
    e_MoveControl                                       moveControl = e_MoveControl.drag;
    e_AutoFire                                          autoFire = e_AutoFire.none;

    /// <summary>
    /// CInput is not a MonoBehaviour, so Unity never calls this method on its own, and it does
    /// nothing.
    /// </summary>
    void Start()
    {
    }

    public  CInput()
    {
        lock (inputTouch) 
        {
            // move is the first value, so slot i gets key i, which makes 11 slots, move through
            // screen, each starting unbound.
            for (int i = 0; i < (int)e_Touch.max; i++)
            {
                cTouch _Touch = new cTouch();
                _Touch.eTouch = (e_Touch)((int)e_Touch.move + i);
                _Touch.fingerId = -1;

                inputTouch.Add((e_Touch)((int)e_Touch.move + i), _Touch);
            }
        }
    }

    /// <summary>
    /// Since this plain class gets no engine callbacks, its owner must call this once per frame;
    /// click and InputEvent each last for exactly one such call.
    /// </summary>
    public void Update()
    {
        UpdateTouchInput();
    }
    /// <summary>
    /// The battle screen whose buttons are the game's input, while a stage plays; else null.
    /// </summary>
    CUI GetGamePlayUI()
    {
        if (CSingleton<CState>.Instance.GameState != CState.GAME_STATE.GAME_STATE_PLAY)
            return null;
        return (CUI)Object.FindObjectOfType(typeof(CGamePlayUI));
    }

    void UpdateTouchInput()
    {
        InputEvent = false;

        // Button states come from the battle screen and are read only while a stage plays;
        // otherwise input flags keep their last values.
        CUI cGameUI = GetGamePlayUI();
        // When no battle screen is found, the button slots keep their previous input flags, so the
        // Began scan below compares stale values.
        if (cGameUI != null ) 
        {
            SetTouchInput(e_Touch.move,         cGameUI.GetUIButtonPressed("Joystick_move"));
            SetTouchInput(e_Touch.attack,       cGameUI.GetUIButtonPressed("Joystick_attack0"));
            SetTouchInput(e_Touch.roll,         cGameUI.GetUIButtonPressed("btt_attack1_set"));
            SetTouchInput(e_Touch.skill,        cGameUI.GetUIButtonPressed("btt_skill_set0"));
            SetTouchInput(e_Touch.skill2,       cGameUI.GetUIButtonPressed("btt_skill_set1"));
            SetTouchInput(e_Touch.skill3,       cGameUI.GetUIButtonPressed("btt_skill_set2"));
            SetTouchInput(e_Touch.autoFire0,    cGameUI.GetUIButtonPressed("btt_auto_fire0_set"));
            SetTouchInput(e_Touch.autoFire1,    cGameUI.GetUIButtonPressed("btt_auto_fire1_set"));
			SetTouchInput(e_Touch.buttonChat,   cGameUI.GetUIButtonPressed("Btt_chat"));
			SetTouchInput(e_Touch.buttonOption, cGameUI.GetUIButtonPressed("Btt_option"));
        }

        // Clicks are cleared before the touch loop, so a click set by an Ended touch stays visible
        // only until the next Update.
        lock (inputTouch)
        {
            foreach (e_Touch i in inputTouch.Keys)
            {
                inputTouch[i].click                 = false;
            }
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    InputEvent = true;
                    bool set_attack = true;

                    // Looks for a button whose press began this frame: input was just set true
                    // from the UI while prevInput still holds last frame's value. For example, if
                    // roll was up last frame and is down now, the finger is bound to roll and the
                    // screen slot is left alone. Only the first such button in enum order is
                    // taken.
                    for (int j = 0; j < (int)e_Touch.screen; j++)
                    {
                        if (GetTouchPrevInput((e_Touch)((int)e_Touch.move + j)) == false && GetTouchInput((e_Touch)((int)e_Touch.move + j)) == true)
                        {
                            SetTouchMovingStart((e_Touch)((int)e_Touch.move + j), true);
                            SetTouchFingerID((e_Touch)((int)e_Touch.move + j), touch.fingerId);
                            SetTouchPrevMovePosition((e_Touch)((int)e_Touch.move + j), touch.position);
                            SetTouchMovePosition((e_Touch)((int)e_Touch.move + j), touch.position);
                            SetTouchStartPosition((e_Touch)((int)e_Touch.move + j), touch.position);
                            SetTouchDeltaPosition((e_Touch)((int)e_Touch.move + j), Vector2.zero);
                            SetTouchStartTime((e_Touch)((int)e_Touch.move + j), Time.time);
                            set_attack = false;
                            break;
                        }
                    }
                    // No newly pressed button claimed the touch, so it becomes the screen slot's
                    // drag.
                    if (set_attack == true)
                    {
                        SetTouchMovingStart(e_Touch.screen, true);
                        SetTouchFingerID(e_Touch.screen, touch.fingerId);
                        SetTouchPrevMovePosition(e_Touch.screen, touch.position);
                        SetTouchMovePosition(e_Touch.screen, touch.position);
                        SetTouchStartPosition(e_Touch.screen, touch.position);
                        SetTouchDeltaPosition(e_Touch.screen, Vector2.zero);
                        SetTouchStartTime(e_Touch.screen, Time.time);
                    }
					break;
				case TouchPhase.Moved:
                    // Later phases find the slot by finger id, and a finger bound to no slot finds
                    // null, so every call below does nothing for it. Delta is the step since the
                    // last Moved event; for example, moving from (100,200) to (104,197) gives
                    // (4,-3).
                    SetTouchPrevMovePosition        (touch.fingerId, GetTouchMovePosition(touch.fingerId));
                    SetTouchMovePosition            (touch.fingerId, touch.position);
                    SetTouchDeltaPosition           (touch.fingerId, GetTouchMovePosition(touch.fingerId) - GetTouchPrevMovePosition(touch.fingerId));

                    // moving becomes true once the finger is more than 10 pixels from its start
                    // point; for example, start (0,0) and position (8,7) are about 10.6 apart,
                    // which counts. It stays true until the touch ends, even if the finger comes
                    // back.
                    if (10.0f < Vector2.Distance(GetTouchStartPosition(touch.fingerId), GetTouchMovePosition(touch.fingerId)))
                    {
                        SetTouchMoving(touch.fingerId, true);
                    }
					break;
				case TouchPhase.Stationary:
					// A finger that holds still contributes no delta, so DeltaPosition stops
					// drifting.
					SetTouchDeltaPosition           (touch.fingerId, Vector2.zero);
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
                    // A touch that never passed the 10-pixel limit counts as a click.
                    if (GetTouchMoving(touch.fingerId) == false)
                    {
                        SetTouchClick               (touch.fingerId, true);
                    }
                    SetTouchMovingStart             (touch.fingerId, false);
                    SetTouchMoving                  (touch.fingerId, false);
                    SetTouchStartTime               (touch.fingerId, 0.0f);
                    SetTouchEndTime                 (touch.fingerId, Time.time);
                    SetTouchDeltaPosition           (touch.fingerId, Vector2.zero);
                    // Unbinding must come last, because every call above finds the slot by this
                    // finger id; after this line the slot no longer matches the finger.
                    SetTouchFingerID                (touch.fingerId, -1);
                    break;
            }
        }
        // prevInput advances only while the battle screen is found. It takes the flags read at the
        // top of this update, so the next frame's Began scan can compare against them.
        if (cGameUI != null ) 
        {
            SetTouchPrevInput(e_Touch.move,     GetTouchInput(e_Touch.move));
            SetTouchPrevInput(e_Touch.attack,   GetTouchInput(e_Touch.attack));
            SetTouchPrevInput(e_Touch.roll,     GetTouchInput(e_Touch.roll));
            SetTouchPrevInput(e_Touch.skill,    GetTouchInput(e_Touch.skill));
            SetTouchPrevInput(e_Touch.skill2,   GetTouchInput(e_Touch.skill2));
            SetTouchPrevInput(e_Touch.skill3,   GetTouchInput(e_Touch.skill3));
            SetTouchPrevInput(e_Touch.autoFire0,GetTouchInput(e_Touch.autoFire0));
            SetTouchPrevInput(e_Touch.autoFire1,GetTouchInput(e_Touch.autoFire1));
			SetTouchPrevInput(e_Touch.buttonChat,GetTouchInput(e_Touch.buttonChat));
			SetTouchPrevInput(e_Touch.buttonOption,GetTouchInput(e_Touch.buttonOption));

        }
    }
    /// <summary>
    /// Returns this frame's drag, taking the mode from the CSingleton&lt;CInput&gt; instance rather
    /// than this object's own field. In deerHunter, deerHunter_Press and warmingUp only the screen
    /// slot counts. In other modes a screen delta of (3,0) and an attack delta of (0,2) give (3,2).
    /// </summary>
    public Vector2 DeltaPosition()
	{
        switch (CSingleton<CInput>.Instance.joypadType)
        {
            case e_JoypadType.deerHunter:
            case e_JoypadType.deerHunter_Press:
            case e_JoypadType.warmingUp:
                return GetTouchDeltaPosition(e_Touch.screen);
            default:
                return GetTouchDeltaPosition(e_Touch.screen) + GetTouchDeltaPosition(e_Touch.attack);
        }
    }
    /// <summary>
    /// The start position of the latest screen-slot touch; it is not reset when the touch ends, so
    /// it keeps its last value.
    /// </summary>
    public Vector2 GetStartPosition()
    {
        return GetTouchStartPosition(e_Touch.screen);
    }
    /// <summary>
    /// Time.time at which the last screen-slot touch ended; 0 until one has ended.
    /// </summary>
    public float GetLastTouchTime()
    {
        return GetTouchEndTime(e_Touch.screen);
    }
    /// <summary>
    /// True while the screen slot is dragged past 10 pixels, or, outside deerHunter,
    /// deerHunter_Press and warmingUp, while the attack slot is. Unlike DeltaPosition, this reads
    /// this instance's joypadType.
    /// </summary>
    public bool IsCanScreen()
	{
		switch( joypadType )
        {
            case e_JoypadType.deerHunter:
            case e_JoypadType.deerHunter_Press:
            case e_JoypadType.warmingUp:
                if( GetTouchMoving(e_Touch.screen) )
				{
					return true;
				}
                break;
            default:
                if (GetTouchMoving(e_Touch.screen) == true)
                {
                    return true;
                }
                if( GetTouchMoving(e_Touch.attack) )
				{
					return true;
				}
                break;
        }

		return false;
	}
    /// <summary>
    /// True in a frame where key code 97 or 115 went down or a touch began. The setter writes
    /// InputEvent, which the next UpdateTouchInput resets to false.
    /// </summary>
    public bool InputAnyButton
    {
        get
        {
            if (Input.GetKeyDown((KeyCode)97) || Input.GetKeyDown((KeyCode)115) || InputEvent == true)
            {
                return true;
            }
            return false;
        }
        set
        {
            InputEvent = value;
        }
    }
    /// <summary>
    /// Same getter and setter as InputAnyButton, sharing InputEvent.
    /// </summary>
    public bool InputAnyButtons
    {
        get
        {
            if (Input.GetKeyDown((KeyCode)97) || Input.GetKeyDown((KeyCode)115) || InputEvent == true)
            {
                return true;
            }
            return false;
        }
        set
        {
            InputEvent = value;
        }
    }
    /// <summary>
    /// Linear search that returns the first slot, in dictionary order, whose fingerId equals the
    /// argument, or null; passing -1 matches an unbound slot.
    /// </summary>
    public cTouch GetTouch(int fingerId)
    {
        lock (inputTouch)
        {
            foreach (e_Touch key in inputTouch.Keys)
            {
                if (inputTouch[key].fingerId == fingerId)
                {
                    return inputTouch[key];
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Returns null only for a value that has no slot, such as max.
    /// </summary>
    public cTouch GetTouch(e_Touch eTouch)
    {
        lock (inputTouch)
        {
            if (inputTouch.ContainsKey(eTouch) == true)
            {
                return inputTouch[eTouch];
            }
        }

        return null;
    }
    /// <summary>
    /// Each accessor pair below follows one pattern: find the slot by finger id or by e_Touch, then
    /// read or write one field under that slot's lock. Setters do nothing when no slot is found.
    /// </summary>
    public void SetTouchFingerID(int fingerId, int data)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.fingerId = data;
            }
        }
    }
    public void SetTouchFingerID(e_Touch eTouch, int data)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.fingerId = data;
            }
        }
    }
    /// <summary>
    /// Getters fall back to a default when no slot is found: -1 here, false for flags, Vector2.zero
    /// for positions and 0 for times.
    /// </summary>
    public int GetTouchFingerID(int fingerId)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.fingerId;
            }
        }
        return -1;
    }
    public int GetTouchFingerID(e_Touch eTouch)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.fingerId;
            }
        }
        return -1;
    }
    /// <summary>
    /// movingStart is set when a touch is bound on Began and cleared on Ended or Canceled; this
    /// class never reads it.
    /// </summary>
    public void SetTouchMovingStart(int fingerId, bool data)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.movingStart = data;
            }
        }
    }
    public void SetTouchMovingStart(e_Touch eTouch, bool data)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.movingStart = data;
            }
        }
    }
    public bool GetTouchMovingStart(int fingerId)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.movingStart;
            }
        }
        return false;
    }
    public bool GetTouchMovingStart(e_Touch eTouch)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.movingStart;
            }
        }
        return false;
    }
    /// <summary>
    /// UpdateTouchInput raises moving past the 10-pixel limit and clears it when the touch ends;
    /// IsCanScreen and the click test read it.
    /// </summary>
    public void SetTouchMoving(int fingerId, bool data)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.moving = data;
            }
        }
    }
    public void SetTouchMoving(e_Touch eTouch, bool data)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.moving = data;
            }
        }
    }
    public bool GetTouchMoving(int fingerId)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.moving;
            }
        }
        return false;
    }
    public bool GetTouchMoving(e_Touch eTouch)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.moving;
            }
        }
        return false;
    }
    /// <summary>
    /// The start position is written once per touch on Began; the 10-pixel test measures from it.
    /// </summary>
    public void SetTouchStartPosition(int fingerId, Vector2 data)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.startPosition = data;
            }
        }
    }
    public void SetTouchStartPosition(e_Touch eTouch, Vector2 data)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.startPosition = data;
            }
        }
    }
    public Vector2 GetTouchStartPosition(int fingerId)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.startPosition;
            }
        }
        return Vector2.zero;
    }
    public Vector2 GetTouchStartPosition(e_Touch eTouch)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.startPosition;
            }
        }
        return Vector2.zero;
    }
    public void SetTouchMovePosition(int fingerId, Vector2 data)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.movePosition = data;
            }
        }
    }
    public void SetTouchMovePosition(e_Touch eTouch, Vector2 data)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.movePosition = data;
            }
        }
    }
    public Vector2 GetTouchMovePosition(int fingerId)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.movePosition;
            }
        }
        return Vector2.zero;
    }
    public Vector2 GetTouchMovePosition(e_Touch eTouch)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.movePosition;
            }
        }
        return Vector2.zero;
    }
    /// <summary>
    /// Holds the position before the latest move, and delta is computed from it right after
    /// movePosition is updated.
    /// </summary>
    public void SetTouchPrevMovePosition(int fingerId, Vector2 data)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.prevMovePosition = data;
            }
        }
    }
    public void SetTouchPrevMovePosition(e_Touch eTouch, Vector2 data)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.prevMovePosition = data;
            }
        }
    }
    public Vector2 GetTouchPrevMovePosition(int fingerId)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.prevMovePosition;
            }
        }
        return Vector2.zero;
    }
    public Vector2 GetTouchPrevMovePosition(e_Touch eTouch)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.prevMovePosition;
            }
        }
        return Vector2.zero;
    }
    /// <summary>
    /// Delta is zeroed on Began, Stationary, Ended and Canceled, and set on Moved only.
    /// </summary>
    public void SetTouchDeltaPosition(int fingerId, Vector2 data)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.deltaPosition = data;
            }
        }
    }
    public void SetTouchDeltaPosition(e_Touch eTouch, Vector2 data)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.deltaPosition = data;
            }
        }
    }
    public Vector2 GetTouchDeltaPosition(int fingerId)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.deltaPosition;
            }
        }
        return Vector2.zero;
    }
    public Vector2 GetTouchDeltaPosition(e_Touch eTouch)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.deltaPosition;
            }
        }
        return Vector2.zero;
    }
    /// <summary>
    /// Set to Time.time on Began and back to 0 when the touch ends.
    /// </summary>
    public void SetTouchStartTime(int fingerId, float data)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.startTime = data;
            }
        }
    }
    public void SetTouchStartTime(e_Touch eTouch, float data)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.startTime = data;
            }
        }
    }
    public float GetTouchStartTime(int fingerId)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.startTime;
            }
        }
        return 0.0f;
    }
    public float GetTouchStartTime(e_Touch eTouch)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.startTime;
            }
        }
        return 0.0f;
    }
    /// <summary>
    /// Written when a touch ends; GetLastTouchTime reads the screen slot's value.
    /// </summary>
    public void SetTouchEndTime(int fingerId, float data)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.endTime = data;
            }
        }
    }
    public void SetTouchEndTime(e_Touch eTouch, float data)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.endTime = data;
            }
        }
    }
    public float GetTouchEndTime(int fingerId)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.endTime;
            }
        }
        return 0.0f;
    }
    public float GetTouchEndTime(e_Touch eTouch)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.endTime;
            }
        }
        return 0.0f;
    }
    /// <summary>
    /// In this class, prevInput is written at the end of UpdateTouchInput from the same slot's
    /// input flag.
    /// </summary>
    public void SetTouchPrevInput(int fingerId, bool data)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.prevInput = data;
            }
        }
    }
    public void SetTouchPrevInput(e_Touch eTouch, bool data)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.prevInput = data;
            }
        }
    }
    public bool GetTouchPrevInput(int fingerId)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.prevInput;
            }
        }
        return false;
    }
    public bool GetTouchPrevInput(e_Touch eTouch)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock(Touch)
            {
                return Touch.prevInput;
            }
        }
        return false;
    }
    /// <summary>
    /// Set each update from the battle screen's button states while a stage plays.
    /// </summary>
    public void SetTouchInput(int fingerId, bool data)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.input = data;
            }
        }
    }
    public void SetTouchInput(e_Touch eTouch, bool data)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.input = data;
            }
        }
    }
    public bool GetTouchInput(int fingerId)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.input;
            }
        }
        return false;
    }
    public bool GetTouchInput(e_Touch eTouch)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.input;
            }
        }
        return false;
    }
    /// <summary>
    /// UpdateTouchInput clears every click before reading touches, so a value set here lasts until
    /// the next update.
    /// </summary>
    public void SetTouchClick(int fingerId, bool data)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.click = data;
            }
        }
    }
    public void SetTouchClick(e_Touch eTouch, bool data)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                Touch.click = data;
            }
        }
    }
    public bool GetTouchClick(int fingerId)
    {
        Touch = GetTouch(fingerId);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.click;
            }
        }
        return false;
    }
    public bool GetTouchClick(e_Touch eTouch)
    {
        Touch = GetTouch(eTouch);
        if (Touch != null)
        {
            lock (Touch)
            {
                return Touch.click;
            }
        }
        return false;
    }

    /// <summary>
    /// Read by IsCanScreen; DeltaPosition reads the singleton's copy instead.
    /// </summary>
    public e_JoypadType JoypadType
    {
        get
        {
            return joypadType;
        }
        set
        {
            joypadType = value;
        }
    }
    /// <summary>
    /// Only stored and returned; nothing in this class reads it.
    /// </summary>
    public e_JoypadType DefaultJoypadType
    {
        get
        {
            return defaultJoypadType;
        }
        set
        {
            defaultJoypadType = value;
        }
    }
    /// <summary>
    /// Defaults to drag; it is only stored and returned here.
    /// </summary>
    public e_MoveControl MoveControl
    {
        get
        {
            return moveControl;
        }
        set
        {
            moveControl = value ;
        }
    }
    public e_AutoFire AutoFire
    {
        get
        {
            return autoFire;
        }
        set
        {
            autoFire = value ;
        }
    }

    /// <summary>
    /// Nothing in this class reads or writes it.
    /// </summary>
    public bool m_isHWButton;            // the hardware back button was pressed
}
