/*
 * Base for puzzle locks shown in a bag pop. Init gives every trigger image a Button whose click
 * passes the trigger's index to Btn_TriggerClick, which each lock type overrides to track its own
 * entry. LockOpen applies the configured results once a lock is solved: it removes and grants bag
 * items, switches images' visibility and raycasting, invokes events, plays sounds, marks the lock
 * open, records the operation and can close the pop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

// 锁的基类
public abstract class LockBase : BagPopBase
{
    /// <summary>
    /// 锁的步骤
    /// </summary>
    public int m_Step = 1;
    /// <summary>
    /// 解锁完成的操作名
    /// </summary>
    public string m_OperationName;
    /// <summary>
    /// 是否关闭锁
    /// </summary>
    public bool m_CompleteClose;
    /// <summary>
    /// 删除物品
    /// </summary>
    public string[] m_DeleteItemNames;
    /// <summary>
    /// 获取物品
    /// </summary>
    public string[] m_GetItemNames;
    /// <summary>
    /// 触发的Image
    /// </summary>
    public Image[] m_Triggers;
    /// <summary>
    /// 解锁成功后需要打开射线检测的图片
    /// </summary>
    public Image[] m_RayCast;
    /// <summary>
    /// 解锁成功后需要关闭射线检测的图片
    /// </summary>
    public Image[] m_InRayCast;
    /// <summary>
    /// 解锁成功后需要显示的图片
    /// </summary>
    public Image[] m_Visiable;
    /// <summary>
    /// 解锁成功后需要隐藏的图片
    /// </summary>
    public Image[] m_InVisiable;
    /// <summary>
    /// 解锁成功后需要表现的UnityEvents
    /// </summary>
    public UnityEvent[] UseEvents;
    /// <summary>
    /// 锁是否打开
    /// </summary>
    internal bool m_LockOpend;
    /// <summary>
    /// 开锁声音
    /// </summary>
    public string m_OpenSound;

    /// <summary>
    /// Runs BagPopBase.Init first so the first parameter becomes the bag item name, then wires the
    /// triggers. An existing Button is reused, and one is added only when missing.
    /// </summary>
    public override void Init(params string[] itemName)
    {
        base.Init(itemName);
        //为每个交互按钮添加点击事件
        for (int i = 0; i < m_Triggers.Length; i++)
        {
            // A per-iteration copy is needed because all lambdas share the for-loop variable;
            // capturing i directly would pass m_Triggers.Length to every click.
            int index = i;
            Button btn = m_Triggers[index].gameObject.GetComponent<Button>();
            if (btn == null) { btn = m_Triggers[index].gameObject.AddComponent<Button>(); }
            btn.onClick.AddListener(() =>
            {
                Btn_TriggerClick(index);
            });
        }
    }

    /// <summary>
    /// 解锁完成
    /// </summary>
    public virtual void LockOpen()
    {
        // Items are deleted before new ones are granted, both through the bag window fetched once
        // here.
        Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        //删除物品
        for (int i = 0; i < m_DeleteItemNames.Length; i++)
        {
            bag.DeleteItem(m_DeleteItemNames[i]);
        }
        //获取物品
        for (int i = 0; i < m_GetItemNames.Length; i++)
        {
            bag.GetItem(GameDataManager.GetItemInfo(m_GetItemNames[i]), true);
        }

        //设置按钮不可点击
        for (int i = 0; i < m_Triggers.Length; i++)
        {
            // Triggers stop receiving raycasts, so the solved lock ignores further clicks on them.
            m_Triggers[i].raycastTarget = false;
        }
        //设置显示图片
        for (int i = 0; i < m_Visiable.Length; i++)
        {
            m_Visiable[i].Visiable();
        }
        //设置隐藏图片
        for (int i = 0; i < m_InVisiable.Length; i++)
        {
            m_InVisiable[i].InVisiable();
        }
        //设置可点图片
        for (int i = 0; i < m_RayCast.Length; i++)
        {
            m_RayCast[i].raycastTarget = true;
        }
        //设置不可点图片
        for (int i = 0; i < m_InRayCast.Length; i++)
        {
            m_InRayCast[i].raycastTarget = false;
        }
         
        //播放Unity事件
        for (int i = 0; i < UseEvents.Length; i++)
        {
            UseEvents[i].Invoke();
        }
        //播放声音
        if(m_DeleteItemNames.Length>0){ SoundManager.Instance.PlayEffect(SoundName.effect_use); }
        if(m_GetItemNames.Length>0){ SoundManager.Instance.PlayEffect(SoundName.effect_pickup); }

        //改变开锁状态
        m_LockOpend = true;
        //设置解锁成功操作
        GameDataManager.SetOperation(m_OperationName);
        //是否关闭物品背包
        if (m_CompleteClose)
        {
            MissionManager.Instance.ClosePop();
        }
        //开锁声音
        if (!string.IsNullOrEmpty(m_OpenSound))
        {
            SoundManager.Instance.PlayEffect(m_OpenSound);
        }
    }

    /// <summary>
    /// 点击触发按钮
    /// </summary>
    /// <param name="index"></param>
    public virtual void Btn_TriggerClick(int index)
    {
    }
}
