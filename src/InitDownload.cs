/*
 * On start, passes this component's slider, its text and a "Beta"-prefixed application version to
 * the DownloadJson singleton, then starts its download.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitDownLoad : MonoBehaviour {

    public Slider slider;
    public TranslationText text;

    void Start()
    {
        DownloadJson.Instance.slider = slider;
        DownloadJson.Instance.vs = "Beta" + Application.version;
        DownloadJson.Instance.text = text;
        DownloadJson.Instance.StartDownload();
    }
}
