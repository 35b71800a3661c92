/*
 * Flips the auto-refresh switch only after the user confirms a dialog. Turning it on also fetches
 * the current time before refreshing points.
 */
using cvAutoTrackCSharpImpl;
using JEngine.Core;
using UnityEngine;

public class AutoRefresh : MonoBehaviour
{
    public ButtonSwitch buttonSwitch;


    
    /// <summary>
    /// 切换自动刷新状态
    /// </summary>
    public void SwitchRefresh()
    {
        if (buttonSwitch.isOpen)
        {
            Utils.DoubleTips("取消后所有可刷新的点位将不会自动刷新，请确认！", () =>
            {
                buttonSwitch.Switch();
            });
        }
        else
        {
            Utils.DoubleTips("勾选后所有可刷新的点位将会自动刷新，且将立即刷新一次已经刷新的点位，请确认！", () =>
            {
                buttonSwitch.Switch();
                GitFunction.Instance.GetCurrentTime(res =>
                {
                    // coolDownFlush runs only once the time request calls back; res itself is not
                    // used.
                    GameController.Instance.coolDownFlush();
                });
            });
        }


    }
}
