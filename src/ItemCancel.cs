using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An entry of the selected-items list; clicking it deselects its item.
/// </summary>
public class ItemCancel : MonoBehaviour, IPointerClickHandler
{
    public ItemSelect itemSelect;
    public ItemSelect bxSelect;
    public Area area;
    public string showName;

    public void OnPointerClick(PointerEventData eventData)
    {
        Click();
    }

    public void Click()
    {
        (itemSelect != null ? itemSelect : bxSelect).Click();
    }
}
