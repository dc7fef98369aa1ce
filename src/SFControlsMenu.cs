/*
 * Builds a control-rebinding menu and runs it. One row is created per ButtonNames entry and
 * labelled with the current binding held by SFControls, and DefaultButton and DoneButton follow
 * the rows. Update moves the selection with two inputs. Confirming either runs a plain button's
 * Function or puts a rebind row into a listening state tracked by _activeButton. While a row
 * listens, the next key, gamepad button or axis becomes its binding; a binding another row already
 * used is swapped onto that row, and every change is saved through SFControls.SaveControls.
 * KeyboardControls decides which SFControls arrays are shown and edited.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Collections.Generic;

 public class SFControlsMenu : MonoBehaviour {
    public AudioMixer Mixer;
    public SFMenuButton ButtonPrefab;
    public SFMenuButton ControlButtonPrefab;
    public bool KeyboardControls = true;
    public SFMenuButton DefaultButton;
    public SFMenuButton DoneButton;
    public RectTransform ButtonCanvas;
    public string[] ButtonNames;
    /// <summary>
    /// One row per ButtonNames entry followed by DefaultButton and DoneButton, so the length is
    /// ButtonNames.Length + 2 and rebind rows end two before the end.
    /// </summary>
    public SFMenuButton[] Buttons;
    int _selectedButton = 0;
    SFControls _controls;
    /// <summary>
    /// -1 while no row is listening, otherwise the index of the row waiting for new input;
    /// SelectButton refuses to move the highlight while it is set, so it then equals
    /// _selectedButton.
    /// </summary>
    int _activeButton = -1;
    /// <summary>
    /// Set on the frame a row starts listening and cleared on the next, so the confirm press that
    /// opened the row is not read back as its new binding.
    /// </summary>
    bool _checkDelay;

    /// <summary>
    /// Guards the one-time Init call made from the first Update.
    /// </summary>
    bool _init;

    AudioSource _aud;

    /// <summary>
    /// Vertical spacing between rows, in the canvas's local units.
    /// </summary>
    float _buttonDistance = 32;
	// Use this for initialization
	
    void Init()
    {
        _aud = gameObject.AddComponent<AudioSource>();
        // Takes the first mixer group matching "Sound"; with no match the index throws, and as
        // _init is only set after Init returns, Init is attempted again on each later frame.
        _aud.outputAudioMixerGroup = Mixer.FindMatchingGroups("Sound")[0];
        _controls = FindObjectOfType<SFControls>();
        // The two extra slots receive DefaultButton and DoneButton after the loop.
        Buttons = new SFMenuButton[ButtonNames.Length+2];
        for (int i = 0; i<ButtonNames.Length;i++)
        {
            // Centres the column and steps down per row: with 6 names row 0 sits at 32*6/2 = 96
            // and row 5 at 96 - 160 = -64.
            float offset = (_buttonDistance * ButtonNames.Length / 2)-_buttonDistance * i;

            Buttons[i] = Instantiate(ControlButtonPrefab, ButtonCanvas.position, Quaternion.identity);
            RectTransform btnRect = Buttons[i].GetComponent<RectTransform>();
            Buttons[i].transform.SetParent(ButtonCanvas);
            Buttons[i].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            btnRect.localPosition = new Vector3(0, offset, 0);
            if (KeyboardControls)
            {
                Buttons[i].Text1.text = ButtonNames[i];
                Buttons[i].Text2.text = _controls.KControls[i].ToString();
            }
            else
            {
                Buttons[i].Text1.text = ButtonNames[i];
                // Gamepad rows are labelled by type: 0 shows the button KeyCode, 1 and 2 show the
                // axis name behind a +JOYSTICK or -JOYSTICK prefix for its direction.
                if (_controls.GControlType[i] == 0) Buttons[i].Text2.text = _controls.GBControls[i].ToString();
                if (_controls.GControlType[i] == 1) Buttons[i].Text2.text = "+JOYSTICK" + _controls.GAControls[i].ToString();
                if (_controls.GControlType[i] == 2) Buttons[i].Text2.text = "-JOYSTICK" + _controls.GAControls[i].ToString();

            }
        }
        Buttons[Buttons.Length - 2] = DefaultButton;
        Buttons[Buttons.Length - 1] = DoneButton;

        SelectButton(0);
    }


    void Update () {
        if (!_init)
        {
            Init();
            _init = true;
        }

	    // Control 3 moves the selection forward and wraps from the last button, DoneButton, to row
	    // 0; the sound comes from the newly selected button.
	    if (_controls.CheckButtonDown(3))
        {
            if (_selectedButton<Buttons.Length-1)
            {
                SelectButton(_selectedButton+1);
                _aud.PlayOneShot(Buttons[_selectedButton].MoveSound);
            }
            else
            {
                SelectButton(0);
                _aud.PlayOneShot(Buttons[_selectedButton].MoveSound);

            }
        }
        // Control 9 moves backward and wraps from row 0 to DoneButton.
        if (_controls.CheckButtonDown(9))
        {
            if (_selectedButton > 0)
            {
                SelectButton(_selectedButton - 1);
                _aud.PlayOneShot(Buttons[_selectedButton].MoveSound);
            }
            else
            {
                SelectButton(Buttons.Length-1);
                _aud.PlayOneShot(Buttons[_selectedButton].MoveSound);

            }
        }
        // Confirm on a rebind row starts listening only when no row already is; plain buttons are
        // handled by the next check.
        if (_controls.CheckButtonDown(2) && _activeButton == -1 && Buttons[_selectedButton].Controls)
        {
            _activeButton = _selectedButton;
            Buttons[_selectedButton].Anim.SetBool("Toggled", true);
            _aud.PlayOneShot(Buttons[_selectedButton].SelectSound);

            _checkDelay = true;
        }
        // Plain buttons run their Function at once; while a row listens the selection is locked on
        // that rebind row, so this does not fire then.
        if (_controls.CheckButtonDown(2) && !Buttons[_selectedButton].Controls)
        {
            Buttons[_selectedButton].Function.Invoke();
            _aud.PlayOneShot(Buttons[_selectedButton].SelectSound);

        }
        if (_activeButton != -1)
        {
            if (!_checkDelay)
            {
                if (KeyboardControls)
                {
                    // A result equal to default(KeyCode) is treated as no press this frame, so the
                    // row keeps listening.
                    KeyCode newButton = _controls.CheckAnyButtonDown();
                    // The keyboard branch accepts only KeyCodes below JoystickButton0; the gamepad
                    // branch takes it and above, so the two ranges never mix.
                    if (newButton != default(KeyCode) && newButton < KeyCode.JoystickButton0)
                    {
                        Buttons[_activeButton].Text2.text = newButton.ToString();
                        // The old key is kept so that a row already bound to newButton can take it
                        // over, e.g. moving a row from Space to X gives Space to the row that had
                        // X.
                        KeyCode prevButton = _controls.KControls[_activeButton];
                        _controls.KControls[_activeButton] = newButton;
                        _activeButton = -1;
                        Buttons[_selectedButton].Anim.SetBool("Toggled", false);
                        // Runs after KControls is updated; CheckDoubleButton skips the selected
                        // row itself, so only another row holding newButton is found.
                        int doubleButton = CheckDoubleButton(newButton);
                        if (doubleButton != -1)
                        {
                            Buttons[doubleButton].Text2.text = prevButton.ToString();
                            _controls.KControls[doubleButton] = prevButton;

                        }
                        _aud.PlayOneShot(Buttons[_selectedButton].SelectSound);

                        // Persists after each accepted rebind, swap included.
                        _controls.SaveControls();
                    }
                }
                else
                {
                    KeyCode newButton = _controls.CheckAnyButtonDown();
                    if (newButton != default(KeyCode) && newButton >= KeyCode.JoystickButton0)
                    {
                        Buttons[_activeButton].Text2.text = newButton.ToString();
                        // Kept for the same swap as on the keyboard side.
                        KeyCode prevButton = _controls.GBControls[_activeButton];
                        _controls.GBControls[_activeButton] = newButton;

                        Buttons[_selectedButton].Anim.SetBool("Toggled", false);
                        int doubleButton = CheckDoubleButton(newButton);
                        if (doubleButton != -1)
                        {
                            Buttons[doubleButton].Text2.text = prevButton.ToString();
                            _controls.GBControls[doubleButton] = prevButton;

                            // These reads happen before the active row's type is reset to 0 below,
                            // so the conflicting row inherits the active row's former axis and
                            // type as well as its former button.
                            _controls.GAControls[doubleButton] = _controls.GAControls[_activeButton];
                            _controls.GControlType[doubleButton] = _controls.GControlType[_activeButton];

                        }
                        // Binding a button always makes the row a button row, even if it held an
                        // axis before.
                        _controls.GControlType[_activeButton] = 0;
                        _aud.PlayOneShot(Buttons[_selectedButton].SelectSound);
                        _controls.SaveControls();

                        // Cleared last because the swap above still indexes the arrays with
                        // _activeButton.
                        _activeButton = -1;
                    }
                    else
                    {
                        // Read only when no gamepad button came this frame; the string starts with
                        // + or - for the direction, followed by the axis name.
                        string newAxis = _controls.CheckAnyAxisDown();
                        if (newAxis!=string.Empty)
                        {
                            // Axis, label and type are saved before the row changes so that a
                            // conflicting row can take them.
                            string prevAxis = _controls.GAControls[_activeButton];
                            string prevText = Buttons[_activeButton].Text2.text;
                            int prevType = _controls.GControlType[_activeButton];
                            // Type 1 for positive and 2 for negative, e.g. a result "+2" gives
                            // type 1, label "+JOYSTICK2" and stored axis "2".
                            if (newAxis.Remove(1)=="+") _controls.GControlType[_activeButton] = 1;
                            if (newAxis.Remove(1) == "-") _controls.GControlType[_activeButton] = 2;

                            Buttons[_activeButton].Text2.text = newAxis.Remove(1) + "JOYSTICK" + newAxis.Substring(1);
                            newAxis = newAxis.Substring(1);
                            _controls.GAControls[_activeButton] = newAxis;
                            // Runs after the type is set, since CheckDoubleAxis counts only rows
                            // on the same axis and with the same direction as the selected row.
                            int doubleButton = CheckDoubleAxis(newAxis);
                            if (doubleButton != -1)
                            {
                                Buttons[doubleButton].Text2.text = prevText;
                                _controls.GAControls[doubleButton] = prevAxis;

                                // The conflicting row also takes the active row's button binding,
                                // overwriting its own.
                                _controls.GBControls[doubleButton] = _controls.GBControls[_activeButton];
                                _controls.GControlType[doubleButton] = prevType;

                            }
                            _activeButton = -1;
                            Buttons[_selectedButton].Anim.SetBool("Toggled", false);

                            _aud.PlayOneShot(Buttons[_selectedButton].SelectSound);

                            _controls.SaveControls();

                        }
                    }
                }
            }
            else
            {
                // The frame that opened the row is skipped; input is read from the next frame on.
                _checkDelay = false;
            }
        }
	}
    /// <summary>
    /// Moves the highlight by toggling each Animator's Selected bool; ignored while a row is
    /// listening.
    /// </summary>
    void SelectButton(int id)
    {
        if (_activeButton == -1)
        {
            Buttons[_selectedButton].Anim.SetBool("Selected", false);
            Buttons[id].Anim.SetBool("Selected", true);
            _selectedButton = id;
        }
    }
    /// <summary>
    /// Returns the first other rebind row bound to btn, or -1 if none. On the gamepad only rows
    /// set to a button count, as an axis row keeps its former button unused.
    /// </summary>
    int CheckDoubleButton(KeyCode btn)
    {
        if (KeyboardControls)
        {
            // Stops two short of the end, so DefaultButton and DoneButton are never checked;
            // comparing with _selectedButton works because the selection is locked to the
            // listening row.
            for (int i = 0; i < Buttons.Length - 2; i++)
            {
                if (_controls.KControls[i] == btn && i != _selectedButton)
                {
                    return i;
                }
            }
        }
        else
        {
            for (int i = 0; i < Buttons.Length - 2; i++)
            {
                if (_controls.GBControls[i] == btn && i != _selectedButton && _controls.GControlType[i] == 0)
                {
                    return i;
                }
            }
        }
        return -1;
    }
    /// <summary>
    /// Returns the first other rebind row on the same axis and with the same type as the selected
    /// row, or -1; the same axis in the opposite direction, or a button row, is not a conflict.
    /// </summary>
    int CheckDoubleAxis(string axs)
    {
            for (int i = 0; i < Buttons.Length - 2; i++)
            {
                if (_controls.GAControls[i] == axs && i != _selectedButton && _controls.GControlType[i]== _controls.GControlType[_selectedButton])
                {
                    return i;
                }
            }

        return -1;
    }
    /// <summary>
    /// Rewrites each rebind row's label from SFControls in the same format as Init; Init must have
    /// run first, as it fills Buttons and _controls.
    /// </summary>
    public void RefreshControlButtons()
    {
        if (KeyboardControls)
        {
            for (int i = 0; i < ButtonNames.Length; i++)
            {

                Buttons[i].Text2.text = _controls.KControls[i].ToString();
            }
        }
        else
        {
            for (int i = 0; i < ButtonNames.Length; i++)
            {
                if (_controls.GControlType[i] == 0) Buttons[i].Text2.text = _controls.GBControls[i].ToString();
                if (_controls.GControlType[i] == 1) Buttons[i].Text2.text = "+JOYSTICK" + _controls.GAControls[i].ToString();
                if (_controls.GControlType[i] == 2) Buttons[i].Text2.text = "-JOYSTICK" + _controls.GAControls[i].ToString();

            }
        }
    }
}
