/*
 * Finds, downloads and loads versions of a native tracking library. Start loads the version named
 * in version.json when its DLL is present. checkUpdate compares that version with the catalogue,
 * and ChangeVersion fetches a missing DLL before loading it. Every path that succeeds ends in
 * Load, the one place that makes a version current, writes version.json and raises initComplete. A
 * failed check, download or load only shows a tip and leaves localVersion as it was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using cvAutoTrackNative;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace cvAutoTrackCSharpImpl
{
    /// <summary>
    /// The tracking module: its versions from the catalogue, downloaded into persistentDataPath/DLL/version
    /// and loaded; the version in use is saved in DLL/version.json.
    /// </summary>
    public class cvAutoTrack : MonoBehaviour
    {
        public static cvAutoTrack Instance;
        public string localVersion = "";
        /// <summary>
        /// Versions loaded in this run, each listed once.
        /// </summary>
        public List<string> loadedVersion = new List<string>();
        /// <summary>
        /// Raised after each successful Load, and by Start when no saved version can be loaded; a
        /// failed load does not raise it.
        /// </summary>
        public Action initComplete;
        public DownLoad downLoad = new DownLoad();
        public string url = "http://download.api.trackmaps.example/cvAutoTrack/";

        string VersionFile
        {
            get { return Path.Combine(Application.persistentDataPath, "DLL", "version.json"); }
        }

        string DllPath(string version)
        {
            return Path.Combine(Application.persistentDataPath, "DLL", version, "CVAUTOTRACK.dll");
        }

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Start-up loading: the saved version, when it was downloaded.
        /// </summary>
        void Start()
        {
            if (File.Exists(VersionFile))
            {
                localVersion = Utils.GetValueByKey<string>(JObject.Parse(File.ReadAllText(VersionFile)), "version");
            }
            // A saved version whose DLL is gone is not loaded, and startup is reported as complete
            // at once.
            if (localVersion != "" && File.Exists(DllPath(localVersion)))
            {
                Load(localVersion);
            }
            else if (initComplete != null)
            {
                initComplete();
            }
        }

        /// <summary>
        /// Compares localVersion with the newest (last) catalogue version: latest gets the version,
        /// newer gets the newest entry's JSON.
        /// </summary>
        public void checkUpdate(Action<string> latest, Action<string> newer)
        {
            MyUnityWebRequest.Instance.Get(url + "list", res =>
            {
                if (res.result != UnityWebRequest.Result.Success)
                {
                    downLoad.CreateTips(CommonTools.SetTranslation("检查更新失败:{0}", res.error));
                    return;
                }
                JToken newest = JArray.Parse(res.downloadHandler.text).Last;
                // This is plain string equality: with localVersion "2.0" and a last entry of
                // "1.9", newer is still called.
                if (Utils.GetValueByKey<string>(newest, "version") == localVersion)
                {
                    latest(localVersion);
                }
                else
                {
                    newer(newest.ToString());
                }
            });
        }

        /// <summary>
        /// Downloads the version unless it is there, loads it and makes it current.
        /// </summary>
        public void ChangeVersion(string version)
        {
            // An existing file is loaded without a request, even if it is already the current
            // version.
            if (File.Exists(DllPath(version)))
            {
                Load(version);
                return;
            }
            // Cleared in the callback on success and failure alike.
            downLoad.isDownloading = true;
            MyUnityWebRequest.Instance.Get(url + version + "/CVAUTOTRACK.dll", res =>
            {
                downLoad.isDownloading = false;
                if (res.result != UnityWebRequest.Result.Success)
                {
                    downLoad.CreateTips(CommonTools.SetTranslation("自动追踪模块下载失败:{0}", res.error));
                    return;
                }
                // WriteAllBytes creates no folders, so the version's folder is made first.
                Directory.CreateDirectory(Path.GetDirectoryName(DllPath(version)));
                File.WriteAllBytes(DllPath(version), res.downloadHandler.data);
                Load(version);
            });
        }

        void Load(string version)
        {
            if (!NativeModule.Load(DllPath(version)))
            {
                downLoad.CreateTips(CommonTools.SetTranslation("自动追踪模块加载失败:{0}", version));
                return;
            }
            if (!loadedVersion.Contains(version))
            {
                loadedVersion.Add(version);
            }
            localVersion = version;
            // This is the same key that Start reads. The DLL folder exists here, as the loaded DLL
            // lies below it.
            File.WriteAllText(VersionFile, new JObject { ["version"] = version }.ToString());
            if (initComplete != null)
            {
                initComplete();
            }
        }
    }
}
