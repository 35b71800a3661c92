using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DownloadTests : ClientTest
{
    /// <summary>
    /// Download URLs are served from this folder, so a test can point the URL at a subfolder it
    /// fills here.
    /// </summary>
    static readonly string served = Path.Combine(AppContext.BaseDirectory, "ServerData");

    [Fact]
    public void StartDownloadsFilesLoadsTablesAndOpensMain()
    {
        StartClient();

        Assert.NotNull(Host.Find("UpdateButton"));
        Assert.Equal(1f, DownloadJson.Instance.slider.value);
        // "8/8" means every file in the list was fetched before the main view opened.
        Assert.Equal("Beta1.0.0 正在下载数据 8/8", DownloadJson.Instance.text.source);
        foreach (string file in DownloadJson.Instance.localFileJson.files)
        {
            Assert.Equal(File.ReadAllText(Path.Combine(served, "POI_JSON_API", file)), File.ReadAllText(Path.Combine(dataPath, "Resources", "POI_JSON_API", file)));
        }
        MonoController mono = MonoController.Instance;
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }, mono.id_item.Keys);
        Assert.Equal(new[] { 1, 2 }, mono.itemId_poiIds[1]);
        Assert.Equal("uid-statue-1", mono.GetUID(1));
        // A marker without a UID reports its id as text, and an unknown UID maps to -1.
        Assert.Equal("3", mono.GetUID(3));
        Assert.Equal(2, mono.GetID("uid-statue-2"));
        Assert.Equal(5, mono.GetID("5"));
        Assert.Equal(-1, mono.GetID("uid-bad"));

        // An update moves marker 3 and gives it a UID: the shown marker follows at once.
        string moved = Path.Combine(served, "moved");
        Directory.CreateDirectory(moved);
        foreach (string file in Directory.GetFiles(Path.Combine(served, "POI_JSON_API")))
        {
            File.WriteAllText(Path.Combine(moved, Path.GetFileName(file)), File.ReadAllText(file).Replace("[455,-2230]", "[600,-2000]").Replace("\"3\":\"\"", "\"3\":\"uid-flower-3\""));
        }
        // POI_3 is ticked before the update so the "3/10" count has to survive the reload.
        Run("click Type_TC", "click 风车菊", "click POI_3", "click TickButton");
        DownloadJson.Instance.url = "http://download.api.trackmaps.example/moved/";
        Assert.DoesNotContain("[sound] click", Output("click UpdateButton"));
        POIObj poi = Find<POIObj>("POI_3");
        Assert.Equal(new Vector3(72, -190, 0), poi.transform.position);
        Assert.Equal("uid-flower-3", poi.UID);
        Assert.Equal("3/10", Find<Text>("风车菊").text);
    }

    [Theory]
    [InlineData("missing/", null)]
    [InlineData("broken/", "{\"files\":[\"none.json\"]}")]
    public void FailedRequestShowsTipsWhoseReturnRetries(string folder, string list)
    {
        // Without a list the folder is absent, so files.json itself returns 404. With one,
        // files.json names a file that returns 404.
        if (list != null)
        {
            Directory.CreateDirectory(Path.Combine(served, folder));
            File.WriteAllText(Path.Combine(served, folder, "files.json"), list);
        }
        StartClient();
        DownloadJson download = DownloadJson.Instance;
        Dictionary<int, JObject> items = MonoController.Instance.id_item;
        // The working URL is kept so that TipsReturn retries against it and succeeds.
        string url = download.url;
        download.url = "http://download.api.trackmaps.example/" + folder;

        Run("click UpdateButton");
        Assert.Equal("数据下载失败:HTTP/1.1 404 Not Found", Find<Text>("TipsText").text);
        Assert.False(File.Exists(Path.Combine(dataPath, "Resources", "POI_JSON_API", "none.json")));
        // A failed download leaves the loaded tables untouched: same dictionary, no partial file.
        Assert.Same(items, MonoController.Instance.id_item);

        download.url = url;
        Run("click TipsReturn");
        Assert.Null(Host.Find("Tips(Clone)"));
        // The retry rebuilds the tables as a new dictionary holding the same keys.
        Assert.NotSame(items, MonoController.Instance.id_item);
        Assert.Equal(items.Keys, MonoController.Instance.id_item.Keys);
    }

    [Fact]
    public void FailingReloadSubscriberShowsUpdateErrorWhoseReturnQuits()
    {
        StartClient();
        MonoController mono = MonoController.Instance;
        Dictionary<int, JObject> items = mono.id_item;
        mono.ReUpdateComplete += () => throw new InvalidOperationException("boom");

        Run("click UpdateButton");
        // The tables are already replaced when the subscriber throws, and its message ends up in
        // the tip.
        Assert.NotSame(items, mono.id_item);
        Assert.Equal(items.Keys, mono.id_item.Keys);
        Assert.Equal("数据更新失败，请尝试重启客户端,错误代码:boom", Find<Text>("TipsText").text);

        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Run("click TipsReturn");
        // The handler is removed again so later tests never see it.
        Application.quitting -= onQuit;
        Assert.True(quit);
    }
}
