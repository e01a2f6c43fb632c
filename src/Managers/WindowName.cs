// 窗口名称 = 窗口预制体名
public enum WindowName
{
    Window_AlreadyBuyTip,
    Window_Bag,
    /// <summary>
    /// AdManager opens Window_CW to show that no reward ad is ready.
    /// </summary>
    Window_CW,
    Window_Collect,
    Window_Pause,
    Window_Result,
    Window_Start,
    Window_Store,
    Window_Setting,
}
