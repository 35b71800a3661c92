/*
 * Tests for the tracking-module version panel: each test seeds DLL folders and an optional
 * version.json under dataPath, starts the client, drives controls through Run, then checks files
 * on disk, cvAutoTrack.Instance state and the TipsText message. Install comes before StartClient
 * so the client starts with the seeded files.
 */
using System;
using System.IO;
using System.Linq;
using cvAutoTrackCSharpImpl;
using UnityEngine.UI;
using Xunit;

public class VersionTests : ClientTest
{
    /// <summary>
    /// Writes an empty DLL/&lt;version&gt;/CVAUTOTRACK.dll; when saved is true it also writes
    /// version.json naming that version.
    /// </summary>
    void Install(string version, bool saved)
    {
        Directory.CreateDirectory(Path.Combine(dataPath, "DLL", version));
        File.WriteAllText(Path.Combine(dataPath, "DLL", version, "CVAUTOTRACK.dll"), "");
        if (saved)
        {
            File.WriteAllText(Path.Combine(dataPath, "DLL", "version.json"), "{\"version\":\"" + version + "\"}");
        }
    }

    /// <summary>
    /// A "（✓）" suffix on a label marks a version installed locally.
    /// </summary>
    string[] Options()
    {
        return Find<Dropdown>("VersionDropdown").options.Select(o => o.text).ToArray();
    }

    [Fact]
    public void ChoosingAVersionDownloadsLoadsAndMarksIt()
    {
        Install("6.0.0", false);
        StartClient();
        Run("options VersionDropdown");
        // 6.0.0 is installed but not among the two offered versions, so it comes last with the
        // mark.
        Assert.Equal(new[] { "7.1.0", "7.2.0", "6.0.0 （✓）" }, Options());

        // Index 1 is 7.2.0, which is expected to be downloaded, loaded and saved in version.json.
        Run("choose VersionDropdown 1");

        Assert.True(File.Exists(Path.Combine(dataPath, "DLL", "7.2.0", "CVAUTOTRACK.dll")));
        Assert.Equal(new[] { "7.2.0" }, cvAutoTrack.Instance.loadedVersion);
        Assert.Equal("7.2.0", cvAutoTrack.Instance.localVersion);
        Assert.Contains("\"7.2.0\"", File.ReadAllText(Path.Combine(dataPath, "DLL", "version.json")));
        Assert.Equal(new[] { "7.1.0", "7.2.0 （✓）", "6.0.0 （✓）" }, Options());
        Assert.Equal(1, Find<Dropdown>("VersionDropdown").value);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DeleteResKeepsOnlyLoadedVersions(bool loaded)
    {
        Install("6.0.0", false);
        Install("7.1.0", loaded);
        StartClient();

        Run("click DeleteResButton", "click ConfirmButton");

        string dll = Path.Combine(dataPath, "DLL");
        Assert.True(Directory.Exists(dll));
        Assert.False(File.Exists(Path.Combine(dll, "6.0.0", "CVAUTOTRACK.dll")));
        Assert.Equal(loaded, File.Exists(Path.Combine(dll, "7.1.0", "CVAUTOTRACK.dll")));
        Assert.Equal(loaded, File.Exists(Path.Combine(dll, "version.json")));
        // When loaded is true, the two files left are 7.1.0's DLL and version.json; otherwise the
        // DLL folder stays but is empty.
        Assert.Equal(loaded ? 2 : 0, Directory.GetFiles(dll, "*", SearchOption.AllDirectories).Length);
        Assert.Equal("清理完毕！", Find<Text>("TipsText").text);
    }

    [Theory]
    [InlineData(false, "清理完毕！")]
    [InlineData(true, "清理失败，请尝试重启客户端后再次清理！")]
    public void DeleteCacheOnlyWithoutLoadedModule(bool loaded, string tip)
    {
        // The cache sits in the working directory rather than dataPath, so finally removes it
        // whether or not the asserts pass.
        string cache = Path.Combine(Environment.CurrentDirectory, "cvAutoTrack_Cache.xml");
        File.WriteAllText(cache, "<cache/>");
        try
        {
            Install("7.1.0", loaded);
            StartClient();

            Run("click DeleteCacheButton", "click ConfirmButton");

            Assert.Equal(loaded, File.Exists(cache));
            Assert.Equal(tip, Find<Text>("TipsText").text);
        }
        finally
        {
            File.Delete(cache);
        }
    }

    [Theory]
    [InlineData("7.2.0", "当前已是最新版本，无需更新")]
    [InlineData("7.1.0", "最新版本为7.2.0,建议更新")]
    public void CheckUpdateComparesWithNewest(string saved, string tip)
    {
        Install(saved, true);
        StartClient();

        // The newest version here is 7.2.0, so only a saved 7.1.0 gets the update tip.
        Run("click CheckUpdateButton");

        Assert.Equal(tip, Find<Text>("TipsText").text);
    }

    [Fact]
    public void ClickWhileDownloadingClosesTheList()
    {
        StartClient();
        Assert.DoesNotContain("closed", Output("click VersionDropdown"));
        Assert.Null(Host.Find("TipsText"));

        // Setting the download flag makes the next click close the list and show the wait tip.
        cvAutoTrack.Instance.downLoad.isDownloading = true;
        Assert.Contains("[dropdown] VersionDropdown: closed", Output("click VersionDropdown"));
        Assert.Equal("自动追踪模块正在下载中，请稍候", Find<Text>("TipsText").text);
    }
}
