using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests : ClientTest
{
    /// <summary>
    /// The tests expect canDo to be false while a dialog is open and true once the last one has
    /// closed.
    /// </summary>
    static bool CameraOn => Find<cameraController>("Main Camera").canDo;

    static string Label(string name) => Find<Text>(name).text;

    [Fact]
    public void AutoRefreshDialogBlocksCameraAndConfirms()
    {
        StartClient();
        Run("click AutoRefreshButton");
        DoubleTipsController dialog = Find<DoubleTipsController>("DoubleTips(Clone)");
        bool cancelled = false;
        // Set after the dialog opens and checked after the click: confirming must not run the
        // cancel callback.
        dialog.CancelCallback = () => cancelled = true;
        Assert.Equal(1f, dialog.canvasGroup.alpha);
        Assert.False(CameraOn);
        Run("click ConfirmButton");
        Assert.False(Find<ButtonSwitch>("AutoRefreshButton").isOpen);
        Assert.False(cancelled);
        Assert.Null(Host.Find("DoubleTips(Clone)"));
        Assert.True(CameraOn);
    }

    /// <summary>
    /// Each row gives the closing command, whether a confirm callback is set, the log expected and
    /// whether the close sound plays. With no confirm callback, Confirm runs the cancel callback
    /// instead, and Space closes nothing.
    /// </summary>
    [Theory]
    [InlineData("click ConfirmButton", false, "cancel", false)]
    [InlineData("click CancelButton", true, "cancel", true)]
    [InlineData("key Escape", true, "cancel", true)]
    [InlineData("key Space", true, "", false)]
    public void ClosingRunsOneCallback(string command, bool withCallback, string ran, bool closeSound)
    {
        StartClient();
        string log = "";
        DoubleTipsController dialog = DoubleTipsController.newInstance("确认", "是", "否");
        dialog.callback = withCallback ? () => log += "confirm" : null;
        dialog.CancelCallback = () => log += "cancel";
        // An empty run lets the new dialog set itself up before its labels are read.
        Run("");
        Assert.Equal("是", Label("ConfirmText"));
        Assert.Equal("否", Label("CancelText"));
        string output = Output(command);
        Assert.Equal(ran, log);
        Assert.Equal(closeSound, output.Contains("popup_close"));
        // A dialog still present means no callback ran, and then the camera stays blocked.
        Assert.Equal(ran == "", Host.Find("DoubleTips(Clone)") != null);
        Assert.Equal(ran != "", CameraOn);
    }

    [Fact]
    public void OnlyTopDialogTakesKeys()
    {
        StartClient();
        string log = "";
        DoubleTipsController.newInstance("一").CancelCallback = () => log += "1";
        DoubleTipsController.newInstance("二").CancelCallback = () => log += "2";
        // The dialog opened last takes the first Escape, and the camera stays blocked until both
        // have closed.
        Run("", "key Escape");
        Assert.Equal("2", log);
        Assert.False(CameraOn);
        Run("key Escape");
        Assert.Equal("21", log);
        Assert.True(CameraOn);
    }

    [Fact]
    public void LanguageSwitchTranslatesTexts()
    {
        StartClient();
        // A file under DLL/<version> marks that version as downloaded, which the version list
        // shows as "(downloaded)".
        Directory.CreateDirectory(dataPath + "/DLL/7.1.0");
        File.WriteAllText(dataPath + "/DLL/7.1.0/CVAUTOTRACK.dll", "");
        int raised = 0;
        LanguageManager.Ins.ReSetLanguage += () => raised++;
        // The dropdown lists the langName of each entry of list.json, in file order.
        Assert.Equal(JArray.Parse(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "ServerData", "Language", "list.json"))).Select(l => (string)l["langName"]), Find<Dropdown>("LanguageDropdown").options.Select(o => o.text));
        Run("choose LanguageDropdown 1");
        Assert.Equal(1, raised);
        Assert.Equal("Show markers", Label("POIVisibleLabel"));
        Assert.Equal("On", Label("SoundButtonState"));
        Assert.Equal("7.1.0 (downloaded)", Find<Dropdown>("VersionDropdown").options[0].text);
        Assert.Equal("The latest version is 8, please update", CommonTools.SetTranslation("最新版本为{0},建议更新", 8));
        // A text with no translation comes back as given, with its placeholder still filled.
        Assert.Equal("无译文 3", CommonTools.SetTranslation("无译文 {0}", 3));

        // The choice is kept: the next start is in English from the loading screen on.
        StartClient();
        Assert.Equal("Beta1.0.0 Downloading data 8/8", DownloadJson.Instance.text.source);
        Assert.Equal("Show markers", Label("POIVisibleLabel"));
        Assert.Equal("English", Label("LanguageCaption"));
        Assert.Equal("7.1.0 (downloaded)", Find<Dropdown>("VersionDropdown").options[0].text);
        Run("click AutoRefreshButton");
        Assert.Equal("Confirm", Label("ConfirmText"));
        Run("choose LanguageDropdown 0");
        Assert.Equal("显示标记", Label("POIVisibleLabel"));
        Assert.Equal("确认", Label("ConfirmText"));
    }
}
