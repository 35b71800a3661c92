using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One item's filter button: selecting it shows the item's markers from the pool and counts the
/// ticked ones; deselecting hands them back.
/// </summary>
public class ItemSelect : MonoBehaviour, IPointerClickHandler
{
    public Item item;
    public Area itemArea;
    public string showName;
    public bool isBx;
    public bool isClcked;
    public bool ClickAudio = true;
    public int currentIndex;
    public int total;
    public Sprite spriteNormal;
    public Sprite spriteSelected;
    public AudioClip clickSound;
    public Dictionary<int, GameObject> POIs = new Dictionary<int, GameObject>();
    public GameObject cancel;

    public void OnPointerClick(PointerEventData eventData)
    {
        Click();
    }

    /// <summary>
    /// Plays the click sound unless ClickAudio was turned off for this click, then selects or
    /// deselects the item.
    /// </summary>
    public void Click()
    {
        if (ClickAudio)
        {
            AudioManager.Instance.PlayAudioOnce(clickSound);
        }
        ClickAudio = true;
        isClcked = !isClcked;
        if (isClcked)
        {
            Select();
        }
        else
        {
            Deselect();
        }
    }

    public void ReSetIndexText()
    {
        GetComponent<Text>().text = currentIndex + "/" + total;
    }

    int Count(JObject poiJson)
    {
        return poiJson["itemList"].Where(i => Utils.GetValueByKey<int>(i, "itemId") == item.id).Sum(i => Utils.GetValueByKey<int>(i, "count"));
    }

    void Select()
    {
        MonoController mono = MonoController.Instance;
        GameController game = GameController.Instance;
        GitFunction.Instance.GetCurrentTime(res => { });
        (isBx ? game.bxSelectSelected : game.itemSelectSelected)[item.id] = this;
        currentIndex = 0;
        total = mono.itemId_poiIds[item.id].Sum(poiId => Count(mono.id_poi[poiId]));
        foreach (int poiId in mono.itemId_poiIds[item.id])
        {
            JObject json = mono.id_poi[poiId];
            GameObject go = POIPoolManager.Instance.GetPOI(poiId, out bool isCache, out int showNum);
            POIObj poi = go.GetComponent<POIObj>();
            if (showNum == 1)
            {
                go.transform.SetParent(game.poiContent);
            }
            // A parked marker is filled again too, as an update may have changed its data.
            if (!isCache || showNum == 1)
            {
                Fill(poi, poiId, json);
            }
            int count = Count(json);
            (isBx ? poi.itemId_bxSelect : poi.itemId_itemSelect)[item.id] = this;
            poi.itemId_count[item.id] = count;
            poi.spriteNormal[item.id] = spriteNormal;
            poi.spriteSelected[item.id] = spriteSelected;
            // A ticked marker counts here; CheckSelect takes it back if its tick has expired.
            if (game.itemSelected.Contains(poiId.ToString()))
            {
                currentIndex += count;
            }
            poi.ResetImage();
            poi.CheckSelect();
            poi.CheckQDState();
            POIs[poiId] = go;
        }
        // Ticks that CheckSelect found expired are dropped from the save too.
        game.SaveJson();
        ReSetIndexText();

        cancel = new GameObject("Cancel_" + showName);
        cancel.transform.SetParent(MapSelect.Instance.CancelContent);
        ItemCancel itemCancel = cancel.AddComponent<ItemCancel>();
        if (isBx)
        {
            itemCancel.bxSelect = this;
        }
        else
        {
            itemCancel.itemSelect = this;
        }
        itemCancel.area = itemArea;
        itemCancel.showName = showName;
        cancel.AddComponent<Text>().text = showName;
    }

    /// <summary>
    /// Fills a marker from its JSON.
    /// </summary>
    void Fill(POIObj poi, int poiId, JObject json)
    {
        poi.name = "POI_" + poiId;
        poi.poiId = poiId;
        poi.UID = MonoController.Instance.GetUID(poiId);
        poi.json = json;
        poi.poi.xy = json["position"].ToObject<float[]>();
        poi.Init();
        poi.RefreshTime = Utils.GetValueByKey<float>(json, "refreshTime");
        poi.ExtraJson = Utils.GetValueByKey<JObject>(json, "extra");
        poi.hasExtra = poi.ExtraJson != null && poi.ExtraJson.HasValues;
        JObject island = Utils.GetValueByKey<JObject>(poi.ExtraJson, "island_state");
        poi.isQDExtra = island != null && island.HasValues;
        if (poi.isQDExtra)
        {
            JProperty state = island.Properties().First();
            poi.QDname_state = new KeyValuePair<string, List<string>>(state.Name, state.Value.ToObject<List<string>>());
        }
        poi.SetStyle(item.style);
        poi.InitUnderground();
        poi.InitQDState();
    }

    void Deselect()
    {
        GameController game = GameController.Instance;
        (isBx ? game.bxSelectSelected : game.itemSelectSelected).Remove(item.id);
        foreach (GameObject go in POIs.Values)
        {
            POIObj poi = go.GetComponent<POIObj>();
            poi.itemId_itemSelect.Remove(item.id);
            poi.itemId_bxSelect.Remove(item.id);
            poi.itemId_count.Remove(item.id);
        }
        POIPoolManager.Instance.ReleasePOIs(ref POIs, item.id);
        currentIndex = 0;
        // The button shows its name again until it is selected.
        GetComponent<Text>().text = showName;
        DestroyImmediate(cancel);
    }
}
