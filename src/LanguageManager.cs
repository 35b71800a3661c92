using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Holds the current translation table (source text to shown text) and switches it by language; kept
/// from the loading screen on.
/// </summary>
public class LanguageManager : MonoBehaviour
{
    public static LanguageManager Ins;

    public List<Language> languages = new List<Language>();
    public Dropdown dropdown;
    public Dictionary<string, string> translation = new Dictionary<string, string>();
    public Action ReSetLanguage;
    public string url = "http://download.api.trackmaps.example/Language/";

    void Awake()
    {
        Ins = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Reads the server's list of languages into the dropdown and switches to the saved one (the
    /// first when none is saved); calls back when its texts are loaded, or at once without a list.
    /// </summary>
    public void LoadLanguages(Action callback)
    {
        MyUnityWebRequest.Instance.Get(url + "list.json", res =>
        {
            if (res.result != UnityWebRequest.Result.Success)
            {
                callback();
                return;
            }
            languages = JsonConvert.DeserializeObject<List<Language>>(res.downloadHandler.text);
            int index = Math.Max(0, languages.FindIndex(language => language.langCode == PlayerPref.GetString("Language")));
            dropdown.ClearOptions();
            foreach (Language language in languages)
            {
                dropdown.options.Add(new Dropdown.OptionData(language.langName));
            }
            dropdown.SetValueWithoutNotify(index);
            SwitchLanguage(languages[index], callback);
        });
    }

    /// <summary>
    /// The user's choice, saved for the next start.
    /// </summary>
    public void SwitchLanguage(int index)
    {
        PlayerPref.SetString("Language", languages[index].langCode);
        SwitchLanguage(languages[index], () => { });
    }

    /// <summary>
    /// Loads Language/langCode.json; without one every text shows as written. Raises ReSetLanguage,
    /// then calls back.
    /// </summary>
    public void SwitchLanguage(Language language, Action callback)
    {
        MyUnityWebRequest.Instance.Get(url + language.langCode + ".json", res =>
        {
            translation = res.result == UnityWebRequest.Result.Success
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(res.downloadHandler.text)
                : new Dictionary<string, string>();
            if (ReSetLanguage != null)
            {
                ReSetLanguage();
            }
            callback();
        });
    }
}
