using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the translation of its source text in its Text, again whenever the language changes.
/// </summary>
public class TranslationText : MonoBehaviour
{
    public string source = "";

    void Start()
    {
        if (LanguageManager.Ins != null)
        {
            LanguageManager.Ins.ReSetLanguage += ReSet;
        }
        ReSet();
    }

    void ReSet()
    {
        ReSetText(source);
    }

    public void ReSetText(string str)
    {
        source = str;
        GetComponent<Text>().text = CommonTools.SetTranslation(str);
    }

    void OnDestroy()
    {
        if (LanguageManager.Ins != null)
        {
            LanguageManager.Ins.ReSetLanguage -= ReSet;
        }
    }
}
