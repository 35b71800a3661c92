/*
 * Loads the JSON data under persistentDataPath/Resources/POI_JSON_API into lookup dictionaries.
 * These cover UG strings, areas, types, icon urls, items, POIs from files 1.json, 2.json and so
 * on, and ids from id_stamp.json. StartInit also fills fixed tables from the Area, MonoType and
 * BxType enum values to numeric ids. The files are read in order: areas before types before items,
 * because each builds on the nested area/type/item index made by the one before. StartInit uses
 * Add, so calling it twice on the same dictionaries throws on duplicate keys; ReStartInit replaces
 * every dictionary first, reloads, then calls ReUpdateComplete.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MonoController : Sirenix.OdinInspector.SerializedMonoBehaviour
{

    /// <summary>
    /// Filled from id_stamp.json together with oldId_id; used by GetUID and GetID to translate
    /// between numeric POI ids and string ids.
    /// </summary>
    public Dictionary<int, string> id_oldId = new Dictionary<int, string>();
    public Dictionary<string, int> oldId_id = new Dictionary<string, int>();
    public Dictionary<int, JObject> id_poi = new Dictionary<int, JObject>();
    public Dictionary<int, JObject> id_item = new Dictionary<int, JObject>();
    public Dictionary<int, JObject> id_type = new Dictionary<int, JObject>();
    public Dictionary<int, JObject> id_area = new Dictionary<int, JObject>();
    public Dictionary<string, string> iconTag_url = new Dictionary<string, string>();
    public Dictionary<Area, int> area_areaId = new Dictionary<Area, int>();
    public Dictionary<MonoType, int> MonoType_typeId = new Dictionary<MonoType, int>();
    public Dictionary<BxType, int> BxType_typeId = new Dictionary<BxType, int>();
    /// <summary>
    /// For each item in item.json, the ids of POIs whose itemList names it, without duplicates.
    /// </summary>
    public Dictionary<int, List<int>> itemId_poiIds = new Dictionary<int, List<int>>();
    /// <summary>
    /// areaId → typeId → itemIds. Every loaded area gets a list for every loaded type, even an
    /// empty one.
    /// </summary>
    public Dictionary<int, Dictionary<int, List<int>>> areaId_typeId_itemIds = new Dictionary<int, Dictionary<int, List<int>>>();
    public Dictionary<int, string> UGIndex_UGString = new Dictionary<int, string>();
    public static MonoController _instance;
    /// <summary>
    /// Created lazily on first access on a new GameObject kept across scene loads; PlayerPref.Save
    /// runs only on that first creation.
    /// </summary>
    public static MonoController Instance
    {
        get
        {
            if (_instance == null)
            {

                GameObject obj = new GameObject("MonoController");
                _instance = obj.AddComponent<MonoController>();
                DontDestroyOnLoad(obj);
                PlayerPref.Save();
            }
            return _instance;
        }
    }
    public void StartInit()
    {
        //通过配置文件初始化
        string str = File.ReadAllText(Application.persistentDataPath + "/Resources/POI_JSON_API/UGIndex.json");
        // UGIndex.json is an object whose "list" holds {index, value} pairs; a repeated index
        // makes Add throw and stops StartInit.
        JObject jo = JObject.Parse(str);
        JArray ja_list = Utils.GetValueByKey<JArray>(jo, "list");
        foreach (JObject job_list in ja_list)
        {
            int index = Utils.GetValueByKey<int>(job_list, "index");
            string Des = Utils.GetValueByKey<string>(job_list, "value");
            UGIndex_UGString.Add(index, Des);
        }
        LocalFileJson file = DownloadJson.Instance.localFileJson;

        str = File.ReadAllText(Application.persistentDataPath + "/Resources/POI_JSON_API/area.json");
        // area.json and the files after it are top-level JSON arrays of objects.
        JArray ja = JArray.Parse(str);
        foreach (JObject job in ja)
        {
            int id = Utils.GetValueByKey<int>(job, "id");
            id_area.Add(id, job);
            areaId_typeId_itemIds.Add(id, new Dictionary<int, List<int>>());
        }
        str = File.ReadAllText(Application.persistentDataPath + "/Resources/POI_JSON_API/type.json");
        ja = JArray.Parse(str);
        foreach (JObject job in ja)
        {
            int id = Utils.GetValueByKey<int>(job, "id");
            id_type.Add(id, job);
            // Each type is added to every area already loaded, which is why area.json must be read
            // first.
            foreach (Dictionary<int, List<int>> key in areaId_typeId_itemIds.Values)
            {
                key.Add(id, new List<int>());
            }
        }
        str = File.ReadAllText(Application.persistentDataPath + "/Resources/POI_JSON_API/icon.json");
        ja = JArray.Parse(str);
        foreach (JObject job in ja)
        {
            iconTag_url.Add(job["tag"].ToString(), job["url"].ToString());
        }
        str = File.ReadAllText(Application.persistentDataPath + "/Resources/POI_JSON_API/item.json");
        ja = JArray.Parse(str);
        foreach (JObject job in ja)
        {
            int id = Utils.GetValueByKey<int>(job, "id");
            int areaId = Utils.GetValueByKey<int>(job, "areaId");
            // A POI list is created for each item here, so the POI loop below can add to it; item
            // ids not found here are ignored there.
            itemId_poiIds.Add(id, new List<int>());
            id_item.Add(id, job);
            foreach (JToken job_temp in job["typeIdList"])
            {
                int typeId = job_temp.Value<int>();
                // An item whose areaId or typeId was not loaded throws here; the error is
                // swallowed, so the item is simply not indexed under that pair.
                try
                {
                    areaId_typeId_itemIds[areaId][typeId].Add(id);
                }
                catch
                {

                }
            }
        }
        int id_i = 1;
        // Reads 1.json, 2.json and so on until the first missing number. For example, with files
        // 1, 2 and 4, only 1 and 2 are loaded.
        while (File.Exists(Application.persistentDataPath + "/Resources/POI_JSON_API/" + id_i + ".json"))
        {
            str = File.ReadAllText(Application.persistentDataPath + "/Resources/POI_JSON_API/" + id_i + ".json");
            ja = JArray.Parse(str);
            foreach (JObject job in ja)
            {
                int id = Utils.GetValueByKey<int>(job, "id");
                // A repeated POI id is logged with its file and key, and the first object is kept.
                // The duplicate's itemList is still indexed below under the same id.
                try
                {
                    id_poi.Add(id, job);
                }
                catch
                {
                    Debug.LogError(Application.persistentDataPath + "/Resources/POI_JSON_API/" + id_i + ".json,Key:" + id);
                }
                foreach (JObject job_item in job["itemList"])
                {
                    int itemid = Utils.GetValueByKey<int>(job_item, "itemId");
                    // Links to an item are skipped when the item is absent from item.json, or when
                    // this POI is already listed for it.
                    if (itemId_poiIds.ContainsKey(itemid) && !itemId_poiIds[itemid].Contains(id))
                        itemId_poiIds[itemid].Add(id);
                }
            }
            id_i++;
        }


        // Fixed area-to-id table. Any Area value without a case here maps to 0.
        foreach (Area item in Enum.GetValues(typeof(Area)))
        {
            int value = 0;
            switch (item)
            {
                case Area.MD:
                    value = 6;
                    break;
                case Area.LY:
                    value = 2;
                    break;
                case Area.TCQD:
                    value = 8;
                    break;
                case Area.ZCQD:
                    value = 9;
                    break;
                case Area.DQ:
                    value = 12;
                    break;
                case Area.DQ2:
                    value = 13;
                    break;
                case Area.DQ3:
                    value = 14;
                    break;
                case Area.YXG:
                    value = 15;
                    break;
                case Area.SJLXJ:
                    value = 16;
                    break;
                case Area.CYJY:
                    value = 3;
                    break;
                case Area.DXKQ:
                    value = 4;
                    break;
                case Area.QD28:
                    value = 10;
                    break;
                case Area.LJXS:
                    value = 17;
                    break;
                case Area.XM:
                    value = 19;
                    break;
                case Area.SM:
                    value = 21;
                    break;
                case Area.SD:
                    value = 22;
                    break;
                case Area.SY:
                    value = 23;
                    break;
                case Area.LXSJ:
                    value = 26;
                    break;
                case Area.FD:
                    value = 28;
                    break;
                case Area.FD2:
                    value = 29;
                    break;
                case Area.FD3:
                    value = 30;
                    break;
            }
            area_areaId.Add(item, value);
        }
        // Same pattern for types: MonoType values without a case map to 0.
        foreach (MonoType item in Enum.GetValues(typeof(MonoType)))
        {
            int value = 0;
            switch (item)
            {
                case MonoType.TX:
                    value = 2;
                    break;
                case MonoType.TC:
                    value = 3;
                    break;
                case MonoType.KW:
                    value = 4;
                    break;
                case MonoType.GW:
                    value = 5;
                    break;
                case MonoType.SC:
                    value = 6;
                    break;
                case MonoType.LJ:
                    value = 7;
                    break;
                case MonoType.JY:
                    value = 8;
                    break;
                case MonoType.HD:
                    value = 1;
                    break;
            }
            MonoType_typeId.Add(item, value);
        }
        // BxType values other than ZL and FS map to 0.
        foreach (BxType item in Enum.GetValues(typeof(BxType)))
        {
            int value = 0;
            switch (item)
            {
                case BxType.ZL:
                    value = 10;
                    break;
                case BxType.FS:
                    value = 11;
                    break;
            }
            BxType_typeId.Add(item, value);
        }
        str = File.ReadAllText(Application.persistentDataPath + "/Resources/POI_JSON_API/id_stamp.json");
        // id_stamp.json is one object whose keys are numeric POI ids and whose values are string
        // ids; entries with an empty value are skipped.
        JObject job_ = JObject.Parse(str);
        foreach (KeyValuePair<string, JToken> key in job_)
        {
            try
            {
                if (key.Value.ToString() != "")
                {
                    // A non-numeric key throws before either Add and is skipped. If oldId_id.Add
                    // throws on a repeated value, the id_oldId entry stays. For example,
                    // {"5":"A","6":"A"} gives id_oldId {5:A, 6:A} but oldId_id {A:5}.
                    id_oldId.Add(int.Parse(key.Key), key.Value.ToString());
                    oldId_id.Add(key.Value.ToString(), int.Parse(key.Key));
                }
            }
            catch
            {

            }
        }
    }
    /// <summary>
    /// POI更新调用此函数
    /// </summary>
    public void ReStartInit()
    {
        // New dictionary objects are assigned rather than cleared, so any other code holding the
        // old references still sees the previous data.
        id_oldId = new Dictionary<int, string>();
        oldId_id = new Dictionary<string, int>();
        id_poi = new Dictionary<int, JObject>();
        id_item = new Dictionary<int, JObject>();
        id_type = new Dictionary<int, JObject>();
        id_area = new Dictionary<int, JObject>();
        iconTag_url = new Dictionary<string, string>();
        area_areaId = new Dictionary<Area, int>();
        MonoType_typeId = new Dictionary<MonoType, int>();
        BxType_typeId = new Dictionary<BxType, int>();
        itemId_poiIds = new Dictionary<int, List<int>>();
        areaId_typeId_itemIds = new Dictionary<int, Dictionary<int, List<int>>>();
        UGIndex_UGString = new Dictionary<int, string>();
        StartInit();
        // Only exceptions from the callback reach UpdateError; an exception from StartInit above
        // propagates to the caller.
        if (ReUpdateComplete != null)
        {
            try
            {
                ReUpdateComplete();
            }
            catch(Exception e)
            {
                UpdateError(e);
            }
        }
    }

    /// <summary>
    /// Shows a Tips prefab with sort order 10000 and a translated message carrying the exception
    /// text; its button callback quits the application.
    /// </summary>
    public void UpdateError(Exception exp)
    {
        TipsController tipsController = UnityEngine.Object.Instantiate(JEngine.Core.JResource.LoadRes<GameObject>("Tips.prefab", JEngine.Core.JResource.MatchMode.AutoMatch)).GetComponent<TipsController>();
        tipsController.SetText(CommonTools.SetTranslation("数据更新失败，请尝试重启客户端,错误代码:{0}", exp.Message));
        tipsController.SetSort(10000);
        tipsController.SetReturnText(CommonTools.SetTranslation("退出客户端"));
        tipsController.callback = () =>
        {
            Application.Quit();
        };
    }
    /// <summary>
    /// Returns the id_stamp string id when one exists, otherwise the number as text, for example 42
    /// → "42".
    /// </summary>
    public string GetUID(int poiId)
    {
        if (id_oldId.ContainsKey(poiId))
            return id_oldId[poiId];
        else
            return poiId.ToString();
    }
    /// <summary>
    /// Reverse of GetUID. An unknown string is parsed as a number, for example "17" → 17, and any
    /// string that neither matches nor parses gives -1.
    /// </summary>
    public int GetID(string UID)
    {
        if (oldId_id.ContainsKey(UID))
            return oldId_id[UID];
        int id = -1;
        try
        {
            id = int.Parse(UID);
        }
        catch
        {
        }
        return id;
    }
    /// <summary>
    /// Invoked after each ReStartInit reload, if set.
    /// </summary>
    public Action ReUpdateComplete;
}
