/*
 * Builds the version dropdown from a remote version list plus the version folders found under
 * persistentDataPath/DLL, marking the downloaded ones and selecting the entry that matches
 * cvAutoTrack's local version. Start does the rebuild. Unity calls it once as its Start message,
 * Awake hooks it to the init-complete and language-reset events, and the update check and DLL
 * cleanup call it again. versionList is kept index-aligned with dropdown.options so SwitchVersion
 * can turn a selected index into a version string. Both cleanup methods only open a confirm
 * dialog, and their file work runs in its callback.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JEngine.Core;
using cvAutoTrackCSharpImpl;
using Malee;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

public class AutoMapVersion : MonoBehaviour, IPointerClickHandler
{
    public Dropdown dropdown;
    /// <summary>
    /// Holds the last list response that parsed; it is replaced only when a request succeeds.
    /// </summary>
    public JArray json;
    public AudioClip ClickedSound;
    public AudioClip ClickedSoundSwitch;
    
    /// <summary>
    /// Entry i is the version behind dropdown option i; Start clears and fills both together to
    /// keep that alignment.
    /// </summary>
    public List<string> versionList=new List<string>();

    public void OnPointerClick(PointerEventData eventData)
    {
        if (dropdown.interactable)
        {
            AudioManager.Instance.PlayAudioOnce(ClickedSound);
        }

        // While a download runs, the opened dropdown is closed again with OnCancel and the
        // downloader shows its tips instead, so the version cannot change mid-download.
        if (cvAutoTrack.Instance.downLoad.isDownloading)
        {
            //自动追踪正在下载时，禁用下拉框
            cvAutoTrack.Instance.downLoad.CreateTips(null);
            dropdown.OnCancel(eventData);
        }
    }


    private void Awake()
    {
        // Rebuilding on language reset is what re-translates the "（✓）" suffix on downloaded
        // entries.
        cvAutoTrack.Instance.initComplete += Start;
        LanguageManager.Ins.ReSetLanguage += Start;
    }

    private void OnDestroy()
    {
        // Either singleton may be null at teardown, so each unsubscribe is guarded separately.
        if (cvAutoTrack.Instance != null)
        {
            cvAutoTrack.Instance.initComplete -= Start;
        }
        if (LanguageManager.Ins != null)
        {
            LanguageManager.Ins.ReSetLanguage -= Start;
        }
    }
    
    /// <summary>
    /// 手动检查更新（会不断弹出忽略版本和新版本的提示）
    /// </summary>
    public void CheckUpdate()
    {
        // The first callback handles the no-update case. The second parses the response JSON for
        // its "version" field. Start runs right after the call is made, not from inside either
        // callback.
        cvAutoTrack.Instance.checkUpdate(
            res =>
            {
                GameObject go = Instantiate(JResource.LoadRes<GameObject>("Tips.prefab"));
                TipsController tips = go.GetComponent<TipsController>();
                tips.SetText(CommonTools.SetTranslation("当前已是最新版本，无需更新"));
                tips.SetSort(10000);
            }, res =>
            {
                string version = Utils.GetValueByKey<string>(
                    JObject.Parse(res), "version");
                GameObject go = Instantiate(JResource.LoadRes<GameObject>("Tips.prefab"));
                TipsController tips = go.GetComponent<TipsController>();
                tips.SetText(CommonTools.SetTranslation("最新版本为{0},建议更新",version));
                tips.SetSort(10000);
            });
        Start();
    }
    
    /// <summary>
    /// 清理过旧的DLL
    /// </summary>
    public void DeleteRes()
    {
        GameObject go = Instantiate(JResource.LoadRes<GameObject>("DoubleTips.prefab"));
        DoubleTipsController doubleTipsController = go.GetComponent<DoubleTipsController>();
        doubleTipsController.SetText(CommonTools.SetTranslation("清理后未加载的自动追踪模块需要重新下载，请确认！"));
        doubleTipsController.SetComfirmText("清理");
        doubleTipsController.SetSort(10000);
        // Nothing happens until the user confirms; if the DLL folder does not exist, the callback
        // does nothing and shows no tip.
        doubleTipsController.callback = () =>
        {
            string path = Path.Combine(Application.persistentDataPath, "DLL");
            if (Directory.Exists(path))
            {
                try
                {
                    // With no version loaded, the whole folder is deleted recursively and
                    // recreated empty, so later scans still find the directory.
                    if (cvAutoTrack.Instance.loadedVersion.Count==0)
                    {
                        Directory.Delete(path,true);
                        Directory.CreateDirectory(path);
                        Start();
                        
                        GameObject tipsgo = Instantiate(JResource.LoadRes<GameObject>("Tips.prefab"));
                        TipsController tipsController = tipsgo.GetComponent<TipsController>();
                        tipsController.SetText(CommonTools.SetTranslation("清理完毕！"));
                        tipsController.SetSort(10000);
                        return;
                    }
                    //清理除已加载DLL外的DLL
                    DirectoryInfo folder = new DirectoryInfo(path);
                    // The search is recursive, so files in every version subfolder are checked.
                    // For example, with loadedVersion ["1.2"], DLL/1.2/CVAUTOTRACK.dll stays and
                    // DLL/1.1/CVAUTOTRACK.dll is removed.
                    FileInfo[] files = folder.GetFiles("*", SearchOption.AllDirectories);
                    for (int i = 0; i < files.Length; i++) 
                    {
                        // A file survives when its folder name is a loaded version or it is
                        // version.json; the folder name is the name of the file's own folder.
                        if (!cvAutoTrack.Instance.loadedVersion.Contains(files[i].Directory.Name)&&files[i].Name!="version.json")
                        {
                            // Only files are deleted, so emptied version folders stay on disk.
                            // Start lists folders only when they contain CVAUTOTRACK.dll, so those
                            // folders drop out of the dropdown.
                            File.Delete(files[i].FullName);
                        }
                    }
                    Start();
                    
                    // Its own block, as the names are taken in the block above.
                    {
                        GameObject tipsgo = Instantiate(JResource.LoadRes<GameObject>("Tips.prefab"));
                        TipsController tipsController = tipsgo.GetComponent<TipsController>();
                        tipsController.SetText(CommonTools.SetTranslation("清理完毕！"));
                        tipsController.SetSort(10000);
                    }
                    
                }
                catch
                {
                    // Any exception in either branch lands here, such as a file that cannot be
                    // deleted. Files removed before the failure stay removed.
                    GameObject tipsgo = Instantiate(JResource.LoadRes<GameObject>("Tips.prefab"));
                    TipsController tipsController = tipsgo.GetComponent<TipsController>();
                    tipsController.SetText(CommonTools.SetTranslation("清理失败，请尝试重启客户端后再次清理！"));
                    tipsController.SetSort(10000);
                }

            }
        };

    }
    
    /// <summary>
    /// 清理xml缓存(该方法在xml未成功加载时会发挥作用，重启时只有缓存文件存在且未加载dll时才有提示数据的作用)
    /// </summary>
    public void DeleteCache()
    {

        GameObject go = Instantiate(JResource.LoadRes<GameObject>("DoubleTips.prefab"));
        DoubleTipsController doubleTipsController = go.GetComponent<DoubleTipsController>();
        doubleTipsController.SetText(CommonTools.SetTranslation("清理后自动追踪模块需要重新进行缓存，请确认！"));
        doubleTipsController.SetComfirmText("清理");
        doubleTipsController.SetSort(10000);
        doubleTipsController.callback = () =>
        {
            // The cache is removed only while no version is loaded; otherwise the failure tip is
            // shown without touching the file.
            if (cvAutoTrack.Instance.loadedVersion.Count == 0)
            {
                // This path is relative to the process working directory, not to
                // persistentDataPath like the DLL folder.
                string path = Path.Combine(System.Environment.CurrentDirectory, "cvAutoTrack_Cache.xml");
                // A missing cache file gives no tip at all.
                if (File.Exists(path))
                {
                    try
                    {
                        File.Delete(path);
                        
                        GameObject tipsgo = Instantiate(JResource.LoadRes<GameObject>("Tips.prefab"));
                        TipsController tipsController = tipsgo.GetComponent<TipsController>();
                        tipsController.SetText(CommonTools.SetTranslation("清理完毕！"));
                        tipsController.SetSort(10000);
                    }
                    catch
                    {
                        GameObject tipsgo = Instantiate(JResource.LoadRes<GameObject>("Tips.prefab"));
                        TipsController tipsController = tipsgo.GetComponent<TipsController>();
                        tipsController.SetText(CommonTools.SetTranslation("清理失败，请尝试重启客户端后再次清理！"));
                        tipsController.SetSort(10000);
                    }
                }
            }
            else
            {
                GameObject tipsgo = Instantiate(JResource.LoadRes<GameObject>("Tips.prefab"));
                TipsController tipsController = tipsgo.GetComponent<TipsController>();
                tipsController.SetText(CommonTools.SetTranslation("清理失败，请尝试重启客户端后再次清理！"));
                tipsController.SetSort(10000);
            }
        };
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void Start()
    {
        MyUnityWebRequest.Instance.Get("http://download.api.trackmaps.example/cvAutoTrack/list", (res =>
        {
            // On a failed request the dropdown and versionList keep their previous contents.
            if (res.result == UnityWebRequest.Result.Success)
            {
                //存在有效的下载数据
                json=JArray.Parse(res.downloadHandler.text);
                
                //清空数据
                dropdown.ClearOptions();
                versionList.Clear();
                
                // stringlist holds only the remote versions, in dropdown order, so its indexes
                // match option indexes later on.
                List<string> stringlist=new List<string>();
                foreach (var item in json)
                {
                    //添加历史中含有的版本文件
                    stringlist.Add(Utils.GetValueByKey<string>(item,"version"));
                    dropdown.options.Add(new Dropdown.OptionData(Utils.GetValueByKey<string>(item,"version")));
                    versionList.Add(Utils.GetValueByKey<string>(item,"version"));
                    // Each remote option is compared with localVersion as it is added; if several
                    // match, the last one stays selected. SetValueWithoutNotify changes the
                    // selection without firing the dropdown's change event.
                    if (dropdown.options.Last().text == cvAutoTrack.Instance.localVersion)
                    {
                        dropdown.SetValueWithoutNotify(dropdown.options.Count-1);
                        dropdown.captionText.text = Utils.GetValueByKey<string>(item,"version");
                    }
                }
                string path = Path.Combine(Application.persistentDataPath, "DLL");
                if (Directory.Exists(path))
                {
                    DirectoryInfo folder = new DirectoryInfo(path);
                    // The name of each DLL's own folder is taken as its version string.
                    FileInfo[] files = folder.GetFiles("CVAUTOTRACK.dll", SearchOption.AllDirectories);
                    for (int i = 0; i < files.Length; i++)
                    {
                        // Downloaded versions absent from the remote list are appended with the
                        // mark, while remote ones get the mark on their existing option. Example:
                        // remote ["1.0","1.1"] and disk folders "1.1" and "0.9" give options
                        // "1.0", "1.1 （✓）", "0.9 （✓）" and a versionList of ["1.0","1.1","0.9"].
                        if (!stringlist.Contains(files[i].Directory.Name))
                        {
                            dropdown.options.Add(new Dropdown.OptionData(files[i].Directory.Name+" "+CommonTools.SetTranslation("（✓）")));
                            versionList.Add(files[i].Directory.Name);

                            if (versionList.Last()==cvAutoTrack.Instance.localVersion)
                            {
                                dropdown.SetValueWithoutNotify(dropdown.options.Count-1);
                                // The caption shows the plain folder name without the mark.
                                dropdown.captionText.text = files[i].Directory.Name;
                            }
                        }
                        else
                        {
                            // IndexOf is a valid option index because stringlist and the first
                            // options were filled in the same loop.
                            dropdown.options[stringlist.IndexOf(files[i].Directory.Name)].text = files[i].Directory.Name+" "+CommonTools.SetTranslation("（✓）");
                        }
                    }
                }
            }
        }));
    }

    /// <summary>
    /// 切换版本
    /// </summary>
    /// <param name="i"></param>
    public void SwitchVersion(int i)
    {
        // i is the dropdown's selected index and is looked up in versionList, which relies on
        // Start keeping the two lists aligned.
        cvAutoTrack.Instance.ChangeVersion(versionList[i]);
        dropdown.captionText.text = versionList[i];
        if (dropdown.interactable)
        {
            AudioManager.Instance.PlayAudioOnce(ClickedSoundSwitch);
        }
    }
}
