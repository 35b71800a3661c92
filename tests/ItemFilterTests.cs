using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemFilterTests : ClientTest
{
    /// <summary>
    /// Markers are looked up through the pool by poi id, not by object name.
    /// </summary>
    static POIObj Marker(int poiId)
    {
        return POIPoolManager.Instance._dic_poi[poiId].GetComponent<POIObj>();
    }

    [Fact]
    public void SelectingItemsShowsCountsAndParksMarkers()
    {
        // Marker 12 is pre-ticked. Both 风车菊 and 普通宝箱 show it, so the pool counts two users for it.
        File.WriteAllText(Path.Combine(dataPath, "itemSelected.json"), "{\"itemSelected\":[\"12\"],\"itemTime\":{}}");
        StartClient();
        Run("click Type_TC", "click 风车菊", "click Bx_ZL", "click 普通宝箱");
        Assert.Null(Host.Find("七天神像"));
        POIPoolManager pool = POIPoolManager.Instance;
        GameObject shared = pool._dic_poi[12];
        GameObject own = pool._dic_poi[3];
        Assert.Equal(new Vector3(32, 20, 0), shared.transform.position);
        Assert.Equal(new Vector3(-73, 40, 0), own.transform.position);
        Assert.Same(GameController.Instance.poiContent, own.transform.parent);
        Assert.Equal(2, pool._dic_num[12]);
        // The pre-saved tick on the shared marker 12 is what makes this read 1/10.
        Assert.Equal("1/10", Find<Text>("风车菊").text);
        Assert.Equal("1/1", Find<Text>("普通宝箱").text);
        ItemCancel cancel = Find<ItemCancel>("Cancel_风车菊");
        Assert.Same(MapSelect.Instance.CancelContent, cancel.transform.parent);
        Assert.Same(GameController.Instance.itemSelectObj[2], cancel.itemSelect);
        Assert.Equal(Area.MD, cancel.area);

        // Deselecting parks marker 3 back under the pool at z 1000. Marker 12 stays because 普通宝箱
        // still uses it.
        Run("click 风车菊");
        Assert.Equal("风车菊", Find<Text>("风车菊").text);
        Assert.Null(Host.Find("Cancel_风车菊"));
        Assert.False(GameController.Instance.itemSelectSelected.ContainsKey(2));
        Assert.Equal(1000, own.transform.position.z);
        Assert.Same(pool.transform, own.transform.parent);
        Assert.Equal(new Vector3(32, 20, 0), shared.transform.position);
        Assert.Equal("1/1", Find<Text>("普通宝箱").text);

        Run("click Cancel_普通宝箱", "click 风车菊");
        Assert.Empty(GameController.Instance.bxSelectSelected);
        // Reselecting reuses the pooled objects rather than creating new ones.
        Assert.Same(own, pool._dic_poi[3]);
        Assert.Same(shared, pool._dic_poi[12]);
        Assert.Equal(new Vector3(-73, 40, 0), own.transform.position);
        Assert.Equal(new Vector3(32, 20, 0), shared.transform.position);
        // With 普通宝箱 cancelled, only 风车菊 still counts on marker 12.
        Assert.Equal(1, pool._dic_num[12]);
        Assert.Equal("1/10", Find<Text>("风车菊").text);
    }

    [Theory]
    [InlineData(3, 9, true, "地下一层", true, false, false)]
    [InlineData(4, 10, true, "", false, true, true)]
    [InlineData(4, 11, true, "", false, true, true)]
    [InlineData(6, 13, true, "未知层", false, true, true)]
    [InlineData(1, 1, false, "", false, false, false)]
    public void UndergroundKeysAndLevelsGiveBadgeAndAlpha(int itemId, int poiId, bool underground, string levels, bool badgeIn, bool badgeOut, bool currentWithNoLevel)
    {
        // Opacities are pinned so the asserted alphas don't depend on defaults. AutoUnderDK is off
        // so the underground button selects nothing else.
        File.WriteAllText(Path.Combine(dataPath, "PlayerPref.json"), "{\"AutoUnderDK\":\"False\",\"AboveMarkerOpacity\":\"4\",\"UnderMarkerOpacity\":\"10\"}");
        StartClient();
        GameController.Instance.itemSelectObj[itemId].Click();
        // Markers appear only after a frame has run.
        Run("wait 0");
        POIObj poi = Marker(poiId);
        Assert.Equal(underground, poi.isUnderground);
        Assert.Equal(levels, string.Join(",", poi.UGStrings));
        Assert.Equal(badgeIn, poi.underground_in.activeSelf);
        Assert.Equal(badgeOut, poi.underground_out.activeSelf);
        Assert.Equal(underground ? 0.5f : 1f, poi.alpha);

        Run("click UndergroundButton");
        Assert.Equal(underground, poi.CheckCurrentUG());
        Assert.Equal(underground ? 1f : 0.2f, poi.alpha);
        // With no current levels, the last theory flag says which markers still count as current.
        GameController.Instance.CurrentUGStringList = new List<string>();
        GameController.Instance.ReSetPOIOpacity();
        Assert.Equal(currentWithNoLevel, poi.CheckCurrentUG());
        Assert.Equal(currentWithNoLevel ? 1f : 0.2f, poi.alpha);
    }

    [Theory]
    [InlineData("0-3", false, true)]
    [InlineData("1-1", false, true)]
    [InlineData("2-2", true, false)]
    [InlineData("3-0", true, true)]
    public void IslandStateHidesMarkers(string state, bool hidden15, bool hidden16)
    {
        StartClient();
        // Marker 15 carries bd state "3". The rows record which state strings hide each marker.
        QDController.Instance.currnetQDState["bd"] = state;
        GameController.Instance.itemSelectObj[8].Click();
        Run("wait 0");
        POIObj first = Marker(15);
        POIObj second = Marker(16);
        Assert.True(first.isQD_bd_has_0);
        Assert.Equal("3", first.QD_bd_state);
        Assert.False(second.isQD_bd_has_0);
        Assert.Equal(hidden15, first.isQDHide);
        Assert.Equal(hidden16, second.isQDHide);
        Assert.Equal(hidden15 ? 0.33f : 1f, first.alpha);
        Assert.Equal(!hidden16, second.CheckQDState());

        // A state change takes effect only when CheckQDState runs. It updates isQDHide and returns
        // true for a shown marker.
        QDController.Instance.currnetQDState["bd"] = hidden15 ? "0-3" : "2-2";
        Assert.Equal(hidden15, first.CheckQDState());
        Assert.Equal(!hidden15, first.isQDHide);
    }

    [Fact]
    public void PoolReleasesAndDestroysMarkers()
    {
        StartClient();
        Run("click Type_TC", "click 风车菊", "click Bx_ZL", "click 普通宝箱");
        POIPoolManager pool = POIPoolManager.Instance;
        GameObject shared = pool._dic_poi[12];
        // The first release only lowers the count. The marker stays in place at z 0 until its last
        // user releases it.
        pool.ReleasePOI(shared);
        Run("wait 0");
        Assert.Equal(1, pool._dic_num[12]);
        Assert.Equal(0, shared.transform.position.z);
        pool.ReleasePOI(shared);
        Run("wait 0");
        Assert.Same(pool.transform, shared.transform.parent);
        Assert.Equal(1000, shared.transform.position.z);

        GameObject old = pool._dic_poi[3];
        pool.DestroyPOI(old);
        // A destroyed object only compares equal to null through Unity's == operator, so
        // Assert.Null would not see it.
        Assert.True(old == null);
        Assert.False(pool._dic_num.ContainsKey(3));
        // After DestroyPOI the id is gone from the pool, so GetPOI builds a new object.
        GameObject fresh = pool.GetPOI(3, out bool isCache, out int showNum);
        Assert.False(isCache);
        Assert.Equal(1, showNum);
        Assert.NotSame(old, fresh);

        pool.DestroyAll();
        Assert.Empty(pool._dic_poi);
        Assert.Empty(pool._dic_num);
        Assert.True(shared == null && fresh == null);
        // Destroyed markers must have left SetOpacity. The cast to POIObj makes Unity's null check
        // apply to destroyed targets.
        Assert.DoesNotContain(GameController.Instance.SetOpacity.GetInvocationList(), d => (POIObj)d.Target == null);
    }
}
