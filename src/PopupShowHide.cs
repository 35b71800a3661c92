using System;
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
    public Text coolDownText;
    public bool buttonSelected;

    /// <summary>
    /// Shows the marker and follows its timer until the popup closes or shows another.
    /// </summary>
    public void Show(POIObj poiObj)
    {
        pOIObj = poiObj;
        title.text = string.Join(",", poiObj.itemId_itemSelect.Values.Concat(poiObj.itemId_bxSelect.Values).Select(s => s.showName).Distinct()) + " " + poiObj.UID;
        poiObj.coolDownAction += CoolDown;
        CoolDown(poiObj.coolDown);
    }

    public void Close()
    {
        if (pOIObj != null)
        {
            pOIObj.coolDownAction -= CoolDown;
        }
    }

    /// <summary>
    /// The shown marker's timer: the time left while it is ticked (-1: none running), and the tick
    /// button's label in step with its tick.
    /// </summary>
    void CoolDown(float coolDown)
    {
        bool running = coolDown >= 0 && pOIObj.isSelected;
        coolDownText.gameObject.SetActive(running);
        if (running)
        {
            TimeSpan left = pOIObj.coolDownTimeSpan > TimeSpan.Zero ? pOIObj.coolDownTimeSpan : TimeSpan.Zero;
            coolDownText.text = CommonTools.SetTranslation("距离刷新 {0}:{1:mm\\:ss}", (int)left.TotalHours, left);
        }
        buttonSelected = !pOIObj.isSelected;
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
