// 道具类型（BagItems 第3列的数值）
public enum ItemType
{
    Normal,
    BagPop,
    Tip,
    Split,
    Combi,
}
