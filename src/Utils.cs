using System;
using Newtonsoft.Json.Linq;

public static class Utils
{
    /// <summary>
    /// The key's value as T; the default of T when the key is absent or null.
    /// </summary>
    public static T GetValueByKey<T>(JToken token, string key)
    {
        JToken value = token?[key];
        return value == null || value.Type == JTokenType.Null ? default : value.ToObject<T>();
    }

    /// <summary>
    /// Opens a confirm dialog whose confirm button runs onConfirm.
    /// </summary>
    public static void DoubleTips(string text, Action onConfirm)
    {
        DoubleTipsController.newInstance(text).callback = onConfirm;
    }
}
