/*
 * Pools marker objects created from the PointSP prefab and shares one object per POI id with a
 * reference count. Start stacks 1000 copies parked at z 1000; GetPOI returns the cached object for
 * an id or pops a fresh one, and the release methods lower the count and park the object under the
 * manager when it reaches zero. Parked objects stay in _dic_poi, so a later GetPOI for that id
 * reuses them rather than the stack. The destroy methods remove ids from both dictionaries.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using JEngine.Core;
using Sirenix.OdinInspector;
using UnityEngine;
using USEngine;

public class POIPoolManager : SerializedMonoBehaviour
{
    private Stack<GameObject> _stack_poi = new Stack<GameObject>();
    public Dictionary<int, GameObject> _dic_poi = new Dictionary<int, GameObject>();
    /// <summary>
    /// Reference count per POI id; a parked object can sit at 0 and returns to 1 on the next
    /// GetPOI.
    /// </summary>
    public Dictionary<int, int> _dic_num = new Dictionary<int, int>();
    static POIPoolManager instance;

    /// <summary>
    /// Creates a manager on a new object at z 1000 when none exists; Awake also assigns instance,
    /// so a manager already in the scene is used.
    /// </summary>
    public static POIPoolManager Instance
    {
        get
        {
            if (instance==null)
            {
                GameObject gameObject = new GameObject("POIPoolManager");
                gameObject.transform.DOMoveZ(1000,0);
                instance = gameObject.AddComponent<POIPoolManager>();
                
            }

            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        GeneratePOIs(1000);
    }

    private void GeneratePOIs(int amountOfPOIs)
    {
        for (int i = 0; i < amountOfPOIs; i++)
        {
            _stack_poi.Push(Instantiate(JResource.LoadRes<GameObject>("PointSP.prefab"),
                new Vector3(0, 0, 1000), Quaternion.identity, transform));
        }
        
        Debug.Log("GeneratePOIs,Now Count is:"+_stack_poi.Count.ToString());
        
    }

    /// <summary>
    /// isCache reports reuse and showNum the count after this call: a second request for id 7
    /// returns the same object with showNum 2.
    /// </summary>
    public GameObject GetPOI(int poiId, out bool isCache,out int showNum)
    {
        if ((isCache =_dic_poi.ContainsKey(poiId)))
        {
            _dic_num[poiId] ++;
            showNum =_dic_num[poiId];
        }
        else
        {
            if (_stack_poi.Count==0)
            {
                // An empty stack is refilled with another 1000 copies before popping.
                GeneratePOIs(1000);
            }
            _dic_poi.Add(poiId, _stack_poi.Pop());
            _dic_num.Add(poiId, 1);
            showNum = 1;
        }

        return _dic_poi[poiId];
    }

    /// <summary>
    /// Releases every marker in POIs for one item id, walking a copy because entries are removed
    /// from POIs. Sprites for the item are dropped only while more than one remains. A marker still
    /// held elsewhere redraws its icons; one reaching zero is parked and removed from POIs.
    /// </summary>
    public void ReleasePOIs(ref Dictionary<int, GameObject> POIs, int itemId)
    {
        Dictionary<int, GameObject> tempDic = new Dictionary<int, GameObject>(POIs);
        while (tempDic.Count!=0)
        {
            var poiPair = tempDic.First();
            var poi = poiPair.Value.GetComponent<POIObj>();
            //释放图片引用
            if (poi.spriteNormal.Count>1)
            {
                poi.spriteNormal.Remove(itemId);
            }

            if (poi.spriteSelected.Count>1)
            {
                poi.spriteSelected.Remove(itemId);
            }
            _dic_num[poi.poiId]--;
            if (_dic_num[poi.poiId]<=0)
            {
                poiPair.Value.transform.SetParent(transform);
                poiPair.Value.transform.DOMoveZ(1000, 0f);
                POIs.Remove(poiPair.Key);
            }
            else
            {
                poi.ResetImage();
            }

            tempDic.Remove(poiPair.Key);
        }
    }

    /// <summary>
    /// Same count rule for one object; the caller's collections are left unchanged.
    /// </summary>
    public void ReleasePOI(GameObject poi)
    {
        if ((--_dic_num[poi.GetComponent<POIObj>().poiId])<=0)
        {
            poi.transform.SetParent(transform);
            poi.transform.DOMoveZ(1000, 0f);
        }
    }
    
    /// <summary>
    /// Removes the id from both dictionaries before destroying, so a later GetPOI for it pops a new
    /// object.
    /// </summary>
    public void DestroyPOI(GameObject poi)
    {
        _dic_num.Remove(poi.GetComponent<POIObj>().poiId);
        _dic_poi.Remove(poi.GetComponent<POIObj>().poiId);
        DestroyImmediate(poi.gameObject);
    }

    public void DestroyAll()
    {
        foreach (var item in _dic_poi)
        {
            DestroyImmediate(item.Value);
        }
        _dic_num.Clear();
        _dic_poi.Clear();
    }
}
