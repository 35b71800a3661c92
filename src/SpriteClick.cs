using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The marker's sorting, and its click.
/// </summary>
public class SpriteClick : MonoBehaviour, IPointerClickHandler
{
    public POIObj poiObj;

    /// <summary>
    /// A clicked marker sorts above the others, a ticked one below.
    /// </summary>
    public void SetDefaultSortingOrder()
    {
        int order = poiObj.isClicked ? 30 : poiObj.isSelected ? 10 : 20;
        poiObj.Outside.sortingOrder = order;
        poiObj.Inside.sortingOrder = order + 1;
        poiObj.Complete.sortingOrder = order + 2;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        poiObj.Click();
    }
}
