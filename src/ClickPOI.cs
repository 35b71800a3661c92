using UnityEngine;

/// <summary>
/// The clicked marker and its popup.
/// </summary>
public class ClickPOI : MonoBehaviour
{
    public static ClickPOI Instance;
    public GameObject popup;
    public POIObj clicked;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Marks the marker clicked and shows the popup for it.
    /// </summary>
    public void Click(POIObj poiObj)
    {
        Click();
        clicked = poiObj;
        SetClicked(true);
        popup.SetActive(true);
        popup.GetComponent<PopupShowHide>().Show(poiObj);
    }

    /// <summary>
    /// Closes the popup.
    /// </summary>
    public void Click()
    {
        if (clicked != null)
        {
            SetClicked(false);
            clicked = null;
        }
        popup.GetComponent<PopupShowHide>().Close();
        popup.SetActive(false);
    }

    void SetClicked(bool b)
    {
        clicked.isClicked = b;
        clicked.ResetImage();
        clicked.spriteClick.SetDefaultSortingOrder();
    }
}
