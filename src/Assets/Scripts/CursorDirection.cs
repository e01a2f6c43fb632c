// 光标移动方向
public enum CursorDirection
{
    /// <summary>
    /// Down is 0, the value an unset CursorDirection field holds.
    /// </summary>
    Down,
    Up,
    Left,
    Right,
}
