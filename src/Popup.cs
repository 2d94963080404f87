/*
 * Syncs the settings toggles with stored preferences each time the popup is enabled. Each toggle's
 * isOn and its animator's IsOn flag are set together so the visuals match, and vibration is read
 * only in the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{

    public Toggle _NumberToggle;
    public Toggle _MusicToggle;
    public Toggle _EffectsToggle;
    public Toggle _VibrateToggle;

    private void OnEnable()
    {
        // A missing key counts as shown (1), and any nonzero stored value is on.
        _NumberToggle.isOn = PlayerPrefs.GetInt(Const.SHOW_NUMBER, 1) != 0;
        _NumberToggle.animator.SetBool("IsOn", _NumberToggle.isOn);
        _MusicToggle.isOn = PlayerPrefs.GetInt(Const.MUSIC, Const.MUSIC_DEFAULT_VALUE) != 0;
        _MusicToggle.animator.SetBool("IsOn", _MusicToggle.isOn);
        _EffectsToggle.isOn = PlayerPrefs.GetInt(Const.SOUND_EFFECTS, Const.SOUND_EFFECTS_DEFAULT_VALUE) != 0;
        _EffectsToggle.animator.SetBool("IsOn", _EffectsToggle.isOn);

        if(Application.loadedLevelName == "Game") {
            _VibrateToggle.isOn = PlayerPrefs.GetInt(Const.VIBRATION, Const.VIBRATION_DEFAULT_VALUE) != 0;
            _VibrateToggle.animator.SetBool("IsOn", _VibrateToggle.isOn);
        }
    }
}
