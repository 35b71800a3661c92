using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on/off look of a switch's button.
/// </summary>
public class ButtonTrigger : MonoBehaviour
{
    public bool isOn = true;
    public Text text;

    public void Change()
    {
        isOn = !isOn;
        text.text = CommonTools.SetTranslation(isOn ? "开" : "关");
    }
}
