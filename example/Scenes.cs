// The host's part: what the Unity editor's scenes and prefabs hold. Registers the prefabs with JEngine's
// loader and the scenes with the scene manager, every object wired as the inspector would.
using System;
using System.Collections.Generic;
using System.Linq;
using cvAutoTrackCSharpImpl;
using JEngine.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Registers builders only; nothing is built here. The prefab keys must match what callers
    /// load, such as "Tips.prefab" in DownloadJson's error tip.
    /// </summary>
    public static void Register()
    {
        JResource.Register("Tips.prefab", GameObject.Prefab("Tips", BuildTips));
        JResource.Register("DoubleTips.prefab", GameObject.Prefab("DoubleTips", BuildDoubleTips));
        JResource.Register("PointSP.prefab", GameObject.Prefab("PointSP", BuildPoint));
        SceneManager.AddScene("Loading", BuildLoading);
        SceneManager.AddScene("Main", BuildMain);
    }

    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        // worldPositionStays false keeps the new object's local position, rotation and scale
        // instead of adjusting them to the parent.
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A scene or prefab root, built inactive so that every field is set before its Awake.</summary>
    static GameObject Root(string name, params Type[] types)
    {
        // Only RectTransform goes into the constructor; every other type is added after the object
        // is deactivated, so Root("Tips", RectTransform, Canvas) gets its Canvas while inactive
        // and none of the added components wakes before the builder fills its fields.
        GameObject go = new GameObject(name, types.Where(t => t == typeof(RectTransform)).ToArray());
        go.SetActive(false);
        foreach (Type type in types.Where(t => t != typeof(RectTransform)))
        {
            go.AddComponent(type);
        }
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static TranslationText Translated(string name, Transform parent, string source)
    {
        GameObject go = Make(name, parent);
        // Text is added before TranslationText, so it is already on the object when
        // TranslationText joins it; source is then set while the root is still inactive.
        go.AddComponent<Text>();
        TranslationText text = go.AddComponent<TranslationText>();
        text.source = source;
        return text;
    }

    static Button Click(GameObject go, UnityAction onClick)
    {
        Button button = go.AddComponent<Button>();
        // Host's click command reaches this listener through the Button's onClick.
        button.onClick.AddListener(onClick);
        return button;
    }

    static Sprite Blank(string name)
    {
        // Each carries only a name; no image or sound data is set.
        return new Sprite { name = name };
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static GameObject BuildTips()
    {
        GameObject root = Root("Tips", typeof(RectTransform), typeof(Canvas));
        // DownloadJson sets callback on clones of this prefab, while the return button's listener
        // is bound to tips.Return here.
        TipsController tips = root.AddComponent<TipsController>();
        tips.canvas = root.GetComponent<Canvas>();
        tips.text = Label("TipsText", root.transform, "");
        GameObject back = Make("TipsReturn", root.transform);
        Click(back, tips.Return);
        tips.returnText = Translated("TipsReturnText", back.transform, "返回");
        return root;
    }

    static GameObject BuildDoubleTips()
    {
        GameObject root = Root("DoubleTips", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup), typeof(CanvasScaler));
        DoubleTipsController tips = root.AddComponent<DoubleTipsController>();
        tips.canvas = root.GetComponent<Canvas>();
        tips.canvasGroup = root.GetComponent<CanvasGroup>();
        tips.canvasScaler = root.GetComponent<CanvasScaler>();
        tips.text = Label("DoubleTipsText", root.transform, "");
        tips.textTitle = Translated("DoubleTipsTitle", root.transform, "提示");
        tips.audioOn = Clip("popup_open");
        tips.audioOff = Clip("popup_close");
        GameObject confirm = Make("ConfirmButton", root.transform);
        // Confirm calls Close(true) alone, while cancel plays audioOff itself before calling
        // Close().
        Click(confirm, () => tips.Close(true));
        tips.textComfirm = Translated("ConfirmText", confirm.transform, "确认");
        GameObject cancel = Make("CancelButton", root.transform);
        Click(cancel, () =>
        {
            tips.PlayAudioOnce(tips.audioOff);
            tips.Close();
        });
        tips.textCancel = Translated("CancelText", cancel.transform, "取消");
        return root;
    }

    static GameObject BuildPoint()
    {
        // The marker root has no RectTransform; Root adds its BoxCollider2D after deactivation,
        // and the collider is read back for the POIObj.
        GameObject root = Root("PointSP", typeof(BoxCollider2D));
        POIObj poi = root.AddComponent<POIObj>();
        poi.transformSelf = root.transform;
        poi.boxCollider2D = root.GetComponent<BoxCollider2D>();
        poi.fixSize = root.AddComponent<FixSize>();
        poi.spriteClick = root.AddComponent<SpriteClick>();
        // SpriteClick gets a link back to its POIObj, which ClickPOI uses through poi.spriteClick
        // when it marks a marker clicked.
        poi.spriteClick.poiObj = poi;
        poi.Outside = Make("Outside", root.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        poi.Outside.sprite = Blank("outside");
        poi.Inside = Make("Inside", root.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        poi.Tempside = Make("Tempside", root.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        poi.Outline = Make("Outline", root.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        poi.Down = Make("Down", root.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        poi.Complete = Make("Complete", root.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // Complete starts fully transparent: white with alpha 0.
        poi.Complete.color = new Color(1, 1, 1, 0);
        poi.outSprite = Make("OutSprite", root.transform, typeof(SpriteRenderer));
        poi.underground_in = Make("UndergroundIn", root.transform, typeof(SpriteRenderer));
        // Both underground markers start inactive, unlike the other children.
        poi.underground_in.SetActive(false);
        poi.underground_out = Make("UndergroundOut", root.transform, typeof(SpriteRenderer));
        poi.underground_out.SetActive(false);
        poi.outlineNormal = Blank("outline");
        poi.outlineSelected = Blank("outline_selected");
        poi.downNormal = Blank("down");
        poi.downSelected = Blank("down_selected");
        poi.iconRefresh = root.AddComponent<IconRefresh>();
        // IconRefresh draws into the same Inside renderer POIObj holds, not a renderer of its own.
        poi.iconRefresh.spriteRenderer = poi.Inside;
        return root;
    }

    static void BuildLoading()
    {
        // DownloadJson lives here and its Awake calls DontDestroyOnLoad, so this root survives the
        // switch to Main, where UpdateButton reaches it through DownloadJson.Instance.
        GameObject managers = Root("Managers", typeof(MyUnityWebRequest), typeof(DownloadJson), typeof(PopTipsManager), typeof(cvAutoTrack));
        GameObject canvas = Root("LoadingCanvas", typeof(RectTransform));
        InitDownLoad init = canvas.AddComponent<InitDownLoad>();
        init.slider = Make("LoadingSlider", canvas.transform, typeof(Slider)).GetComponent<Slider>();
        init.text = Translated("LoadingText", canvas.transform, "正在加载");
        GameObject language = Root("LanguageManager");
        LanguageManager languageManager = language.AddComponent<LanguageManager>();
        languageManager.dropdown = Make("LanguageDropdown", language.transform, typeof(Dropdown)).GetComponent<Dropdown>();
        languageManager.dropdown.captionText = Label("LanguageCaption", languageManager.dropdown.transform, "");
        // A change of the dropdown's value reaches SwitchLanguage through this listener.
        languageManager.dropdown.onValueChanged.AddListener(languageManager.SwitchLanguage);
        // Activating wakes each root's components in this order: managers first, so
        // DownloadJson.Instance is set before LanguageManager and InitDownLoad wake.
        managers.SetActive(true);
        language.SetActive(true);
        canvas.SetActive(true);
    }

    /// <summary>Switch button: a Button, its look (ButtonTrigger, with its state text) and what it switches.</summary>
    static ButtonTrigger Trigger(GameObject go, bool isOn)
    {
        ButtonTrigger trigger = go.AddComponent<ButtonTrigger>();
        // isOn and the state text's source come from the same flag, matching the mapping
        // ButtonTrigger.Change uses, so look and state start in step.
        trigger.isOn = isOn;
        trigger.text = Translated(go.name + "State", go.transform, isOn ? "开" : "关");
        return trigger;
    }

    static ButtonSwitch SavedSwitch(string name, string key)
    {
        GameObject go = Root(name);
        ButtonSwitch buttonSwitch = go.AddComponent<ButtonSwitch>();
        buttonSwitch.key = key;
        // The trigger starts on because ButtonSwitch.isOpen defaults to true; ButtonSwitch.Awake
        // flips both together when the value saved under key differs.
        buttonSwitch.buttonTrigger = Trigger(go, true);
        return buttonSwitch;
    }

    static void BuildMain()
    {
        // Roots are collected and only activated at the end, so every cross-reference below is
        // wired before any of them wakes.
        List<GameObject> roots = new List<GameObject>();

        GameObject cameraObject = Root("Main Camera", typeof(Camera), typeof(cameraController));
        cameraObject.transform.position = new Vector3(0, 0, -10);
        // 1024 equals FixSize.baseSize, so markers start at a scale of sizeDelta × 1024 / 1024 =
        // 1.
        cameraObject.GetComponent<Camera>().orthographicSize = 1024;
        roots.Add(cameraObject);

        GameObject audio = Root("AudioManager", typeof(AudioSource));
        audio.AddComponent<AudioManager>().audioSource = audio.GetComponent<AudioSource>();
        roots.Add(audio);

        GameObject mapRoot = Root("Maps", typeof(RectTransform));
        GameController game = mapRoot.AddComponent<GameController>();
        game.itemContent = Make("ItemContent", mapRoot.transform).transform;
        game.bxContent = Make("BxContent", mapRoot.transform).transform;
        game.poiContent = Make("POIContent", mapRoot.transform).transform;
        game.clickSound = Clip("click");
        mapRoot.AddComponent<QDController>().currnetQDState["bd"] = "0-3";
        ItemAreaController areas = Make("AreaPanel", mapRoot.transform).AddComponent<ItemAreaController>();
        // Two area groups, each mapping its areas to the map that holds them; the loops below make
        // a camera point and a button for each key.
        areas.listArea.Add(new ItemAreaOther { areaMapList = { [Area.MD] = Map.提瓦特, [Area.LY] = Map.提瓦特 } });
        areas.listArea.Add(new ItemAreaOther { areaMapList = { [Area.DXKQ] = Map.地下矿区, [Area.TCQD] = Map.退潮群岛 } });
        MapSelect mapSelect = mapRoot.AddComponent<MapSelect>();
        mapSelect.itemAreaController = areas;
        mapSelect.CancelContent = Make("CancelContent", mapRoot.transform).transform;
        mapSelect.autoMapSwitch = mapRoot.AddComponent<AutoMapSwitch>();
        mapSelect.material = new Material { name = "MapMaterial" };
        mapSelect.material.SetFloat("SphereSide", 0.4f);
        mapSelect.matCanvas = Make("MatCanvas", mapRoot.transform, typeof(Canvas)).GetComponent<Canvas>();
        mapSelect.matCanvas.sortingOrder = -50;
        mapSelect.AreaTransform = new AreaTransformDictionary();
        // Running offset: it grows by 500 before each use, so the first area's point sits at (500,
        // -500, 0) and the second at (1000, -1000, 0), in the order the groups' keys enumerate.
        float x = 0;
        foreach (Map map in new[] { Map.提瓦特, Map.地下矿区, Map.退潮群岛 })
        {
            // Each map gets its own transform and two named textures, keyed by the map value.
            mapSelect.MapTransform[map] = Make("Map_" + map, mapRoot.transform, typeof(RectTransform)).GetComponent<RectTransform>();
            mapSelect.MapTexture[map] = new Texture2D { name = map + "_texture" };
            mapSelect.MapTexture2[map] = new Texture2D { name = map + "_outline" };
        }
        foreach (ItemAreaOther group in areas.listArea)
        {
            foreach (Area area in group.areaMapList.Keys)
            {
                mapSelect.AreaTransform[area] = Make("AreaPoint_" + area, mapRoot.transform).transform;
                mapSelect.AreaTransform[area].position = new Vector3(x += 500, -x, 0);
                // The foreach variable is fresh each iteration, so each button's lambda passes its
                // own area, not the last one.
                Click(Make("Area_" + area, areas.transform), () => areas.ChooseArea((int)area));
            }
        }
        roots.Add(mapRoot);

        GameObject tabs = Root("Tabs");
        TypeChoose typeChoose = tabs.AddComponent<TypeChoose>();
        foreach (MonoType type in Enum.GetValues(typeof(MonoType)))
        {
            // One tab button per MonoType value, passing the value as an int.
            Click(Make("Type_" + type, tabs.transform), () => typeChoose.Choose((int)type));
        }
        BXSwitch bxSwitch = tabs.AddComponent<BXSwitch>();
        foreach (BxType type in Enum.GetValues(typeof(BxType)))
        {
            Click(Make("Bx_" + type, tabs.transform), () => bxSwitch.Choose((int)type));
        }
        roots.Add(tabs);

        GameObject jump = Root("JumpScene");
        // The cover is wired before JumpScene wakes and hidden before the root is activated.
        jump.AddComponent<JumpScene>().cover = Make("JumpCover", jump.transform);
        jump.GetComponent<JumpScene>().cover.SetActive(false);
        roots.Add(jump);

        GameObject click = Root("ClickPOI");
        ClickPOI clickPOI = click.AddComponent<ClickPOI>();
        clickPOI.popup = Make("Popup", click.transform);
        // The popup's controls are built inside it, and the popup is hidden below until
        // ClickPOI.Click(POIObj) shows it.
        PopupShowHide popup = clickPOI.popup.AddComponent<PopupShowHide>();
        popup.title = Label("PopupTitle", clickPOI.popup.transform, "");
        GameObject tick = Make("TickButton", clickPOI.popup.transform);
        Click(tick, popup.Tick);
        popup.buttonText = Translated("TickText", tick.transform, "完成");
        popup.coolDownText = Label("CoolDownText", clickPOI.popup.transform, "");
        // The method group resolves to the parameterless ClickPOI.Click, the overload matching
        // UnityAction, which closes the popup and, if one is marked, unmarks the clicked marker.
        Click(Make("PopupClose", clickPOI.popup.transform), clickPOI.Click);
        clickPOI.popup.SetActive(false);
        roots.Add(click);

        GameObject sound = Root("SoundButton");
        SoundSwitch soundSwitch = sound.AddComponent<SoundSwitch>();
        soundSwitch.buttonTrigger = Trigger(sound, true);
        Click(sound, soundSwitch.Switch);
        roots.Add(sound);

        GameObject visible = Root("POIVisibleButton");
        // The label is not stored; only its TranslationText goes on the button.
        Translated("POIVisibleLabel", visible.transform, "显示标记");
        POIVisible poiVisible = visible.AddComponent<POIVisible>();
        poiVisible.buttonTrigger = Trigger(visible, true);
        Click(visible, poiVisible.Switch);
        roots.Add(visible);

        GameObject underground = Root("UndergroundButton");
        UndergroundSwitch undergroundSwitch = underground.AddComponent<UndergroundSwitch>();
        // This switch starts off: isOpen and its trigger are both false, unlike the others here.
        undergroundSwitch.isOpen = false;
        undergroundSwitch.buttonTrigger = Trigger(underground, false);
        RectTransform panel = Make("UndergroundPanel", underground.transform, typeof(RectTransform)).GetComponent<RectTransform>();
        // The panel sits 1000 units forward on z in local space.
        panel.localPosition = new Vector3(0, 0, 1000);
        undergroundSwitch.canvas = new[] { panel };
        Click(underground, undergroundSwitch.Switch);
        roots.Add(underground);

        ButtonSwitch refreshSwitch = SavedSwitch("AutoRefreshButton", "AutoRefresh");
        AutoRefresh autoRefresh = refreshSwitch.gameObject.AddComponent<AutoRefresh>();
        autoRefresh.buttonSwitch = refreshSwitch;
        // This button's click goes to AutoRefresh.SwitchRefresh, not ButtonSwitch.Switch; the
        // AutoUnderDK one below uses Switch, which toggles, updates its trigger and saves under
        // its key.
        Click(refreshSwitch.gameObject, autoRefresh.SwitchRefresh);
        roots.Add(refreshSwitch.gameObject);
        ButtonSwitch underSwitch = SavedSwitch("AutoUnderDKButton", "AutoUnderDK");
        Click(underSwitch.gameObject, underSwitch.Switch);
        roots.Add(underSwitch.gameObject);

        // Dropdown is passed through Root, so it too is added after the root is deactivated.
        GameObject version = Root("VersionDropdown", typeof(Dropdown));
        AutoMapVersion autoMapVersion = version.AddComponent<AutoMapVersion>();
        autoMapVersion.dropdown = version.GetComponent<Dropdown>();
        autoMapVersion.dropdown.captionText = Label("VersionCaption", version.transform, "");
        autoMapVersion.dropdown.onValueChanged.AddListener(autoMapVersion.SwitchVersion);
        autoMapVersion.ClickedSound = Clip("dropdown");
        autoMapVersion.ClickedSoundSwitch = Clip("switch");
        Click(Make("CheckUpdateButton", version.transform), autoMapVersion.CheckUpdate);
        Click(Make("DeleteResButton", version.transform), autoMapVersion.DeleteRes);
        Click(Make("DeleteCacheButton", version.transform), autoMapVersion.DeleteCache);
        roots.Add(version);

        GameObject update = Root("UpdateButton");
        // DownloadJson.Instance is read at click time; with loaded already true, StartDownload
        // downloads again and ends in ReStartInit instead of loading Main.
        Click(update, () => DownloadJson.Instance.StartDownload());
        roots.Add(update);

        // Activation follows the list order, so Awake calls run for the camera first, then audio,
        // maps, tabs and the rest; the Tabs root wakes BXSwitch, whose Instance GameController's
        // LoadItems uses.
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
    }
}
