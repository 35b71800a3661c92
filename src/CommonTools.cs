public static class CommonTools
{
    /// <summary>
    /// The current language's translation of text (text itself when there is none), formatted with args.
    /// </summary>
    public static string SetTranslation(string text, params object[] args)
    {
        string translated = LanguageManager.Ins != null && LanguageManager.Ins.translation.TryGetValue(text, out string t) ? t : text;
        return args.Length == 0 ? translated : string.Format(translated, args);
    }
}
