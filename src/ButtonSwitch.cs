using UnityEngine;

/// <summary>
/// A switch saved in PlayerPref under key; the saved value wins over the inspector's.
/// </summary>
public class ButtonSwitch : MonoBehaviour
{
    public string key;
    public bool isOpen = true;
    public ButtonTrigger buttonTrigger;

    void Awake()
    {
        if (PlayerPref.GetBool(key, isOpen) != isOpen)
        {
            isOpen = !isOpen;
            buttonTrigger.Change();
        }
    }

    public void Switch()
    {
        isOpen = !isOpen;
        buttonTrigger.Change();
        PlayerPref.SetBool(key, isOpen);
    }
}
