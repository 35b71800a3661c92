/*
 * Keeps sound on or off across sessions by saving a "soundVisible" flag, and on Start toggles once
 * if the saved flag is false, so the mute state and button match it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSwitch : MonoBehaviour {
    public static SoundSwitch Instance;

    public ButtonTrigger buttonTrigger;

    public bool isOpen = true;

    void Awake()
    {
        Instance = this;
    }

    void Start () {
        if (!PlayerPref.HasKey("soundVisible"))
        {
            PlayerPref.SetBool("soundVisible", isOpen);
        }
        else if (!PlayerPref.GetBool("soundVisible"))
        {
            // This relies on isOpen starting true, because Switch inverts whatever the current
            // value is.
            Switch();
        }
    }

    public void Switch()
    {
        isOpen = !isOpen;
        AudioManager.Instance.audioSource.mute = !isOpen;
        buttonTrigger.Change();

        PlayerPref.SetBool("soundVisible", isOpen);
    }
}
