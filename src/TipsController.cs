using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tip with one return button, which runs callback and closes the tip.
/// </summary>
public class TipsController : MonoBehaviour
{
    public Canvas canvas;
    public Text text;
    public TranslationText returnText;
    public Action callback;

    public void SetText(string str)
    {
        text.text = str;
    }

    public void SetSort(int a)
    {
        canvas.sortingOrder = a;
    }

    public void SetReturnText(string str)
    {
        returnText.ReSetText(str);
    }

    public void Return()
    {
        if (callback != null)
        {
            callback();
        }
        DestroyImmediate(gameObject);
    }
}
