using JEngine.Core;
using UnityEngine;

namespace cvAutoTrackCSharpImpl
{
    /// <summary>
    /// The tracking module's download state.
    /// </summary>
    public class DownLoad
    {
        public bool isDownloading;

        /// <summary>
        /// A tip that tells of the download; null gives the default text.
        /// </summary>
        public void CreateTips(string text)
        {
            TipsController tips = Object.Instantiate(JResource.LoadRes<GameObject>("Tips.prefab")).GetComponent<TipsController>();
            tips.SetText(text ?? CommonTools.SetTranslation("自动追踪模块正在下载中，请稍候"));
            tips.SetSort(10000);
        }
    }
}
