using UnityEngine;
using Xunit;

public class SwitchTests : ClientTest
{
    static float Alpha(string marker)
    {
        return Find<POIObj>(marker).Outline.color.a;
    }

    [Fact]
    public void POIVisibleDimsTickedMarkersAndIsRestored()
    {
        StartClient();
        Run("click 七天神像", "click POI_1", "click TickButton", "click POIVisibleButton");
        Assert.Equal("隐藏标记", Find<UnityEngine.UI.Text>("POIVisibleLabel").text);
        Assert.False(Find<ButtonTrigger>("POIVisibleButton").isOn);
        // Only the ticked marker dims, to 0.15. Unticked markers keep full alpha.
        Assert.Equal(0.15f, Alpha("POI_1"));
        Assert.Equal(1f, Alpha("POI_2"));

        // Restarting on the same data path checks that the switch state was persisted.
        StartClient();
        Run("click 七天神像");
        Assert.Equal("隐藏标记", Find<UnityEngine.UI.Text>("POIVisibleLabel").text);
        Assert.False(Find<ButtonTrigger>("POIVisibleButton").isOn);
        Assert.Equal(0.15f, Alpha("POI_1"));
        Run("click POIVisibleButton");
        Assert.Equal("显示标记", Find<UnityEngine.UI.Text>("POIVisibleLabel").text);
        Assert.Equal(1f, Alpha("POI_1"));
    }

    [Fact]
    public void SoundSwitchMutesClicksAndIsRestored()
    {
        StartClient();
        // Once muted, even the click that follows makes no sound.
        Assert.DoesNotContain("[sound] click", Output("click SoundButton", "click 七天神像"));
        Assert.True(Find<AudioManager>("AudioManager").audioSource.mute);

        StartClient();
        Assert.True(Find<AudioManager>("AudioManager").audioSource.mute);
        Assert.False(Find<ButtonTrigger>("SoundButton").isOn);
        Assert.Contains("[sound] click", Output("click SoundButton", "click 七天神像"));
        Assert.False(Find<AudioManager>("AudioManager").audioSource.mute);
    }

    [Fact]
    public void UndergroundSwitchMovesPanelsReappliesOpacityAndIsRestored()
    {
        StartClient();
        // An above-ground opacity of 10 gives full alpha until the underground view dims the
        // marker to 0.5.
        PlayerPref.SetString("AboveMarkerOpacity", "10");
        Run("click 七天神像");
        Assert.Equal(1f, Alpha("POI_1"));
        Run("click UndergroundButton");
        Assert.Equal(0f, Find<Transform>("UndergroundPanel").localPosition.z);
        Assert.True(PlayerPref.GetBool("UndergroundSwitch"));
        Assert.Equal(0.5f, Alpha("POI_1"));

        StartClient();
        Assert.True(Find<UndergroundSwitch>("UndergroundButton").isOpen);
        Assert.True(Find<ButtonTrigger>("UndergroundButton").isOn);
        Assert.Equal(0f, Find<Transform>("UndergroundPanel").localPosition.z);
        // Restoring the underground switch at startup doesn't select cave entrances.
        Assert.False(GameController.Instance.itemSelectObj[3].isClcked);
        Run("click UndergroundButton");
        Assert.Equal(1000f, Find<Transform>("UndergroundPanel").localPosition.z);
        Assert.False(PlayerPref.GetBool("UndergroundSwitch", true));
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void AutoUnderDKClicksCurrentMapCaveEntrancesThatDiffer(bool autoUnderDK, bool selectedAfterOff)
    {
        StartClient();
        if (!autoUnderDK)
        {
            // AutoUnderDK starts on, so this click turns it off.
            Run("click AutoUnderDKButton");
        }
        Run("click 山洞入口", "click UndergroundButton");
        ItemSelect cave = GameController.Instance.itemSelectObj[3];
        Assert.True(cave.isClcked);
        Assert.False(GameController.Instance.itemSelectObj[7].isClcked);
        // Turning the underground view off plays no sound. With AutoUnderDK on it also deselects
        // the cave entrance.
        Assert.DoesNotContain("[sound]", Output("click UndergroundButton"));
        Assert.Equal(selectedAfterOff, cave.isClcked);
        Assert.False(GameController.Instance.itemSelectObj[7].isClcked);
    }
}
