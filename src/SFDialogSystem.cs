/*
 * Loads up to 50 dialog entries from a text asset and reveals them in a window character by
 * character. ShowDialog spawns the window, splits the entry into speaker name and text, and
 * freezes anim. Update advances the reveal position over time, runs inline tags as the reveal
 * reaches them (pause, speed, voice clip), and writes the revealed prefix to the window. The
 * confirm control first speeds the reveal up, and once all text is shown it closes the window,
 * restores anim and stops the voices.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class SFDialogSystem : MonoBehaviour {
    public SFControls Controls;
    public Animator anim;
    public AudioSource[] VoiceSources;
    public AudioClip[] DialogVoice0, DialogVoice1, DialogVoice2;

    public TextAsset DialogFile;
    float _dialogSpeed = 40;
    public string[] Dialogs;
    public SFDialogWindow PrefDialogWindow;
    SFDialogWindow DialogObj;
    string _currentDialog;
    string _currentName;
    string _displayDialog;
    float _dialogPos;
    int _prevDialogPos;
    bool _skip;
    bool _dialogFinished;
    float _pauseUntil;
    bool _showingText;

	// Use this for initialization
	void Start () {
        // Entries are separated by "==": the character just before the marker is dropped with it,
        // and the two characters after it are skipped; slots past the last marker found above
        // index 0 stay null.
        Dialogs = new string[50];
        string allDialogs = DialogFile.text;
        for (int i = 0;i<Dialogs.Length;i++)
        {
            int pos = allDialogs.IndexOf("==");
            if (pos > 0) { 
                Dialogs[i] = allDialogs.Remove(pos-1);
                if (pos < allDialogs.Length - 3)
                {
                    allDialogs = allDialogs.Substring(pos + 4);
                }
                else allDialogs = string.Empty;
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	    
        // _dialogPos is a fractional character count, advancing 40 per second by default or 500
        // per second once skipped.
        if (_showingText && _dialogPos < _currentDialog.Length)
        {
            if (!_skip)
            {
                if (_dialogPos != 0)
                {
                    if (_pauseUntil < Time.time)
                    {
                        _dialogPos += Time.deltaTime * _dialogSpeed;
                    }
                }
                else
                {
                    // The first frame only moves to 0.1, which still rounds to 0; after that the
                    // text waits out the pause set by ShowDialog.
                    _dialogPos = 0.1f;
                }
            }
            else
            {
                _dialogPos += Time.deltaTime * 500;
            }
                int iDialogPos = Mathf.RoundToInt(_dialogPos);
                // Scans only the characters passed since the last frame, so each tag runs once as
                // the reveal reaches it and is then cut from the text.
                for (int i = _prevDialogPos; i <= iDialogPos; i++)
                {
                    if (i < _currentDialog.Length - 2)
                    {
                        // A tag is "<|", a letter, a number and "|>"; removing posEnd + 5
                        // characters deletes it whole, e.g. "<|p0.5|>" gives posEnd 3 and is 8
                        // long, and p pauses the reveal for that many seconds.
                        if (_currentDialog.Substring(i, 2) == "<|")
                        {
                            if (_currentDialog.Substring(i + 2, 1) == "p")
                            {
                                string numberStr = _currentDialog.Substring(i + 3);
                                int posEnd = numberStr.IndexOf("|>");
                                float num = float.Parse(numberStr.Remove(posEnd), CultureInfo.InvariantCulture);
                                _pauseUntil = Time.time + num;
                                _currentDialog = _currentDialog.Remove(i, posEnd + 5);

                            }
                            // Checked again from "<|", as a tag removed above shortens the text.
                            if (i < _currentDialog.Length - 2 && _currentDialog.Substring(i, 3) == "<|s")
                            {
                                string numberStr = _currentDialog.Substring(i + 3);
                                int posEnd = numberStr.IndexOf("|>");
                                float num = float.Parse(numberStr.Remove(posEnd), CultureInfo.InvariantCulture);
                                // The s tag sets characters per second, and the value stays for
                                // later dialogs too.
                                _dialogSpeed = num;
                                _currentDialog = _currentDialog.Remove(i, posEnd + 5);
                            }
                            if (i < _currentDialog.Length - 2 && _currentDialog.Substring(i, 3) == "<|v")
                            {
                                string numberStr = _currentDialog.Substring(i + 3);
                                int posEnd = numberStr.IndexOf("|>");
                                float num = float.Parse(numberStr.Remove(posEnd), CultureInfo.InvariantCulture);
                                // The v number packs three values: thousands pick the AudioSource,
                                // hundreds the clip array (0, 1 or 2), the rest the clip, e.g.
                                // 1203 plays DialogVoice2[3] on VoiceSources[1].
                                int voice = Mathf.FloorToInt(num / 1000);
                            int row = Mathf.FloorToInt((num-voice*1000)/100);
                            int dialog = Mathf.RoundToInt(num-(voice*1000+row*100));
                            AudioClip dialogClip = DialogVoice0[dialog];
                            if (row==1)
                            {
                                dialogClip = DialogVoice1[dialog];
                            }
                            if (row==2)
                            {
                                dialogClip = DialogVoice2[dialog];
                            }
                                VoiceSources[voice].clip = dialogClip;
                                VoiceSources[voice].Play();
                                _currentDialog = _currentDialog.Remove(i, posEnd + 5);
                            }
                        }
                    }
                }
            // Once the position reaches the end, the whole text is shown and the dialog counts as
            // finished.
            _prevDialogPos = iDialogPos;
            if (iDialogPos < _currentDialog.Length)
            {
                _displayDialog = _currentDialog.Remove(iDialogPos);
            }
            else
            {
                _displayDialog = _currentDialog;
                _dialogFinished = true;
            }
            DialogObj.DialogText.text = _displayDialog;
        }
        // Needs an open window; a press before the text is complete only skips ahead, a later
        // press closes it.
        if (Controls.CheckButtonDown(2) && DialogObj)
        {
            if (!_dialogFinished)
            {
                _skip = true;
            }
            else
            {
                _dialogFinished = false;
                Destroy(DialogObj.gameObject);
                // Restores the animator that ShowDialog froze.
                anim.speed = 1.0f;
                _skip = false;

                foreach (AudioSource s in VoiceSources)
                {
                    if (s)
                    {
                        s.Stop();
                    }
                }
            }
        }


	}
    public void ShowDialog(int id)
    {
        // Holds the reveal at the start for half a second.
        _pauseUntil = Time.time + 0.5f;
        DialogObj = Instantiate(PrefDialogWindow, PrefDialogWindow.transform.position, PrefDialogWindow.transform.rotation);
        // Entries are "name|text": everything before the first "|" becomes the speaker name.
        _currentName = Dialogs[id].Remove(Dialogs[id].IndexOf("|"));
        _currentDialog = Dialogs[id].Substring(Dialogs[id].IndexOf("|") + 1);

        DialogObj.DialogName.text = _currentName;
        _dialogPos = 0;
        _showingText = true;
        // Freezes anim until the window is closed in Update.
        anim.speed = 0.0f;

    }
}
