using UnityEngine;

/// <summary>
/// The on/off look of a switch's button.
/// </summary>
public class ButtonTrigger : MonoBehaviour
{
    public bool isOn = true;
    public TranslationText text;

    public void Change()
    {
        isOn = !isOn;
        text.ReSetText(isOn ? "开" : "关");
    }
}
