/*
 * Switches which map is shown. Awake builds a map-to-areas index and gives every Map value empty
 * save lists. SwitchMap then runs one of two paths. For a different map, it tweens the material's
 * "SphereSide" property out, clears the cancel list and swaps textures. It also moves the new
 * map's RectTransform to z 0 and the others to z 1000, then tweens back. For the same map, it only
 * refreshes the selection and the camera. In fast mode, the entries in CancelContent are saved
 * under the map being left and clicked again after returning.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class MapSelect : SerializedMonoBehaviour
{

    /// <summary>
    /// Per map, an "area_showName" key for each saved selection; the same-map slow path checks it
    /// to decide which cancel entries to click.
    /// </summary>
    public Dictionary<Map, List<string>> IdleSave = new Dictionary<Map, List<string>>();
    /// <summary>
    /// The ItemSelect objects saved beside IdleSave (the bxSelect objects are stored here too),
    /// replayed with Click when the map is shown again in fast mode.
    /// </summary>
    public Dictionary<Map, List<ItemSelect>> IdleSaveFast = new Dictionary<Map, List<ItemSelect>>();
    /// <summary>
    /// Reverse index built in Awake: each map lists every area that maps to it in any
    /// ItemAreaOther's areaMapList.
    /// </summary>
    public Dictionary<Map, List<Area>> MapArea = new Dictionary<Map, List<Area>>();
    public static MapSelect Instance;
    /// <summary>
    /// A map is shown by moving its RectTransform to local z 0 and hidden by moving it to z 1000,
    /// both instantly (duration 0).
    /// </summary>
    public Dictionary<Map, RectTransform> MapTransform = new Dictionary<Map, RectTransform>();
    public Dictionary<Map, Texture2D> MapTexture = new Dictionary<Map, Texture2D>();
    public Dictionary<Map, Texture2D> MapTexture2 = new Dictionary<Map, Texture2D>();
    public ItemAreaController itemAreaController;
    public Map CurrentSelectMap;

    public Transform CancelContent;
    public AutoMapSwitch autoMapSwitch;
    public Material material;
    public Canvas matCanvas;
    /// <summary>
    /// Passed as the duration argument of both DOFloat tweens on "SphereSide", so it sets how long
    /// each half of the transition takes.
    /// </summary>
    public float SphereSide = 0.425f;

    [OdinSerialize]
    public AreaTransformDictionary AreaTransform;
    void Awake()
    {
        Instance = this;
        foreach (ItemAreaOther item in itemAreaController.listArea)
        {
            foreach (KeyValuePair<Area,Map> key in item.areaMapList)
            {
                // The first area for a map creates its list and later areas append. For example,
                // areas A and B both pointing at map M give MapArea[M] = {A, B}.
                if (!MapArea.ContainsKey(key.Value))
                    MapArea.Add(key.Value, new List<Area>() { key.Key });
                else
                    MapArea[key.Value].Add(key.Key);
            }
        }
        // CurrentSelectMap must already have entries in both texture dictionaries here, or
        // indexing throws before the save lists are built.
        material.SetTexture("OSTexture", MapTexture[CurrentSelectMap]);
        material.SetTexture("OutLineAlpha", MapTexture2[CurrentSelectMap]);
        // Every enum value gets lists up front, so SwitchMap can index IdleSave[map] for any map
        // without checking.
        foreach (Map item in System.Enum.GetValues(typeof(Map)))
        {
            IdleSave.Add(item, new List<string>());
            IdleSaveFast.Add(item, new List<ItemSelect>());
        }
        foreach (KeyValuePair<Map,RectTransform> key in MapTransform)
        {
            // The map whose enum value is 0 starts visible, and every other map is hidden.
            if (key.Key == 0)
                key.Value.DOLocalMoveZ(0, 0);
            else
                key.Value.DOLocalMoveZ(1000, 0);
        }
    }

    void Start()
    {
    }


    public void SwitchMap(Map map, bool fastMode = true)
    {
        if (CurrentSelectMap != map)
        {
            matCanvas.sortingOrder = 98;
            Camera.main.GetComponent<cameraController>().ChangeFOVAndPosition(2048, AreaTransform[itemAreaController.area].position, 0.4f, 0.4f);
            // This first tween drives "SphereSide" to -0.01. Everything else happens in its
            // onComplete callback, which runs after the tween ends.
            material.DOFloat(-0.01f, "SphereSide", SphereSide).SetEase(Ease.InOutQuad).onComplete = () =>
            {
                if (fastMode)
                {
                    // The map being left has its old snapshot cleared, so it is replaced rather
                    // than added to.
                    IdleSave[CurrentSelectMap].Clear();
                    IdleSaveFast[CurrentSelectMap].Clear();
                    foreach (ItemCancel item in CancelContent.GetComponentsInChildren<ItemCancel>())
                    {
                        if (item.itemSelect != null)
                        {
                            IdleSave[CurrentSelectMap].Add(item.area + "_" + item.showName);
                            IdleSaveFast[CurrentSelectMap].Add(item.itemSelect);
                            item.itemSelect.ClickAudio = false;
                        }
                        else if (item.bxSelect != null)
                        {
                            IdleSave[CurrentSelectMap].Add(item.area + "_" + item.showName);
                            IdleSaveFast[CurrentSelectMap].Add(item.bxSelect);
                            item.bxSelect.ClickAudio = false;
                        }
                        // Each entry is clicked even when it has neither itemSelect nor bxSelect,
                        // so the list is cleared either way; only the ones with a select are
                        // saved.
                        item.Click();
                    }
                    // If the target map's two saved lists differ in length, the replay below is
                    // skipped and the slower ReMapClick/ReMapClicked path runs instead.
                    if (IdleSave[map].Count != IdleSaveFast[map].Count)
                        fastMode = false;
                }
                else
                {
                    foreach (ItemCancel item in CancelContent.GetComponentsInChildren<ItemCancel>())
                    {
                        if (item.itemSelect != null)
                            item.itemSelect.ClickAudio = false;
                        else if (item.bxSelect != null)
                            item.bxSelect.ClickAudio = false;
                        item.Click();
                    }
                }
                foreach (KeyValuePair<Map, RectTransform> key in MapTransform)
                {
                    if (key.Key == map)
                        key.Value.DOLocalMoveZ(0, 0);
                    else
                        key.Value.DOLocalMoveZ(1000, 0);
                }
                // Set only after the snapshot above has been stored under the old map's key.
                CurrentSelectMap = map;
                if (fastMode)
                {
                    BXSwitch.Instance.ReClick();
                    TypeChoose.Instance.ReClicked();

                    // Saved selections for the new map are clicked again with ClickAudio turned
                    // off first.
                    foreach (ItemSelect item in IdleSaveFast[map])
                    {
                        item.ClickAudio = false;
                        item.Click();
                    }
                }
                else
                {

                    BXSwitch.Instance.ReMapClick();
                    TypeChoose.Instance.ReMapClicked();
                }
                ClickPOI.Instance.Click();
                // The textures are swapped while the effect is at -0.01, then the second tween
                // drives it back to 0.4.
                material.SetTexture("OSTexture", MapTexture[CurrentSelectMap]);
                material.SetTexture("OutLineAlpha", MapTexture2[CurrentSelectMap]);
                material.DOFloat(0.4f, "SphereSide", SphereSide).SetEase(Ease.InOutQuad).onComplete = () =>
                {
                    matCanvas.sortingOrder = -50;
                    JumpScene.Instance.Close();
                };
            };


        }
        else
        {
            // Same map: there is no material transition or texture swap; only the selection and
            // camera are refreshed.
            if (fastMode)
            {
                BXSwitch.Instance.ReClick();
                TypeChoose.Instance.ReClicked();
            }
            else
            {
                foreach (ItemCancel item in CancelContent.GetComponentsInChildren<ItemCancel>())
                {
                    // Only entries not saved for this map are clicked.
                    if (!IdleSave[map].Contains(item.area + "_" + item.showName))
                    {
                        if (item.itemSelect != null)
                            item.itemSelect.ClickAudio = false;
                        else if (item.bxSelect != null)
                            item.bxSelect.ClickAudio = false;
                        item.Click();
                    }
                }
                BXSwitch.Instance.ReMapClick();
                TypeChoose.Instance.ReMapClicked();
            }
            Camera.main.GetComponent<cameraController>().ChangeFOVAndPosition(2048, AreaTransform[itemAreaController.area].position, 0.6f, 0.6f);
            // The delay matches the 0.6 duration values passed to ChangeFOVAndPosition on the line
            // above.
            JumpScene.Instance.Invoke("Close", 0.6f);
        }
    }
}
