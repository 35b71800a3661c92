using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The area buttons: choosing an area covers the screen and switches to the area's map.
/// </summary>
public class ItemAreaController : MonoBehaviour
{
    public List<ItemAreaOther> listArea = new List<ItemAreaOther>();
    public Area area;

    public void ChooseArea(int index)
    {
        area = (Area)index;
        JumpScene.Instance.Open();
        MapSelect.Instance.SwitchMap(listArea.First(l => l.areaMapList.ContainsKey(area)).areaMapList[area]);
    }
}
