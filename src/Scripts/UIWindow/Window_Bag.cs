/*
 * Runs the in-game inventory bar, where item views are tracked in m_ItemList and recycled through
 * m_ItemPool. A single selection, m_SelectedItem, decides what a tap does. SelectItem routes each
 * tap by item type: it may open a mission pop, open the enlarged view (m_CSIcon plus m_CSBg), or
 * pair the tap with the current selection through m_CombiInfos. A click on the enlarged icon looks
 * the selection up in m_SplitInfos instead. Both the pairing and the split end in CmobiOrSplit,
 * which removes the parts, adds the result items and sets the current mission step. The window
 * also holds a gold-priced skip button, the gold display and a settings panel that pauses the
 * game.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Window_Bag : WindowBase
{
    /// <summary>
    /// Recipes that merge two held items; GetCombiInfo matches a pair in either selection order.
    /// </summary>
    public CSInfo[] m_CombiInfos;
    /// <summary>
    /// Split recipes, looked up by m_Part1Name alone against the item shown in the enlarged view.
    /// </summary>
    public CSInfo[] m_SplitInfos;
    public Image m_CSBg;
    public Image m_CSIcon;
    public Image[] m_Settings;
    public Text m_Gold;
    public Text m_SkipText;
    public Sprite[] m_SoundSprites;
    public RectTransform m_VerticalTrans;
    public GameObject m_SkipGo;
    public GameObject m_SkipBg;
    public GameObject m_BagItemPrefab;
    public GameObject m_FloatingPrefab;

    /// <summary>
    /// Null when nothing is selected; SelectItem, UnSelect, CloseBig, CloseBagPop and RemoveItem
    /// are the places that change it.
    /// </summary>
    public BagItem m_SelectedItem { get; private set; }
    /// <summary>
    /// Views currently shown; RemoveItem and Clear move views from here into m_ItemPool, and
    /// AddBagItem pops from the pool before instantiating a new view.
    /// </summary>
    private List<BagItem> m_ItemList = new List<BagItem>();
    private Stack<BagItem> m_ItemPool = new Stack<BagItem>();
    /// <summary>
    /// Fly-in images go back here when their move tween completes, so FloatingImage instantiates
    /// only when every earlier one is still flying.
    /// </summary>
    private Stack<Image> m_FloatingPool = new Stack<Image>();
    private Sequence m_SettingTweener;

    /// <summary>
    /// Set by ShowSkip; 0 makes Btn_Skip run the callback without asking for gold.
    /// </summary>
    private int m_SkipConsume;
    private string m_SkipID;
    private Action m_SkipCallBack;

    public GameObject SettingBG;
    public GameObject SettingBGBtnHome;
    public GameObject SettingBGBtnReplace;
    public GameObject SettingBGBtnShop;
    public Text SettingBGBtnShopText;
    public Image BtnSetting;

    public Image BtnTip;
    public RectTransform BagBg;
    public RectTransform BagBgContect;

    
    private int m_AdIndex = -1;
    /// <summary>
    /// Shown in place of m_Gold once gold reaches 1000, see RefreshGoldCount.
    /// </summary>
    public Text m_InfiniteGold;
    /// <summary>
    /// Bag background height depends on aspect: 260 when ScreenAspect is 2 or more, otherwise 230.
    /// </summary>
    public override void Init(WindowName Name)
    {
        base.Init(Name);
        RefreshGoldCount();
        if (GameDataManager.ScreenAspect >= 2)
        {
            BagBg.sizeDelta = new Vector2(640, 260);
        }
        else 
        {
            BagBg.sizeDelta = new Vector2(640, 230);
        }

    }
    /// <summary>
    /// A tween duration of 0 places the buttons at once. With the shop button shown, home and
    /// replace sit at y 70 and shop at (10, -25); without it, both drop to y 20.
    /// </summary>
    public override void Open()
    {
        base.Open();
        if (GameDataManager.IsIOS || GameDataManager.IsGoogle)
        {
            SettingBGBtnShopText.text = LanguageManager.Instance.GetText("173");
            SettingBGBtnShop.SetActive(true);
            SettingBGBtnHome.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-100, 70), 0);
            SettingBGBtnReplace.GetComponent<RectTransform>().DOAnchorPos(new Vector2(100, 70), 0);
            SettingBGBtnShop.GetComponent<RectTransform>().DOAnchorPos(new Vector2(10, -25), 0);
        }
        else
        {
            SettingBGBtnShop.SetActive(false);
            SettingBGBtnHome.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-100, 20), 0);
            SettingBGBtnReplace.GetComponent<RectTransform>().DOAnchorPos(new Vector2(100, 20), 0);
        }
    }
    public override void Close()
    {
        base.Close();

    }

    /// <summary>
    /// A stored PlayerPrefs value of 1 under SkipID makes this skip free, hiding the price and its
    /// background. For example, ShowSkip(50, "S1", cb) with nothing stored shows "X50".
    /// </summary>
    public void ShowSkip(int SkipConsume, string SkipID, Action SkipCallBack)
    {
        m_SkipGo.SetActive(true);
        m_SkipBg.SetActive(true);
        m_SkipID = SkipID;
        m_SkipCallBack = SkipCallBack;
        if (PlayerPrefs.GetInt(SkipID, 0) == 1)
        {
            m_SkipConsume = 0;
            m_SkipText.enabled = false;
            m_SkipBg.SetActive(false);
        }
        else
        {
            m_SkipConsume = SkipConsume;
            m_SkipText.text = "X" + m_SkipConsume;
            m_SkipText.enabled = true;
        }
    }

    /// <summary>
    /// Dropping the callback and cost keeps a later Btn_Skip from reusing a skip that was hidden.
    /// </summary>
    public void HideSkip()
    {
        m_SkipBg.SetActive(false);
        m_SkipGo.SetActive(false);
        m_SkipConsume = 0;
        m_SkipCallBack = null;
    }

    // 跳过按钮：已付费(或免费)直接跳过，否则确认消耗金币后跳过
    public void Btn_Skip()
    {
        // Local copies are captured so the confirm callback charges this cost and runs this
        // callback, even if ShowSkip or HideSkip change the fields while Window_CW is open.
        Action skip = m_SkipCallBack;
        int consume = m_SkipConsume;
        if (consume == 0) { skip(); return; }
        // Gold is deducted only inside the callback handed to Window_CW.ShowSkip, and the display
        // is refreshed before the skip runs.
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowSkip(consume, () =>
        {
            GameDataManager.Gold -= consume;
            RefreshGoldCount();
            skip();
        });
    }

    /// <summary>
    /// Below 1000 the exact amount is shown; at 1000 or more, such as 1000 itself, m_Gold is hidden
    /// and m_InfiniteGold is shown.
    /// </summary>
    public void RefreshGoldCount()
    {
        if(GameDataManager.Gold < 1000)
        {
            m_InfiniteGold.enabled = false;
            m_Gold.enabled = true;
            m_Gold.text = GameDataManager.Gold.ToString();
        }
        else
        {
            m_InfiniteGold.enabled = true;
            m_Gold.enabled = false;
        }
    }

    /// <summary>
    /// With nothing selected, BagPop opens its mission pop, Tip and Split open the enlarged view,
    /// and any other type is just selected. Tapping the selected item again deselects it and closes
    /// whatever it opened. Tapping a different item while one is selected may combine the two
    /// instead.
    /// </summary>
    public void SelectItem(BagItem Item)
    {
        ItemInfo info = Item.m_Info;
        if(m_SelectedItem == null)
        {
            if (info.m_ItemType == ItemType.BagPop)
            {
                OpenBagPop(Item.m_Info);
            }
            else if(info.m_ItemType == ItemType.Tip)
            {
                OpenBig(info);
            }
            else if(info.m_ItemType == ItemType.Split)
            {
                OpenBig(info);
            }
        }
        else
        {
            // The old item is deselected visually, but m_SelectedItem still refers to it so the
            // checks below can compare and pair against it.
            m_SelectedItem.UnSelect();
            if (m_SelectedItem == Item)
            {
                // An enabled m_CSIcon means the enlarged view is open.
                if (m_CSIcon.enabled)
                {
                    CloseBig();
                }
                else if(m_SelectedItem.m_Info.m_ItemType == ItemType.BagPop)
                {
                    MissionManager.Instance.ClosePop();
                }

                m_SelectedItem = null;
                return;
            }
            if (info.m_ItemType == ItemType.BagPop)
            {
                OpenBagPop(info);
            }
            else if (info.m_ItemType == ItemType.Combi)
            {
                CSInfo cSInfo;
                // On a recipe match, the pair is consumed and the tapped item is not selected;
                // with no match, the tapped item falls through and becomes the selection.
                if (GetCombiInfo(info, out cSInfo))
                {
                    CmobiOrSplit(cSInfo, Item);
                    return;
                }
            }
            else if (info.m_ItemType == ItemType.Tip)
            {
                OpenBig(info);
            }
            else if (info.m_ItemType == ItemType.Split)
            {
                OpenBig(info);
            }
            else if (m_CSIcon.enabled)
            {
                CloseBig();
            }
        }

        // Reached on every path except the same-item toggle and a successful combination.
        m_SelectedItem = Item;
        m_SelectedItem.Select();
    }

    /// <summary>
    /// With Floating, the icon and trigger stay off until the fly-in tween lands, so the new item
    /// can't be tapped mid-flight. Combination results pass false and appear at once.
    /// </summary>
    public BagItem GetItem(ItemInfo Info, bool Floating = true)
    {
        BagItem item = AddBagItem();
        item.Refresh(Info);
        if (Floating)
        {
            item.m_Icon.enabled = item.m_Trigger.enabled = false;
            CoroutineManager.Instance.DelayStart(()=> { FloatingImage(item); });
            SoundManager.Instance.PlayEffect(SoundName.effect_pickup);
        }
        return item;
    }

    /// <summary>
    /// Requires a current selection. With Destroy false, the item stays in the bag and
    /// m_SelectedItem keeps referring to it.
    /// </summary>
    public void UseItem(bool Destroy = true)
    {
        m_SelectedItem.UnSelect();
        if (Destroy)
        {
            RemoveItem(m_SelectedItem);
        }
    }

    public void UnSelect()
    {
        if (m_SelectedItem != null)
        {
            m_SelectedItem.UnSelect();
            m_SelectedItem = null;
        }

    }

    public bool IsSelect(string ItemName)
    {
        if(m_SelectedItem != null && m_SelectedItem.m_Info.m_ItemName.Equals(ItemName))
        {
            return true;
        }
        return false;
    }

    public bool ConatinsItem(string ItemName)
    {
        for(int i=0; i< m_ItemList.Count; i++)
        {
            if (m_ItemList[i].m_Info.m_ItemName.Equals(ItemName))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only the first view with a matching name is removed.
    /// </summary>
    public void DeleteItem(string ItemName)
    {
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            if (m_ItemList[i].m_Info.m_ItemName.Equals(ItemName))
            {
                RemoveItem(m_ItemList[i]);
                break;
            }
        }
    }

    /// <summary>
    /// CloseBig runs first so the selection is released before its view is cleared and pooled.
    /// </summary>
    public void Clear()
    {
        CloseBig();
        for(int i=0; i < m_ItemList.Count;i ++)
        {
            m_ItemList[i].Clear();
            m_ItemPool.Push(m_ItemList[i]);
        }
        m_ItemList.Clear();
    }
    public void BagSettingTrue()
    {
        BtnSetting.SetActive(true);
    }
    public void BagSettingFalse()
    {
        BtnSetting.SetActive(false);
    }
    /// <summary>
    /// The image starts at the pointer, converted through the main camera, and moves to the item's
    /// icon in 0.5 s. On completion it re-enables the icon and trigger and returns itself to
    /// m_FloatingPool.
    /// </summary>
    private void FloatingImage(BagItem Item)
    {
        Image floatingImage;
        RectTransform floatRect;
        if (m_FloatingPool.Count > 0)
        {
            floatingImage = m_FloatingPool.Pop();
            floatRect = floatingImage.rectTransform;
            floatingImage.enabled = true;
        }
        else
        {
            floatingImage = Instantiate(m_FloatingPrefab).GetComponent<Image>();
            floatRect = floatingImage.GetComponent<RectTransform>();
            floatRect.SetParent(transform,false);
        }
        floatingImage.sprite = Item.m_Info.m_Sprite;
        floatRect.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        floatRect.DOMove(Item.m_IconTrans.position, 0.5f).OnComplete(() => {
            Item.m_Icon.enabled = Item.m_Trigger.enabled = true;
            floatingImage.enabled = false;
            m_FloatingPool.Push(floatingImage);
        });
    }

    /// <summary>
    /// A reused view is moved to the last sibling so it appears at the end, as a new one would;
    /// only a new view is parented to m_VerticalTrans and given Init(this).
    /// </summary>
    private BagItem AddBagItem()
    {
        BagItem item;
        if (m_ItemPool.Count > 0)
        {
            item = m_ItemPool.Pop();
            m_ItemList.Add(item);
            item.GetComponent<RectTransform>().SetAsLastSibling();
            return item;
        }
        item = Instantiate(m_BagItemPrefab).GetComponent<BagItem>();
        item.GetComponent<RectTransform>().SetParent(m_VerticalTrans, false);
        item.Init(this);
        m_ItemList.Add(item);
        return item;
    }

    private void RemoveItem(BagItem Item)
    {
        if(Item == m_SelectedItem)
        {
            m_SelectedItem = null;
        }
        // The Remove check stops a view that is no longer listed from being pooled twice. For
        // example, Btn_BigIconClick passes the selected item as both parts, so with both destroy
        // flags set the second RemoveItem finds nothing.
        if (!m_ItemList.Remove(Item)) return;
        Item.Clear();
        m_ItemPool.Push(Item);
    }

    private void OpenBagPop(ItemInfo info)
    {
        // Closes the enlarged view first so only one of the two overlays is open.
        if (m_CSBg.enabled)
        {
            CloseBig();
        }
        MissionManager.Instance.OpenBagPop(info.m_ItemName);
    }

    /// <summary>
    /// Acts only when the named item is the current selection.
    /// </summary>
    public void CloseBagPop(string ItemName)
    {
        if(m_SelectedItem != null && ItemName.Equals(m_SelectedItem.m_Info.m_ItemName))
        {
            m_SelectedItem.UnSelect();
            m_SelectedItem = null;
        }
    }

    private void OpenBig(ItemInfo Info)
    {
        m_CSIcon.sprite = Info.m_Sprite;
        m_CSIcon.enabled = m_CSBg.enabled = true;
    }

    private void CloseBig()
    {
        if (m_SelectedItem != null)
        {
            m_SelectedItem.UnSelect();
            m_SelectedItem = null;
        }
        m_CSIcon.sprite = null;
        m_CSIcon.enabled = m_CSBg.enabled = false;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so an entry matches when the tapped item is Part1 and the
    /// selection is Part2, or the reverse. With a recipe A+B, selecting B and tapping A matches.
    /// </summary>
    private bool GetCombiInfo(ItemInfo Now, out CSInfo CSInfo)
    {
        CSInfo = null;
        for(int i=0; i< m_CombiInfos.Length; i++)
        {
            if (m_CombiInfos[i].m_Part1Name.Equals(Now.m_ItemName) && m_CombiInfos[i].m_Part2Name.Equals(m_SelectedItem.m_Info.m_ItemName)
                || m_CombiInfos[i].m_Part2Name.Equals(Now.m_ItemName) && m_CombiInfos[i].m_Part1Name.Equals(m_SelectedItem.m_Info.m_ItemName))
            {
                CSInfo = m_CombiInfos[i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first entry whose Part1 equals the selected name; m_Part2Name is not consulted.
    /// </summary>
    private bool GetSplitInfo(out CSInfo CSInfo)
    {
        CSInfo = null;
        for (int i = 0; i < m_SplitInfos.Length; i++)
        {
            if (m_SplitInfos[i].m_Part1Name.Equals(m_SelectedItem.m_Info.m_ItemName))
            {
                CSInfo = m_SplitInfos[i];
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// m_Destroy1 always refers to the Part1 item, whichever was tapped first. For recipe A+B with
    /// Destroy1 true and Destroy2 false, selecting B and tapping A removes A and keeps B. Each
    /// m_CombiName item is then added without the fly-in, and the mission step is set to m_Step.
    /// </summary>
    private void CmobiOrSplit(CSInfo CSInfo, BagItem Item)
    {
        if (CSInfo.m_Part1Name.Equals(m_SelectedItem.m_Info.m_ItemName))
        {
            if (CSInfo.m_Destroy1)
            {
                RemoveItem(m_SelectedItem);
            }
            if (CSInfo.m_Destroy2)
            {
                RemoveItem(Item);
            }
        }
        else
        {
            if (CSInfo.m_Destroy1)
            {
                RemoveItem(Item);
            }
            if (CSInfo.m_Destroy2)
            {
                RemoveItem(m_SelectedItem);
            }
        }
        for (int j = 0; j < CSInfo.m_CombiName.Length; j++)
        {
            GetItem(GameDataManager.GetItemInfo(CSInfo.m_CombiName[j]), false);
        }
        MissionManager.Instance.m_MissionNow.m_StepNow = CSInfo.m_Step;

    }

    #region Btn
    /// <summary>
    /// Tip items can only be viewed; any other enlarged item is split when it has an m_SplitInfos
    /// entry, after which CloseBig clears the view and selection.
    /// </summary>
    public void Btn_BigIconClick()
    {
        if(m_SelectedItem.m_Info.m_ItemType == ItemType.Tip)
        {
            return;
        }
        CSInfo cSInfo;
        if (!GetSplitInfo(out cSInfo))
        {
            return;
        }

        CmobiOrSplit(cSInfo, m_SelectedItem);
        CloseBig();
    }

    public void Btn_CloseBig()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        CloseBig();
    }

    /// <summary>
    /// The pause here is paired with GamePause(1, true) in Btn_CloseSetting and Btn_Restart.
    /// </summary>
    public void Btn_Setting()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        GameDataManager.GamePause(0, true);
        RefreshGoldCount();
        SettingBG.SetActive(true);
    }

    public void Btn_CloseSetting()
    {
        GameDataManager.GamePause(1, true);
        SettingBG.SetActive(false);
    }

    public void Btn_Restart()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        SettingBG.SetActive(false);
        // Restarts the current mission by its name, then resumes with the same call the close
        // button uses.
        GameManager.Instance.StartMission(MissionManager.Instance.m_MissionNow.m_MissionName);
        GameDataManager.GamePause(1, true);
        
    }

    public void Btn_MoreGame()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        Application.OpenURL(AppConst.MoreGameUrl);
    }

    public void Btn_Like()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        Application.OpenURL(AppConst.LikeUrl);
    }
    /// <summary>
    /// m_Settings[1] is the sound toggle image, using m_SoundSprites[0] for on and [1] for off; the
    /// click effect plays only after sound is turned back on.
    /// </summary>
    public void Btn_Sound()
    {
        if (GameDataManager.IsOpenSound)
        {
            GameDataManager.IsOpenSound = false;
            m_Settings[1].sprite = m_SoundSprites[1];
            SoundManager.Instance.StopSound();
        }
        else
        {
            GameDataManager.IsOpenSound = true;
            m_Settings[1].sprite = m_SoundSprites[0];
            SoundManager.Instance.StartSound();
            SoundManager.Instance.PlayEffect(SoundName.effect_button);
        }
    }

    public void Btn_Home()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        SettingBG.SetActive(false);
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).BackToHome();
    }

    /// <summary>
    /// The saved "BuyAllTips" flag decides which Window_CW panel opens.
    /// </summary>
    public void Btn_Shop()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        if (!GameDataManager.GetSetttingData("BuyAllTips", false))
            WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowBuyAllTips();
        else
            WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowBuyAllTipsSucc();
    }

    public void Btn_Tip()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        WindowManager.Instance.OpenWindow<Window_AlreadyBuyTip>(WindowName.Window_AlreadyBuyTip);
    }
    public void Btn_OpenBtnTip()
    {
        BtnTip.gameObject.SetActive(true);
    }
    public void Btn_CloseBtnTip()
    {
        BtnTip.gameObject.SetActive(false);
    }
    #endregion
}
/// <summary>
/// One recipe entry, editable in the inspector arrays; both destroy flags default to true, so by
/// default the parts are consumed.
/// </summary>
[Serializable]
public class CSInfo
{
    public string m_Part1Name;
    public string m_Part2Name;
    public string[] m_CombiName;
    public bool m_Destroy1 = true;
    public bool m_Destroy2 = true;
    public int m_Step;
}
