// 图片切换动画类型
public enum GameAnimType
{
    /// <summary>
    /// PlayOnce is 0, the value an unset GameAnimType field holds.
    /// </summary>
    PlayOnce,
    ShortLoop,
}
