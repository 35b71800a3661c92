using System;
using System.IO;
using UnityEngine.UI;
using Xunit;

public class TickTests : ClientTest
{
    string Saved()
    {
        return File.ReadAllText(Path.Combine(dataPath, "itemSelected.json"));
    }

    static string Local(string utc)
    {
        // Tick and current times are stored as local strings. Rows are written in UTC so the reset
        // boundaries hold in any time zone.
        return DateTime.SpecifyKind(DateTime.Parse(utc), DateTimeKind.Utc).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
    }

    [Fact]
    public void TickFromPopupIsSavedCountedAndReadBack()
    {
        StartClient();
        Run("click Type_TC", "click 风车菊", "click POI_3", "click TickButton");
        POIObj poi = Find<POIObj>("POI_3");
        Assert.True(poi.isSelected);
        // The tick is saved under the marker id as a string key.
        Assert.Contains("\"3\"", Saved());
        Assert.Equal(1f, poi.Complete.color.a);
        Assert.Equal("3/10", Find<Text>("风车菊").text);
        Assert.Equal("取消完成", Find<Text>("TickText").text);

        StartClient();
        Run("click Type_TC", "click 风车菊", "click POI_3");
        poi = Find<POIObj>("POI_3");
        Assert.True(poi.isSelected);
        Assert.Equal("3/10", Find<Text>("风车菊").text);
        Assert.Equal("取消完成", Find<Text>("TickText").text);

        Run("click TickButton");
        Assert.False(poi.isSelected);
        Assert.DoesNotContain("\"3\"", Saved());
        Assert.Equal(0f, poi.Complete.color.a);
        Assert.Equal("0/10", Find<Text>("风车菊").text);
        Assert.Equal("完成", Find<Text>("TickText").text);
    }

    /// <summary>
    /// RefreshTime -1 resets at 20:00 UTC. -3, -4 and -5 reset at 16:00 UTC after one, two and
    /// three days, and a positive value is a period in ms. coolDown is the share of the period
    /// left: one second left of a day gives 1/86400, and one second left of 3600000 ms gives
    /// 1/3600. It is -1 when the tick was cleared or refreshTime is 0, and 0 when the tick expired
    /// but AutoRefresh is off.
    /// </summary>
    [Theory]
    [InlineData(0, null, "2024-06-01 00:00:00", true, true, -1)]
    [InlineData(-1, "2024-05-10 20:00:00", "2024-05-11 19:59:59", true, true, 1.0 / 86400)]
    [InlineData(-1, "2024-05-10 19:59:59", "2024-05-10 20:00:00", true, false, -1)]
    [InlineData(-1, "2024-05-10 19:59:59", "2024-05-10 20:00:00", false, true, 0)]
    [InlineData(-3, "2024-05-10 16:00:00", "2024-05-11 15:59:59", true, true, 1.0 / 86400)]
    [InlineData(-3, "2024-05-10 15:59:59", "2024-05-10 16:00:00", true, false, -1)]
    [InlineData(-4, "2024-05-10 16:00:00", "2024-05-12 15:59:59", true, true, 1.0 / 172800)]
    [InlineData(-4, "2024-05-10 16:00:00", "2024-05-12 16:00:00", true, false, -1)]
    [InlineData(-5, "2024-05-10 16:00:00", "2024-05-13 15:59:59", true, true, 1.0 / 259200)]
    [InlineData(-5, "2024-05-10 16:00:00", "2024-05-13 16:00:00", true, false, -1)]
    [InlineData(3600000, "2024-05-10 12:00:00", "2024-05-10 12:59:59", true, true, 1.0 / 3600)]
    [InlineData(3600000, "2024-05-10 12:00:00", "2024-05-10 13:00:00", true, false, -1)]
    [InlineData(3600000, "2024-05-10 12:00:00", "2024-05-10 14:00:00", false, true, 0)]
    public void CheckSelectRefreshRules(float refreshTime, string tickUtc, string nowUtc, bool autoRefresh, bool ticked, double coolDown)
    {
        StartClient();
        Run("click Type_TC", "click 风车菊");
        POIObj poi = Find<POIObj>("POI_3");
        GameController game = GameController.Instance;
        poi.RefreshTime = refreshTime;
        game.itemSelected.Add("3");
        if (tickUtc != null)
        {
            game.itemTime["3"] = Local(tickUtc);
        }
        PlayerPref.SetString("CurrentTime", Local(nowUtc));
        PlayerPref.SetBool("AutoRefresh", autoRefresh);

        poi.CheckSelect();

        Assert.Equal(ticked, poi.isSelected);
        Assert.Equal(ticked, game.itemSelected.Contains("3"));
        Assert.Equal(ticked ? 3 : 0, Find<ItemSelect>("风车菊").currentIndex);
        Assert.Equal(coolDown, poi.coolDown, 6);
    }

    [Fact]
    public void AutoRefreshSwitchIsConfirmedSavedAndFlushesExpiredTicks()
    {
        StartClient();
        Run("click Type_TC", "click 风车菊", "click POI_8", "click TickButton");
        ButtonSwitch refresh = Find<ButtonSwitch>("AutoRefreshButton");
        Assert.Equal("距离刷新 0:00:05", Find<Text>("CoolDownText").text);

        // Turning AutoRefresh off needs confirmation, is saved, and keeps existing ticks.
        Run("click AutoRefreshButton", "click ConfirmButton");
        Assert.False(refresh.isOpen);
        Assert.Contains("\"AutoRefresh\":\"False\"", File.ReadAllText(Path.Combine(dataPath, "PlayerPref.json")));
        Assert.Contains("\"8\"", Saved());

        // The tick is backdated two hours so turning AutoRefresh back on flushes it.
        string twoHoursAgo = DateTime.Now.AddHours(-2).ToString("yyyy-MM-dd HH:mm:ss");
        GameController.Instance.itemTime["8"] = twoHoursAgo;
        Run("click AutoRefreshButton", "click ConfirmButton");
        Assert.True(refresh.isOpen);
        Assert.Contains("\"AutoRefresh\":\"True\"", File.ReadAllText(Path.Combine(dataPath, "PlayerPref.json")));
        Assert.False(Find<POIObj>("POI_8").isSelected);
        Assert.DoesNotContain("\"8\"", Saved());
        Assert.Equal(0, Find<ItemSelect>("风车菊").currentIndex);
        Assert.Equal("完成", Find<Text>("TickText").text);
        Assert.Null(Host.Find("CoolDownText"));

        // Selecting the item again checks the ticks on the current time, not the one fetched last.
        Run("click TickButton", "click PopupClose");
        // Closing the popup drops the cooldown callback.
        Assert.Null(Find<POIObj>("POI_8").coolDownAction);
        GameController.Instance.itemTime["8"] = twoHoursAgo;
        PlayerPref.SetString("CurrentTime", twoHoursAgo);
        Run("click 风车菊", "click 风车菊");
        Assert.False(Find<POIObj>("POI_8").isSelected);
        Assert.Equal("0/10", Find<Text>("风车菊").text);
    }
}
