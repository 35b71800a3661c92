using System;

public class GitFunction
{
    public static GitFunction Instance = new GitFunction();

    /// <summary>
    /// Calls back with the current time; it is also kept as CurrentTime, which CheckSelect reads.
    /// </summary>
    public void GetCurrentTime(Action<string> callback)
    {
        string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        PlayerPref.SetString("CurrentTime", now);
        callback(now);
    }

    public void GetCurrentWebTime(Action<string> callback)
    {
        callback(DateTime.Now.ToString("yyyy-MM-dd"));
    }
}
