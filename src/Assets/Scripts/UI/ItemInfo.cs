/*
 * Plain data for a bag item: its name, icon sprite and type, with the type defaulting to Normal.
 * The name-only constructor leaves m_Sprite null, so BagItem.Refresh would give the slot an empty
 * icon.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
public class ItemInfo
{
    public string m_ItemName;
    public Sprite m_Sprite;
    public ItemType m_ItemType;
    public ItemInfo(string Name,ItemType ItemType = ItemType.Normal)
    {
        m_ItemName = Name;
        m_ItemType = ItemType;
    }
    public ItemInfo(string Name, Sprite Sprite, ItemType ItemType = ItemType.Normal)
    {
        m_ItemName = Name;
        m_Sprite = Sprite;
        m_ItemType = ItemType;
    }
}
