using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene's state: ticked markers and their times (saved), the item filters and the shared
/// switches that every marker follows.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Instance;
    public List<string> itemSelected = new List<string>();
    public Dictionary<string, string> itemTime = new Dictionary<string, string>();
    public Dictionary<int, POIObj> POIObjSelected = new Dictionary<int, POIObj>();
    public Dictionary<int, ItemSelect> itemSelectSelected = new Dictionary<int, ItemSelect>();
    public Dictionary<int, ItemSelect> bxSelectSelected = new Dictionary<int, ItemSelect>();
    public Dictionary<int, ItemSelect> itemSelectObj = new Dictionary<int, ItemSelect>();
    public List<string> AllUGStringList = new List<string>();
    public List<string> CurrentUGStringList = new List<string>();
    public bool poiVisible = true;
    public Action<bool> delegate_poivisible;
    public Action SetOpacity;
    public Transform itemContent;
    public Transform bxContent;
    public Transform poiContent;
    public AudioClip clickSound;

    string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "itemSelected.json"); }
    }

    void Awake()
    {
        Instance = this;
        if (File.Exists(SavePath))
        {
            JObject save = JObject.Parse(File.ReadAllText(SavePath));
            itemSelected = save["itemSelected"].ToObject<List<string>>();
            itemTime = save["itemTime"].ToObject<Dictionary<string, string>>();
        }
        MonoController.Instance.ReUpdateComplete += LoadItems;
    }

    void Start()
    {
        GitFunction.Instance.GetCurrentTime(res => { });
        LoadItems();
        Action loaded = PlayerPref.loadSaveComplate;
        PlayerPref.loadSaveComplate = null;
        if (loaded != null)
        {
            loaded();
        }
    }

    void OnDestroy()
    {
        if (MonoController._instance != null)
        {
            MonoController.Instance.ReUpdateComplete -= LoadItems;
        }
    }

    /// <summary>
    /// Makes one ItemSelect for each item of item.json that has none yet (items of an unknown area
    /// are left out), shows the selected items again from the loaded data (an item it no longer has
    /// is only deselected), then lists the chosen tabs again.
    /// </summary>
    void LoadItems()
    {
        MonoController mono = MonoController.Instance;
        AllUGStringList = mono.UGIndex_UGString.Values.ToList();
        CurrentUGStringList = new List<string>(AllUGStringList);
        foreach (KeyValuePair<int, JObject> pair in mono.id_item.Where(p => !itemSelectObj.ContainsKey(p.Key)))
        {
            int areaId = Utils.GetValueByKey<int>(pair.Value, "areaId");
            if (!mono.area_areaId.ContainsValue(areaId))
            {
                continue;
            }
            Item item = pair.Value.ToObject<Item>();
            bool isBx = pair.Value["typeIdList"].Values<int>().Any(mono.BxType_typeId.ContainsValue);
            GameObject go = new GameObject(item.name);
            go.SetActive(false);
            go.transform.SetParent(isBx ? bxContent : itemContent);
            go.AddComponent<Text>().text = item.name;
            ItemSelect select = go.AddComponent<ItemSelect>();
            select.item = item;
            select.itemArea = mono.area_areaId.First(p => p.Value == areaId).Key;
            select.isBx = isBx;
            select.showName = item.name;
            select.clickSound = clickSound;
            select.spriteNormal = new Sprite { name = item.iconTag };
            select.spriteSelected = new Sprite { name = item.iconTag + "_selected" };
            itemSelectObj.Add(item.id, select);
        }
        List<ItemSelect> selected = itemSelectSelected.Values.Concat(bxSelectSelected.Values).ToList();
        foreach (ItemSelect select in selected)
        {
            select.ClickAudio = false;
            select.Click();
        }
        StartCoroutine(SelectAgain(selected.Where(s => mono.id_item.ContainsKey(s.item.id)).ToList()));
        TypeChoose.Instance.ReClicked();
        BXSwitch.Instance.ReClick();
    }

    /// <summary>
    /// Selects the items again, without the click sound, in the next frame: the markers handed back
    /// are parked at the end of this one.
    /// </summary>
    IEnumerator SelectAgain(List<ItemSelect> selects)
    {
        yield return null;
        foreach (ItemSelect select in selects)
        {
            select.ClickAudio = false;
            select.Click();
        }
    }

    /// <summary>
    /// Lists the items of one type in the current map's areas and hides the rest of that list.
    /// </summary>
    public void ShowItems(int typeId, bool bx)
    {
        MonoController mono = MonoController.Instance;
        List<int> shown = new List<int>();
        foreach (Area area in MapSelect.Instance.MapArea[MapSelect.Instance.CurrentSelectMap])
        {
            if (mono.areaId_typeId_itemIds.TryGetValue(mono.area_areaId[area], out Dictionary<int, List<int>> types) && types.TryGetValue(typeId, out List<int> ids))
            {
                shown.AddRange(ids);
            }
        }
        foreach (ItemSelect select in itemSelectObj.Values.Where(s => s.isBx == bx))
        {
            select.gameObject.SetActive(shown.Contains(select.item.id));
        }
    }

    /// <summary>
    /// Selects again, without the click sound, each item saved for the current map (IdleSave,
    /// area + "_" + showName) that is not selected.
    /// </summary>
    public void ReSelectSaved(bool bx)
    {
        List<string> saved = MapSelect.Instance.IdleSave[MapSelect.Instance.CurrentSelectMap];
        foreach (ItemSelect select in itemSelectObj.Values.Where(s => s.isBx == bx && !s.isClcked && saved.Contains(s.itemArea + "_" + s.showName)).ToList())
        {
            select.ClickAudio = false;
            select.Click();
        }
    }

    public void SaveJson()
    {
        JObject save = new JObject { ["itemSelected"] = JArray.FromObject(itemSelected), ["itemTime"] = JObject.FromObject(itemTime) };
        File.WriteAllText(SavePath, save.ToString());
    }

    public void SwitchPOIVisible(bool b)
    {
        poiVisible = b;
        if (delegate_poivisible != null)
        {
            delegate_poivisible(b);
        }
    }

    public void ReSetPOIOpacity()
    {
        if (SetOpacity != null)
        {
            SetOpacity();
        }
    }

    /// <summary>
    /// Checks every ticked marker's timer again (expired ticks are cleared), then saves.
    /// </summary>
    public void coolDownFlush()
    {
        foreach (POIObj poi in POIObjSelected.Values.ToList())
        {
            poi.CheckSelect();
        }
        SaveJson();
    }
}
