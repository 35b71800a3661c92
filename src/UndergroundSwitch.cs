/*
 * Keeps one underground on/off flag that is restored from saved preferences once loading
 * completes, or flipped by Switch. Either path toggles the button, saves the flag, refreshes POI
 * opacity, and moves every canvas rect at once to local Z 0 when on or 1000 when off.
 */
using DG.Tweening;
using UnityEngine;

public class UndergroundSwitch : MonoBehaviour
{
    public static UndergroundSwitch Instance;
    public bool isOpen = true;
    public RectTransform[] canvas;
    public ButtonTrigger buttonTrigger;
    void Awake()
    {
        Instance = this;
        // Runs after saves load and acts only when the saved value differs from the current flag,
        // so buttonTrigger.Change fires only on a real flip; unlike Switch, it never calls SetDK.
        PlayerPref.loadSaveComplate += () =>
        {
            var b = PlayerPref.GetBool("UndergroundSwitch", isOpen);
            if (isOpen != b)
            {
                isOpen = !isOpen;
                buttonTrigger.Change();
                PlayerPref.SetBool("UndergroundSwitch", isOpen);
                GameController.Instance.ReSetPOIOpacity();
                if (isOpen)
                {
                    foreach (var item in canvas)
                    {
                        item.DOLocalMoveZ(0, 0);
                    }
                }
                else
                {
                    foreach (RectTransform r in canvas)
                    {
                        r.DOLocalMoveZ(1000f, 0);
                    }
                }
            }

        };
    }
    /// <summary>
    /// Silently clicks each selected item that has the fixed layer name, lies in the current map's
    /// area and has isClcked different from b.
    /// </summary>
    void SetDK(bool b)
    {
        foreach (var item in GameController.Instance.itemSelectObj)
        {
            if (item.Value.item.layer_name == "山洞洞口" && MapSelect.Instance.MapArea[MapSelect.Instance.CurrentSelectMap].Contains(item.Value.itemArea) && item.Value.isClcked != b)
            {
                item.Value.ClickAudio = false;
                item.Value.Click();
            }
        }
    }
    public void Switch()
    {
        isOpen = !isOpen;
        buttonTrigger.Change();
        PlayerPref.SetBool("UndergroundSwitch", isOpen);
        GameController.Instance.ReSetPOIOpacity();

        if (isOpen)
        {
            foreach (var item in canvas)
            {
                item.DOLocalMoveZ(0, 0);
            }
            // AutoUnderDK counts as true when it was never saved.
            if (PlayerPref.GetBool("AutoUnderDK", true))
            {
                SetDK(true);
            }
        }
        else
        {
            foreach (RectTransform r in canvas)
            {
                r.DOLocalMoveZ(1000f, 0);
            }
            if (PlayerPref.GetBool("AutoUnderDK", true))
            {
                SetDK(false);
            }
        }
    }
}
