using System.IO;
using Xunit;

public class DataLoadTests : ClientTest
{
    [Fact]
    public void StartInitFillsTablesAndMapsUids()
    {
        string folder = Path.Combine(dataPath, "Resources", "POI_JSON_API");
        Directory.CreateDirectory(folder);
        foreach (string file in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "ServerData", "POI_JSON_API")))
        {
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        }
        new UnityEngine.GameObject("Managers").AddComponent<DownloadJson>();
        MonoController mono = MonoController.Instance;
        mono.StartInit();

        Assert.Equal(new[] { 1, 2 }, mono.itemId_poiIds[1]);
        Assert.Contains(9, mono.id_item.Keys);
        Assert.DoesNotContain(17, mono.itemId_poiIds[2]);
        Assert.Equal("uid-statue-1", mono.GetUID(1));
        Assert.Equal("3", mono.GetUID(3));
        Assert.Equal(2, mono.GetID("uid-statue-2"));
        Assert.Equal(5, mono.GetID("5"));
        Assert.Equal(-1, mono.GetID("uid-unknown"));
    }
}
