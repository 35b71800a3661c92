/*
 * Drives one map marker: its position, layered sprites, selection state, refresh countdown and
 * transparency. Selection flows SetSelected → SetSelect → ResetImage: the flag is written into
 * GameController's shared itemSelected set and itemTime table, SetSelect registers the marker in
 * POIObjSelected and shifts the counters of every linked ItemSelect, and ResetImage rebuilds the
 * icon queue. CheckSelect reads the stored selection time to compute coolDown or to clear an
 * expired selection. SetAlphaImmediate recomputes transparency from visibility, hide-by-state,
 * underground data and player preferences, and GameController calls it back through the SetOpacity
 * and delegate_poivisible events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using I2.Loc;
using JEngine.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Object = System.Object;
using System.Threading.Tasks;

public class POIObj : MonoBehaviour
{
    public JObject json;
    public FixSize fixSize;
    public int poiId;
    public string UID;
    public float RefreshTime;
    public Vector3 xyz;
    public Transform transformSelf;
    public SpriteRenderer Outside;
    public SpriteRenderer Inside;
    public SpriteRenderer Tempside;
    public SpriteRenderer Outline;
    public SpriteRenderer Down;
    public SpriteRenderer Complete;
    public GameObject outSprite;
    public BoxCollider2D boxCollider2D;
    public SpriteClick spriteClick;
    /// <summary>
    /// Linked ItemSelect per item id; together with itemId_bxSelect and itemId_count these are read
    /// with the same keys, so itemId_count must hold every key of both dictionaries or the counter
    /// loops throw.
    /// </summary>
    public Dictionary<int, ItemSelect> itemId_itemSelect = new Dictionary<int, ItemSelect>();
    public Dictionary<int, ItemSelect> itemId_bxSelect = new Dictionary<int, ItemSelect>();
    /// <summary>
    /// How much each linked item's currentIndex moves when this marker is selected or deselected.
    /// </summary>
    public Dictionary<int, int> itemId_count = new Dictionary<int, int>();
    public string videoPath = "";
    public POI poi = new POI();
    /// <summary>
    /// Default local heights used by SetStyle for styles other than 1, 2 and 3, and also as the
    /// collider offset in that case.
    /// </summary>
    public float defaultSpriteY = 23.7f;
    public float defaultCompleteY = 21;
    public bool poi_visible = true;

    void Start()
    {
        // Only a non-origin position is copied into xyz, so a marker still at the origin keeps
        // whatever xyz already held (for example the value set by Init).
        if (transformSelf.position != Vector3.zero)
        {
            xyz = new Vector3(transformSelf.position.x, transformSelf.position.y, 0);
        }


        // Subscribed for the marker's lifetime; OnDestroy removes it again.
        GameController.Instance.SetOpacity += SetAlphaImmediate;//增加委托事件
    }

    /// <summary>
    /// Written by CheckLeft as whether the left mouse button went down this frame.
    /// </summary>
    private bool isLeft;
    public IconRefresh iconRefresh;
    public Sprite outlineNormal;
    public Sprite outlineSelected;
    public Sprite downNormal;
    public Sprite downSelected;
    public bool isSelected;
    /// <summary>
    /// Receives coolDown whenever CheckSelect or SetSelect(false) updates it; -1 is sent on
    /// deselect.
    /// </summary>
    public Action<float> coolDownAction;

    /// <summary>
    /// Cached icon sprites per item id, read by ResetImage; POIPoolManager.ReleasePOIs removes
    /// entries but always leaves at least one.
    /// </summary>
    public Dictionary<int, Sprite> spriteNormal = new Dictionary<int, Sprite>();
    public Dictionary<int, Sprite> spriteSelected = new Dictionary<int, Sprite>();
    /// <summary>
    /// Work queues rebuilt by ResetImage; only the one matching isSelected is passed to
    /// iconRefresh.
    /// </summary>
    Queue<Sprite> _spriteNormal = new Queue<Sprite>();
    Queue<Sprite> _spriteSelected = new Queue<Sprite>();
    /// <summary>
    /// -1 means no running countdown; otherwise a remaining fraction of the refresh period, clamped
    /// to at least 0.
    /// </summary>
    public float coolDown = -1;
    public TimeSpan coolDownTimeSpan = TimeSpan.Zero;
    public bool isStatic;
    public bool isStaticPopup;
    public bool hasExtra;
    public bool isQDExtra;
    public GameObject underground_out;
    public GameObject underground_in;
    /// <summary>
    /// Key names a state group looked up in QDController.currnetQDState; Value lists the states in
    /// which the marker counts as shown.
    /// </summary>
    public KeyValuePair<string, List<string>> QDname_state;
    public int style; //1\2走打开的，3走无打开的
    public bool isHovered;
    public bool isClicked;
    /// <summary>
    /// Styles 1, 2 and 3 center every sprite at local y 0 with a zero collider offset and hide
    /// outSprite; 3 also hides Complete. Any other style lifts Outside, Inside and Complete to the
    /// default heights, moves the collider up to match and shows outSprite, while Tempside keeps
    /// its position.
    /// </summary>
    public void SetStyle(int styleId)
    {
        style = styleId;
        switch (styleId)
        {
            case 3:
                Complete.gameObject.SetActive(false);
                // A DOTween move with zero duration, used to set the local y at once.
                Outside.transform.DOLocalMoveY(0, 0);
                Inside.transform.DOLocalMoveY(0, 0);
                Tempside.transform.DOLocalMoveY(0, 0);
                Complete.transform.DOLocalMoveY(0, 0);
                boxCollider2D.offset = Vector2.zero;
                outSprite.SetActive(false);
                fixSize.sizeDelta = 1.3f;
                break;
            case 1:
            case 2:
                Outside.transform.DOLocalMoveY(0, 0);
                Inside.transform.DOLocalMoveY(0, 0);
                Tempside.transform.DOLocalMoveY(0, 0);
                Complete.transform.DOLocalMoveY(0, 0);
                boxCollider2D.offset = Vector2.zero;
                outSprite.SetActive(false);
                fixSize.sizeDelta = 1.3f;
                break;
            default:
                Outside.transform.DOLocalMoveY(defaultSpriteY, 0);
                Inside.transform.DOLocalMoveY(defaultSpriteY, 0);
                Complete.transform.DOLocalMoveY(defaultCompleteY, 0);
                boxCollider2D.offset = new Vector2(0, defaultSpriteY);
                outSprite.SetActive(true);
                break;
        }

        // Re-applied after the layout change so sorting matches the new style.
        spriteClick.SetDefaultSortingOrder();
    }

    /// <summary>
    /// Rebuilds the icon queue: item ids from itemId_itemSelect come first, then ids found only in
    /// itemId_bxSelect. Unselected markers prefer the cached normal sprite; otherwise a cached
    /// selected sprite goes to the selected queue. While hovered or clicked, ids with no cached
    /// sprite for the current state add their ItemSelect's selected sprite. Static markers build
    /// the queues but load nothing.
    /// </summary>
    public void ResetImage()
    {
        // The queue building runs on a pool thread and Wait blocks the caller until it finishes,
        // so the queues are complete before LoadImage below reads them.
        Task.Run(() =>
        {
            _spriteNormal.Clear();
            _spriteSelected.Clear();
            // A copy, so removing item ids from it leaves only box ids that no item shares; for
            // example boxes {5, 9} and items {5} leave {9}.
            TempDic = new Dictionary<int, ItemSelect>(itemId_bxSelect);
            TempDicEtor = itemId_itemSelect.GetEnumerator();
            while (TempDicEtor.MoveNext())
            {
                //从宝箱列表中去除后，宝箱中不包含的都是item
                TempDic.Remove(TempDicEtor.Current.Key);
                if (!isSelected)
                {
                    if (spriteNormal.ContainsKey(TempDicEtor.Current.Key))
                    {
                        _spriteNormal.Enqueue(spriteNormal[TempDicEtor.Current.Key]);
                        // Skips the selected-sprite check so an id adds one sprite at most in this
                        // pass.
                        continue;
                    }
                }

                if (spriteSelected.ContainsKey(TempDicEtor.Current.Key))
                {
                    _spriteSelected.Enqueue(spriteSelected[TempDicEtor.Current.Key]);
                }
            }

            TempDicEtor = TempDic.GetEnumerator();
            while (TempDicEtor.MoveNext())
            {
                if (!isSelected)
                {
                    if (spriteNormal.ContainsKey(TempDicEtor.Current.Key))
                    {
                        _spriteNormal.Enqueue(spriteNormal[TempDicEtor.Current.Key]);
                        continue;
                    }
                }

                if (spriteSelected.ContainsKey(TempDicEtor.Current.Key))
                {
                    _spriteSelected.Enqueue(spriteSelected[TempDicEtor.Current.Key]);
                }
            }

            // Hover or click adds fallback sprites from the ItemSelect for ids lacking a cached
            // sprite in the current state's dictionary.
            if (isClicked || isHovered)
            {
                TempDicEtor = itemId_itemSelect.GetEnumerator();
                while (TempDicEtor.MoveNext())
                {
                    if (isSelected)
                    {
                        if (!spriteSelected.ContainsKey(TempDicEtor.Current.Key))
                        {
                            _spriteSelected.Enqueue(itemId_itemSelect[TempDicEtor.Current.Key].spriteSelected);
                        }
                    }
                    else
                    {
                        if (!spriteNormal.ContainsKey(TempDicEtor.Current.Key))
                        {
                            _spriteNormal.Enqueue(itemId_itemSelect[TempDicEtor.Current.Key].spriteSelected);
                        }
                    }
                }

                TempDicEtor = TempDic.GetEnumerator();
                while (TempDicEtor.MoveNext())
                {
                    if (isSelected)
                    {
                        if (!spriteSelected.ContainsKey(TempDicEtor.Current.Key))
                        {
                            _spriteSelected.Enqueue(TempDic[TempDicEtor.Current.Key].spriteSelected);
                        }
                    }
                    else
                    {
                        if (!spriteNormal.ContainsKey(TempDicEtor.Current.Key))
                        {
                            _spriteNormal.Enqueue(TempDic[TempDicEtor.Current.Key].spriteSelected);
                        }
                    }
                }
            }
        }).Wait();

        if (!isStatic)
        {
            if (isSelected)
            {
                iconRefresh.LoadImage(_spriteSelected);
            }
            else
            {
                iconRefresh.LoadImage(_spriteNormal);
            }
        }
    }

    private Dictionary<int, ItemSelect>.Enumerator TempDicEtor;

    /// <summary>
    /// Does work only when the requested state differs from registration in POIObjSelected:
    /// selecting registers, follows the shared visibility event, shows the selected outline and
    /// Complete, and raises the linked counters; deselecting reverses each step and resets the
    /// countdown to -1. The first call after creation (init true) does not raise counters, and a
    /// first call with false runs ResetImage once more.
    /// </summary>
    public void SetSelect(bool b)
    {
        if (b) //选中
        {
            if (!GameController.Instance.POIObjSelected.ContainsKey(poiId))
            {
                isSelected = b;
                ResetImage();
                GameController.Instance.POIObjSelected.Add(poiId, this);
                GameController.Instance.delegate_poivisible += POIVisible; //增加委托事件
                // Applies the current global visibility at once instead of waiting for the next
                // event.
                POIVisible(GameController.Instance.poiVisible);
                if (Outline != null)
                {
                    Outline.sprite = outlineSelected;
                }

                if (Down != null)
                {
                    Down.sprite = downSelected;
                }

                if (Complete != null)
                {
                    Complete.DOFade(alpha, 0.33f);
                }

                // On the first call the counters are left unchanged; later selections add
                // itemId_count to each linked ItemSelect.
                if (!init)
                {
                    foreach (var pair in itemId_itemSelect)
                    {
                        pair.Value.currentIndex += itemId_count[pair.Key];
                        pair.Value.ReSetIndexText();
                    }

                    foreach (var pair in itemId_bxSelect)
                    {
                        pair.Value.currentIndex += itemId_count[pair.Key];
                        pair.Value.ReSetIndexText();
                    }
                }
            }
        }
        else //没选中
        {
            if (GameController.Instance.POIObjSelected.ContainsKey(poiId))
            {
                isSelected = b;
                ResetImage();
                GameController.Instance.POIObjSelected.Remove(poiId);
                GameController.Instance.delegate_poivisible -= POIVisible; //移除委托事件
                // A deselected marker no longer follows the global visibility event, so it is
                // forced back to visible.
                POIVisible(true);
                if (Outline != null)
                {
                    Outline.sprite = outlineNormal;
                }

                if (Down != null)
                {
                    Down.sprite = downNormal;
                }

                if (Complete != null)
                {
                    Complete.DOFade(0, 0.33f);
                }

                foreach (var pair in itemId_itemSelect)
                {
                    // Decrements on every deselect, including the first one, while increments skip
                    // the first select.
                    pair.Value.currentIndex -= itemId_count[pair.Key];
                    pair.Value.ReSetIndexText();
                }

                foreach (var pair in itemId_bxSelect)
                {
                    pair.Value.currentIndex -= itemId_count[pair.Key];
                    pair.Value.ReSetIndexText();
                }

                coolDownTimeSpan = TimeSpan.Zero;
                coolDown = -1.0f;
                if (coolDownAction != null)
                    coolDownAction(coolDown);
            }
        }

        if (init)
        {
            init = false;
            if (!b)
            {
                ResetImage();
            }
        }
    }

    /// <summary>
    /// Only for group "bd": finds the first listed state that is not "0-0" yet contains a '0' and
    /// keeps the other half of it. "0-3" gives QD_bd_L_0 true and QD_bd_state "3"; "2-0" gives
    /// false and "2". With no such state isQD_bd_has_0 is false; other groups keep the earlier
    /// values.
    /// </summary>
    public void InitQDState()
    {
        if (!isQDExtra)
        {
            return;
        }

        if (QDname_state.Key == "bd")
        {
            foreach (var qdState in QDname_state.Value)
            {
                if (qdState != "0-0" && qdState.Contains("0"))
                {
                    isQD_bd_has_0 = true;
                    // Assigns the left half first; it is replaced by the right half only when the
                    // left half is "0".
                    QD_bd_L_0 = (QD_bd_state = qdState.Split('-')[0]) == "0";
                    if (QD_bd_L_0)
                    {
                        QD_bd_state = qdState.Split('-')[1];
                    }

                    return;
                }
            }

            isQD_bd_has_0 = false;
        }
    }

    public bool isQD_bd_has_0;
    public string QD_bd_state = "";
    public bool QD_bd_L_0 = true;

    /// <summary>
    /// Decides isUnderground from the extra data, then shows the matching underground marker and
    /// refreshes alpha. Keys are checked in a fixed order and only the first one present is read:
    /// "underground" uses its is_underground value, the inazuma and sumeru flags need a true
    /// boolean, and palace or desert2 need any child values.
    /// </summary>
    public void InitUnderground()
    {
        if (!hasExtra)
        {
            isUnderground = false;
            SetAlpha();
            return;
        }

        if (ExtraJson.TryGetValue("underground", out var underground))
        {
            isUnderground = Utils.GetValueByKey<bool>(underground, "is_underground");
        }
        else if (ExtraJson.TryGetValue("inazuma_underground", out var inazuma_underground))
        {
            try
            {
                // A value that cannot be read as a boolean throws, and the empty catch leaves
                // isUnderground as it was.
                if (inazuma_underground.ToObject<bool>() == true)
                {
                    isUnderground = true;
                }
            }
            catch
            {
            }
        }
        else if (ExtraJson.TryGetValue("sumeru_underground", out var sumeru_underground))
        {
            try
            {
                if (sumeru_underground.ToObject<bool>() == true)
                {
                    isUnderground = true;
                }
            }
            catch
            {
            }
        }
        else if (ExtraJson.TryGetValue("sumeru_palace", out var sumeru_palace))
        {
            if (sumeru_palace.HasValues)
                isUnderground = true;
        }
        else if (ExtraJson.TryGetValue("sumeru_desert2", out var sumeru_desert2))
        {
            if (sumeru_desert2.HasValues)
                isUnderground = true;
        }
        
        
        if (isUnderground)
        {
            try
            {
                // Region levels are read only from the "underground" entry; on any failure
                // UGStrings keeps its previous list.
                JToken ugs = Utils.GetValueByKey<JArray>(ExtraJson.GetValue("underground"), "region_levels");
                UGStrings = ugs.ToObject<List<string>>();
            }
            catch
            {
            }

            // Style 0 shows the outer underground marker, every other style the inner one.
            if (style == 0)
            {
                if (underground_in != null)
                    underground_in
                        ?.SetActive(false);
                if (underground_out != null)
                    underground_out?.SetActive(true);
            }
            else
            {
                if (underground_in != null)
                    underground_in
                        ?.SetActive(true);
                if (underground_out != null)
                    underground_out
                        ?.SetActive(false);
            }
        }
        else
        {
            if (underground_in != null)
                underground_in
                    ?.SetActive(false);
            if (underground_out != null)
                underground_out?.SetActive(false);
        }

        SetAlpha();
    }

    //true为展示(退出地区)
    public bool CheckQDState()
    {
        // Returns false and sets isQDHide only when the group's current state matches neither the
        // chosen "bd" half nor any listed state. On a match isQDHide is cleared only if one of
        // this marker's item ids is selected in itemSelectSelected or bxSelectSelected; otherwise
        // it stays as it was. With "0-3" stored, a current state of "5-3" matches because index 1
        // is compared.
        if (!isQDExtra)
        {
            return true;
        }

        if ((isQD_bd_has_0 && QDController.Instance.currnetQDState[QDname_state.Key].Split('-')[QD_bd_L_0 ? 1 : 0] == QD_bd_state) ||
            QDname_state.Value.Contains(QDController.Instance.currnetQDState[QDname_state.Key]))
        {
            foreach (var itemPair in itemId_count)
            {
                if (GameController.Instance.itemSelectSelected.ContainsKey(itemPair.Key) ||
                    GameController.Instance.bxSelectSelected.ContainsKey(itemPair.Key))
                {
                    isQDHide = false;
                    SetAlpha();
                    return true;
                }
            }

            return true;
        }
        else
        {
            isQDHide = true;
            SetAlpha();
            return false;
        }
    }

    public bool isQDHide;


    /// <summary>
    /// Reconciles selection with the refresh timer. RefreshTime 0, -2 or below -5 select with no
    /// timer. -1 and -3 refresh daily after a 4- or 8-hour shift, -4 every two days, -5 every three
    /// days, and a positive value is a period in milliseconds. When the period has passed and
    /// AutoRefresh is on, the id is cleared and the marker deselected; otherwise coolDown is sent
    /// to coolDownAction before selecting.
    /// </summary>
    public void CheckSelect()
    {
        if (GameController.Instance.itemSelected.Contains(poiId.ToString()))
        {
            if (RefreshTime == 0 || RefreshTime == -2 || RefreshTime < -5)
            {
                SetSelect(true);
                return;
            }
            bool needChange = false;
            if (!GameController.Instance.itemTime.ContainsKey(poiId.ToString()))
            {
                // A first sighting only stores the current time; needChange stays false and
                // coolDown keeps its old value.
                GameController.Instance.itemTime.Add(poiId.ToString(),PlayerPref.GetString("CurrentTime"));
            }
            else
            {
                if (RefreshTime == -1)
                {
                    DateTime targetDateTime =
                        Convert.ToDateTime(GameController.Instance.itemTime[poiId.ToString()]).ToUniversalTime()
                            .AddHours(4);
                    DateTime nowDateTime = Convert.ToDateTime(PlayerPref.GetString("CurrentTime")).ToUniversalTime()
                        .AddHours(4);
                    DateTime nextReft = targetDateTime.AddDays(1);
                    // Compares calendar dates after the shift; Duration makes the gap absolute, so
                    // a stored date after today also counts as passed.
                    TimeSpan dateDiff = nowDateTime.Date - targetDateTime.Date;

                    var passDays = dateDiff.Duration();
                    needChange = passDays.TotalDays > 0;
                    if (needChange == false || !PlayerPref.GetBool("AutoRefresh", true))
                    {
                        // Hours to the next shifted midnight over 24; at a shifted 18:00 that is 6
                        // / 24 = 0.25.
                        coolDownTimeSpan = nextReft.Date - nowDateTime;
                        coolDown = (float) coolDownTimeSpan.TotalHours / 24.0f;
                        coolDown = Mathf.Max(coolDown, 0);
                    }
                }
                else if (RefreshTime == -3)
                {
                    //8点刷新
                    DateTime targetDateTime =
                        Convert.ToDateTime(GameController.Instance.itemTime[poiId.ToString()]).ToUniversalTime()
                            .AddHours(8);
                    DateTime nowDateTime = Convert.ToDateTime(PlayerPref.GetString("CurrentTime")).ToUniversalTime()
                        .AddHours(8);
                    DateTime nextReft = targetDateTime.AddDays(1);
                    TimeSpan dateDiff = nowDateTime.Date - targetDateTime.Date;

                    TimeSpan passDays = dateDiff.Duration();
                    needChange = passDays.TotalDays > 0;
                    if (needChange == false || !PlayerPref.GetBool("AutoRefresh", true))
                    {
                        coolDownTimeSpan = nextReft.Date - nowDateTime;
                        coolDown = (float) coolDownTimeSpan.TotalHours / 24.0f;
                        coolDown = Mathf.Max(coolDown, 0);
                    }
                }
                else if (RefreshTime == -4)
                {
                    //2天刷新
                    DateTime targetDateTime =
                        Convert.ToDateTime(GameController.Instance.itemTime[poiId.ToString()]).ToUniversalTime()
                            .AddHours(8);
                    DateTime nowDateTime = Convert.ToDateTime(PlayerPref.GetString("CurrentTime")).ToUniversalTime()
                        .AddHours(8);
                    DateTime nextReft = targetDateTime.AddDays(2);
                    TimeSpan dateDiff = nowDateTime.Date - targetDateTime.Date;

                    TimeSpan passDays = dateDiff.Duration();
                    // More than one day apart, so the selection clears on the second calendar day
                    // after the stored one.
                    needChange = passDays.TotalDays > 1;
                    if (needChange == false || !PlayerPref.GetBool("AutoRefresh", true))
                    {
                        coolDownTimeSpan = nextReft.Date - nowDateTime;
                        // Hours until two days after the stored date, as a fraction of 48.
                        coolDown = (float) coolDownTimeSpan.TotalHours / 48.0f;
                        coolDown = Mathf.Max(coolDown, 0);
                    }
                }
                else if (RefreshTime == -5)
                {
                    //3天刷新
                    DateTime targetDateTime =
                        Convert.ToDateTime(GameController.Instance.itemTime[poiId.ToString()]).ToUniversalTime()
                            .AddHours(8);
                    DateTime nowDateTime = Convert.ToDateTime(PlayerPref.GetString("CurrentTime")).ToUniversalTime()
                        .AddHours(8);
                    DateTime nextReft = targetDateTime.AddDays(3);
                    TimeSpan dateDiff = nowDateTime.Date - targetDateTime.Date;

                    TimeSpan passDays = dateDiff.Duration();
                    needChange = passDays.TotalDays > 2;
                    if (needChange == false || !PlayerPref.GetBool("AutoRefresh", true))
                    {
                        coolDownTimeSpan = nextReft.Date - nowDateTime;
                        coolDown = (float) coolDownTimeSpan.TotalHours / 72.0f;
                        coolDown = Mathf.Max(coolDown, 0);
                    }
                }
                else
                {
                    DateTime targetDateTime =
                        Convert.ToDateTime(GameController.Instance.itemTime[poiId.ToString()]).ToUniversalTime();
                    DateTime nowDateTime = Convert.ToDateTime(PlayerPref.GetString("CurrentTime")).ToUniversalTime();
                    DateTime reft = targetDateTime.AddMilliseconds(RefreshTime);
                    // Period in milliseconds: with RefreshTime 3,600,000 and a selection 15
                    // minutes old, needChange is false and coolDown = 45 / 60 = 0.75.
                    needChange = nowDateTime.Subtract(targetDateTime).TotalMilliseconds >= RefreshTime;
                    if (needChange == false || !PlayerPref.GetBool("AutoRefresh", true))
                    {
                        coolDownTimeSpan = reft.Subtract(nowDateTime);
                        coolDown = (float) coolDownTimeSpan.TotalMilliseconds / RefreshTime;
                        coolDown = Mathf.Max(coolDown, 0);
                    }
                }
            }



            if (needChange == true && PlayerPref.GetBool("AutoRefresh", true))
            {
                GameController.Instance.itemSelected.Remove(poiId.ToString());
                GameController.Instance.itemTime.Remove(poiId.ToString());
                // While init is true this object has not yet run SetSelect, so it has not added
                // itself to POIObjSelected and the SetSelect(false) below would skip its
                // decrement; the counters are lowered here instead.
                if (init)
                {
                    foreach (var pair in itemId_itemSelect)
                    {
                        pair.Value.currentIndex -= itemId_count[pair.Key];
                        pair.Value.ReSetIndexText();
                    }
                    foreach (var pair in itemId_bxSelect)
                    {
                        pair.Value.currentIndex -= itemId_count[pair.Key];
                        pair.Value.ReSetIndexText();
                    }
                }

                SetSelect(false);
                return;
            }

            if (coolDownAction!=null)
                coolDownAction(coolDown);
            SetSelect(true);
        }
        else
        {
            SetSelect(false);
        }
    }



    /// <summary>
    /// True until the first SetSelect call finishes; gates the counter changes in SetSelect and
    /// CheckSelect.
    /// </summary>
    private bool init = true;
    private Dictionary<int, ItemSelect> TempDic = new Dictionary<int, ItemSelect>();


    public void Init()
    {
        // Converts the stored map coordinate to world space by fixed offsets with y negated: xy
        // (1000, 500) gives (472, -2690, 0).
        xyz = new Vector3(poi.xy[0] - 528, -poi.xy[1] - 2190, 0);
        transform.position = xyz;
    }

    /// <summary>
    /// Linear map of a clamped value: 5 in [0, 10] to [0, 1] gives 0.5.
    /// </summary>
    float MapRangeClamp(float value, float InFrom, float InEnd, float OutFrom, float OutEnd)
    {
        value = Mathf.Clamp(value,InFrom,InEnd);
        float inPut = Mathf.Abs(InEnd-InFrom);
        float AlphaPut = Mathf.Abs(value-InFrom)/inPut;
        return OutFrom +(OutEnd-OutFrom)*AlphaPut;
    }
    
    public void CheckLeft()
    {
        isLeft = Input.GetMouseButtonDown(0);
    }

    public List<string> UGStrings = new List<string>();
    public void Click()
    {
        ClickPOI.Instance.Click(this);
    }


    public float alpha = 1.0f;
    public float alphaMulti = 1.0f;
    public bool isUnderground = false;
    public bool staticTime = true;
    public bool forceAlphaOne;

    
    public JObject ExtraJson;
    public void SetAlpha()
    {
        SetAlphaImmediate();
    }

    /// <summary>
    /// True when the marker is underground and has no region levels, or when any level is either
    /// unknown to AllUGStringList or listed in CurrentUGStringList; false when all levels are known
    /// and none is current.
    /// </summary>
    public bool CheckCurrentUG()
    {
        if (!isUnderground)
        {
            return false;
        }

        if (UGStrings.Count == 0)
        {
            return true;
        }
        foreach (var ugString in UGStrings)
        {
            if (GameController.Instance.AllUGStringList.Contains(ugString))
            {
                if (GameController.Instance.CurrentUGStringList.Contains(ugString))
                {
                    return true;
                }
                else
                {
                    continue;
                }
            }
            else
            {
                return true;
            }
        }
        return false;
        
        
    }
    
    /// <summary>
    /// Base alpha is 1 for static markers, 0.33 while hidden by state, 1 when visible and 0.15 when
    /// not. For visible markers the underground switch then applies the stored opacity preference
    /// divided by 20 (10 gives 0.5): to markers outside the current underground levels when on, and
    /// to underground markers when off. alphaMulti scales the result and forceAlphaOne overrides
    /// it.
    /// </summary>
    public void SetAlphaImmediate()
    {
        alpha = isStatic ? 1 : poi_visible ? (isQDHide ? 0.33f : 1) : 0.15f;
        if (poi_visible)
        {
            if (PlayerPref.GetBool("UndergroundSwitch")) // F1开，切换至UG
            {
                //当是UG且点位来自UG时使用对应透明度，否则应用地面。
                alpha = CheckCurrentUG() ? alpha : PlayerPref.GetFloat("AboveMarkerOpacity") / 20f;
            }
            else // F1关，切换至地面
            {
                //当是再地面模式且点位有ug属性时串在透明度参数上
                alpha = isUnderground ? PlayerPref.GetFloat("UnderMarkerOpacity") / 20f : alpha;
            }
        }

        alpha *= alphaMulti;
        if (forceAlphaOne)
        {
            alpha = 1;
        }
        Color color = new Color(1, 1, 1, alpha);

        if (iconRefresh != null)
        {
            iconRefresh.SetVisible(color);
        }

        if (Down != null)
        {
            Down.color = new Color(1, 1, 1, alpha);
        }

        if (Outline != null)
        {
            Outline.color = new Color(1, 1, 1, alpha);
        }

        if (underground_in != null)
        {
            underground_in.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);
        }

        if (underground_out != null)
        {
            underground_out.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);
        }

        if (Complete != null)
        {
            // Complete stays fully transparent unless selected.
            Complete.color = isSelected ? new Color(1, 1, 1, alpha) : new Color(1, 1, 1, 0);
        }

        if (spriteClick != null)
        {
            spriteClick.SetDefaultSortingOrder();
        }

        // Outside is faded here only for static markers; the first call sets the color directly,
        // later calls tween over 0.2 seconds.
        if (isStatic)
        {
            if (staticTime)
            {
                Outside.color = color;
                staticTime = false;
            }
            else
            {
                Outside.DOFade(alpha, 0.2f);
            }
        }
    }

    public void POIVisible(bool poiVisible)
    {
        poi_visible = poiVisible;
        SetAlpha();
    }

    /// <summary>
    /// Entry point for user toggles: switches the popup's button if the popup shows this marker
    /// (any failure ignored), updates itemSelected, applies SetSelect, then asks for the current
    /// time. The callback stores or removes the selection time (not for RefreshTime 0 or -2),
    /// writes CurrentTime, re-runs CheckSelect and saves.
    /// </summary>
    public void SetSelected(bool selected)
    {
        if (selected != isSelected)
        {
            try
            {
                if (ClickPOI.Instance.popup.GetComponent<PopupShowHide>().pOIObj == this)
                {
                    ClickPOI.Instance.popup.GetComponent<PopupShowHide>().ButtonSelectOnlySwitch();
                }
            }
            catch
            {
            }

            isSelected = selected;
            if (isSelected)
            {
                if (!GameController.Instance.itemSelected.Contains(poiId.ToString()))
                {
                    GameController.Instance.itemSelected.Add(poiId.ToString());
                }
            }
            else
            {
                if (GameController.Instance.itemSelected.Contains(poiId.ToString()))
                {
                    GameController.Instance.itemSelected.Remove(poiId.ToString());
                }
            }

            SetSelect(isSelected);
            
            GitFunction.Instance.GetCurrentTime((res =>
            {
                if (isSelected)
                {
                    if (RefreshTime != 0 && RefreshTime != -2)
                    {
                        if (!GameController.Instance.itemTime.ContainsKey(poiId.ToString()))
                        {
                            GameController.Instance.itemTime.Add(poiId.ToString(),res);
                        }
                        else
                        {
                            GameController.Instance.itemTime[poiId.ToString()]=res;
                        }
                    }
                }
                else
                {
                    if (GameController.Instance.itemTime.ContainsKey(poiId.ToString()))
                    {
                        GameController.Instance.itemTime.Remove(poiId.ToString());
                    }
                }
                // CurrentDate is written inside its own callback, so it may update after the
                // CheckSelect and save below.
                GitFunction.Instance.GetCurrentWebTime(s =>
                {
                    PlayerPref.SetString("CurrentDate",s);
                });
                PlayerPref.SetString("CurrentTime",res);
                CheckSelect();
                GameController.Instance.SaveJson();
            }));
        }
    }

    /// <summary>
    /// Unsubscribes both handlers so GameController no longer calls a destroyed marker.
    /// </summary>
    private void OnDestroy()
    {
        if (GameController.Instance!=null)
        {
            GameController.Instance.SetOpacity -= SetAlphaImmediate; //移除委托事件
            GameController.Instance.delegate_poivisible -= POIVisible; //移除委托事件
        }
    }
}
