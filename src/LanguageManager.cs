using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Holds the current translation table (source text to shown text) and switches it by language.
/// </summary>
public class LanguageManager : MonoBehaviour
{
    public static LanguageManager Ins;

    public List<Language> languages = new List<Language>();
    public Dropdown dropdown;
    public Language currentLanguage;
    public Dictionary<string, string> translation = new Dictionary<string, string>();
    public Action ReSetLanguage;

    void Awake()
    {
        Ins = this;
    }

    void Start()
    {
        dropdown.ClearOptions();
        foreach (Language language in languages)
        {
            dropdown.options.Add(new Dropdown.OptionData(language.langName));
        }
        dropdown.SetValueWithoutNotify(0);
    }

    public void SwitchLanguage(int index)
    {
        SwitchLanguage(languages[index]);
    }

    /// <summary>
    /// Loads Language/langCode.json; without one every text shows as written. Raises ReSetLanguage.
    /// </summary>
    public void SwitchLanguage(Language language)
    {
        currentLanguage = language;
        MyUnityWebRequest.Instance.Get("http://download.api.trackmaps.example/Language/" + language.langCode + ".json", res =>
        {
            translation = res.result == UnityWebRequest.Result.Success
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(res.downloadHandler.text)
                : new Dictionary<string, string>();
            if (ReSetLanguage != null)
            {
                ReSetLanguage();
            }
        });
    }
}
