using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The marker popup: the marker's items and a tick button.
/// </summary>
public class PopupShowHide : MonoBehaviour
{
    public POIObj pOIObj;
    public Text title;
    public TranslationText buttonText;
    public bool buttonSelected;

    public void Show(POIObj poiObj)
    {
        pOIObj = poiObj;
        title.text = string.Join(",", poiObj.itemId_itemSelect.Values.Concat(poiObj.itemId_bxSelect.Values).Select(s => s.showName).Distinct()) + " " + poiObj.UID;
        buttonSelected = !poiObj.isSelected;
        ButtonSelectOnlySwitch();
    }

    /// <summary>
    /// The tick button: the user ticks or unticks the marker.
    /// </summary>
    public void Tick()
    {
        pOIObj.SetSelected(!pOIObj.isSelected);
    }

    /// <summary>
    /// Flips only the tick button's look.
    /// </summary>
    public void ButtonSelectOnlySwitch()
    {
        buttonSelected = !buttonSelected;
        buttonText.ReSetText(buttonSelected ? "取消完成" : "完成");
    }
}
