/*
 * Two-state button that controls either sound or music, chosen by type. Start reads the saved
 * preference and shows the matching on or off child object. Each press plays a click, flips the
 * local state, swaps the visuals and tells UISoundEffectController to turn that channel on or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundToggle : MonoBehaviour {

    public Type type;
    public GameObject onState;
    public GameObject offState;

    /// <summary>
    /// Read from preferences only in Start; after that it changes only on presses.
    /// </summary>
    bool isOn;

    void Start() {
        if (type == Type.SOUND)
            isOn = GamePreferences.preferences.isSoundOn;
        else
            isOn = GamePreferences.preferences.isMusicOn;

        if (isOn) {
            offState.SetActive(false);
            onState.SetActive(true);
        } else {
            offState.SetActive(true);
            onState.SetActive(false);
        }
    }

    public void OnButtonPressed() {

        UISoundEffectController.instance.PlayButtonClick();
        isOn = !isOn;

        if (isOn) {
            offState.SetActive(false);
            onState.SetActive(true);

            if (type == Type.SOUND)
                UISoundEffectController.instance.TurnSoundOn();
            else
                UISoundEffectController.instance.TurnMusicOn();

        } else {
            offState.SetActive(true);
            onState.SetActive(false);

            if (type == Type.SOUND)
                UISoundEffectController.instance.TurnSoundOff();
            else
                UISoundEffectController.instance.TurnMusicOff();
        }
    }

    /// <summary>
    /// Chooses which preference is read and which pair of controller methods is called.
    /// </summary>
    public enum Type {
        SOUND,
        MUSIC
    }
}
