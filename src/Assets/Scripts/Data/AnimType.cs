// 操作动画类型
public enum AnimType
{
    /// <summary>
    /// Move is 0, the value an unset AnimType field holds.
    /// </summary>
    Move,
    PunchRotate,
    Rotate,
    Jump,
    Fade,
}
