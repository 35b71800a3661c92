using UnityEngine;
using Xunit;

public class MapSwitchTests : ClientTest
{
    [Fact]
    public void SwitchingAwayAndBackRestoresTheMapsSelections()
    {
        StartClient();
        Run("click 七天神像", "click 普通宝箱", "click POI_1");
        GameController game = GameController.Instance;
        MapSelect mapSelect = MapSelect.Instance;
        Assert.True(ClickPOI.Instance.popup.activeSelf);
        // Leaving the map clears its selections and cancel entries, with no click sound.
        Assert.DoesNotContain("[sound]", Output("click Area_DXKQ"));
        Assert.Empty(game.itemSelectSelected);
        Assert.Empty(mapSelect.CancelContent.GetComponentsInChildren<ItemCancel>());
        Assert.DoesNotContain("[sound]", Output("click Area_MD"));
        // Coming back restores the map's item and chest selections.
        Assert.Equal(new[] { 1 }, game.itemSelectSelected.Keys);
        Assert.Equal(new[] { 5 }, game.bxSelectSelected.Keys);
        Assert.Equal(2, mapSelect.CancelContent.GetComponentsInChildren<ItemCancel>().Length);
        foreach (Map map in mapSelect.MapTransform.Keys)
        {
            // Every map except the current one is parked at z 1000.
            Assert.Equal(map == Map.提瓦特 ? 0 : 1000, mapSelect.MapTransform[map].localPosition.z);
        }
        Assert.Equal(0.4f, mapSelect.material.GetFloat("SphereSide"));
        Assert.Equal(-50, mapSelect.matCanvas.sortingOrder);
        Assert.False(JumpScene.Instance.cover.activeSelf);
        Assert.False(ClickPOI.Instance.popup.activeSelf);
        Assert.Equal(new Vector3(500, -500, -10), Camera.main.transform.position);
    }

    // Slow path, and the fast path falling back to it when the saved selectors are missing.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SlowPathReselectsSavedNames(bool fastMode)
    {
        StartClient();
        Run("click 七天神像", "click 普通宝箱", "click Area_DXKQ", "click 矿区洞口");
        MapSelect mapSelect = MapSelect.Instance;
        // With the fast save emptied, fast mode has to fall back to the slow path.
        mapSelect.IdleSaveFast[Map.提瓦特].Clear();
        mapSelect.itemAreaController.area = Area.MD;
        mapSelect.SwitchMap(Map.提瓦特, fastMode);
        // One second lets the switch finish. Reselecting the saved names plays no click sound.
        Assert.DoesNotContain("[sound]", Output("wait 1"));

        GameController game = GameController.Instance;
        Assert.Equal(new[] { 1 }, game.itemSelectSelected.Keys);
        Assert.Equal(new[] { 5 }, game.bxSelectSelected.Keys);
        Assert.Equal(Map.提瓦特, mapSelect.CurrentSelectMap);
    }

    // Same map: fast keeps every selection, slow keeps only the saved ones; the cover closes after 0.6 s.
    [Theory]
    [InlineData(true, true)]
    [InlineData(false, false)]
    public void SameMapKeepsSelectionsAndClosesLater(bool fastMode, bool unsavedKept)
    {
        StartClient();
        Run("click 七天神像", "click 普通宝箱");
        MapSelect mapSelect = MapSelect.Instance;
        // Only 七天神像 is saved, so the slow path drops the unsaved 普通宝箱 selection.
        mapSelect.IdleSave[Map.提瓦特].Add("MD_七天神像");
        mapSelect.itemAreaController.area = Area.LY;
        JumpScene.Instance.Open();
        mapSelect.SwitchMap(Map.提瓦特, fastMode);
        // Thirty frames still leave the cover open. The extra 0.1 s passes the close delay.
        for (int i = 0; i < 30; i++)
        {
            PlayerLoop.RunFrame();
        }
        Assert.True(JumpScene.Instance.cover.activeSelf);
        Run("wait 0.1");

        Assert.False(JumpScene.Instance.cover.activeSelf);
        Assert.True(Find<ItemSelect>("七天神像").isClcked);
        Assert.Equal(unsavedKept, GameController.Instance.bxSelectSelected.ContainsKey(5));
        Assert.Equal(new Vector3(1000, -1000, -10), Camera.main.transform.position);
    }
}
