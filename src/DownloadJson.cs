using System.IO;
using JEngine.Core;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Downloads the map's data files into persistentDataPath/Resources, then loads them: the first time
/// through StartInit and the main scene, later through ReStartInit.
/// </summary>
public class DownloadJson : MonoBehaviour
{
    public static DownloadJson Instance;
    public Slider slider;
    public string vs;
    public TranslationText text;
    public LocalFileJson localFileJson;
    public string url = "http://download.api.trackmaps.example/POI_JSON_API/";
    public bool loaded;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The first download waits for the chosen language, so that its progress text is in it.
    /// </summary>
    public void StartDownload()
    {
        if (loaded)
        {
            Download();
        }
        else
        {
            LanguageManager.Ins.LoadLanguages(Download);
        }
    }

    void Download()
    {
        MyUnityWebRequest.Instance.Get(url + "files.json", res =>
        {
            if (res.result != UnityWebRequest.Result.Success)
            {
                DownloadError(res.error);
                return;
            }
            localFileJson = JsonConvert.DeserializeObject<LocalFileJson>(res.downloadHandler.text);
            DownloadFile(0);
        });
    }

    void DownloadFile(int index)
    {
        if (index == localFileJson.files.Count)
        {
            if (!loaded)
            {
                loaded = true;
                MonoController.Instance.StartInit();
                SceneManager.LoadScene("Main");
            }
            else
            {
                MonoController.Instance.ReStartInit();
            }
            return;
        }
        MyUnityWebRequest.Instance.Get(url + localFileJson.files[index], res =>
        {
            if (res.result != UnityWebRequest.Result.Success)
            {
                DownloadError(res.error);
                return;
            }
            string path = Path.Combine(Application.persistentDataPath, "Resources", "POI_JSON_API", localFileJson.files[index]);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, res.downloadHandler.data);
            // The loading scene's slider and text are gone when the main scene downloads again.
            if (slider != null)
            {
                slider.value = (index + 1f) / localFileJson.files.Count;
            }
            if (text != null)
            {
                text.ReSetText(vs + " " + CommonTools.SetTranslation("正在下载数据 {0}/{1}", index + 1, localFileJson.files.Count));
            }
            DownloadFile(index + 1);
        });
    }

    /// <summary>
    /// Shows the error in a tip whose button starts the download again.
    /// </summary>
    void DownloadError(string error)
    {
        TipsController tips = Instantiate(JResource.LoadRes<GameObject>("Tips.prefab")).GetComponent<TipsController>();
        tips.SetText(CommonTools.SetTranslation("数据下载失败:{0}", error));
        tips.SetSort(10000);
        tips.SetReturnText(CommonTools.SetTranslation("重试"));
        tips.callback = StartDownload;
    }
}
