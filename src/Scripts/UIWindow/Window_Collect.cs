/*
 * Shows the collection gallery on a paged horizontal slider, where each entry has a locked button
 * and an unlocked button. Init binds every button to its entry index. Open reads the saved unlock
 * flags, sets the page arrows and lays out the back button. Clicking an unlocked entry shows it in
 * a pop, saves that it has been seen so its new marker stays hidden, and jumps to its page.
 * Clicking a locked entry shows hint text chosen by index. IsMovePop and IsMove block a new pop or
 * slide while the current tween runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Window_Collect : WindowBase
{
    /// <summary>
    /// m_Collect, m_LockCollect, m_UnLockCollect and NewImages share one index per entry;
    /// UnLockCollect walks them all up to m_Collect.Length.
    /// </summary>
    public GameObject[] m_Collect;
    
    public Image[] m_LockCollect;
    public Image[] m_UnLockCollect;

    public GameObject LockPop;
    public RectTransform LockPopPanel;

    public GameObject UnLockPop;
    public RectTransform UnLockPopPanel;

    public Text LockText;
    public Text CanUnLockText;
    public Text CanUnLockNumber;
    public Text UnLockText;

    public Text UnLockCollectCount;
    public Text AllCollectCount;
    public Image[] NewImages;

    public RectTransform BackButton;
    public RectTransform HSlider;
    public Image BtnLeft;
    public Image BtnRight;
    /// <summary>
    /// Current page; the slider sits at x = TurnNumber * -640, so page 2 is at -1280.
    /// </summary>
    private int TurnNumber = 0;
    private bool IsMovePop = false;
    private bool IsMove = false;
    /// <summary>
    /// index copies i so each listener keeps its own entry number. A Button is added where the
    /// image has none.
    /// </summary>
    public override void Init(WindowName Name)
    {
        base.Init(Name);
        for (int i = 0; i < m_LockCollect.Length; i++)
        {
            int index = i;
            Button LockCollectBtn = m_LockCollect[index].gameObject.GetComponent<Button>();
            if (LockCollectBtn == null)
                LockCollectBtn = m_LockCollect[index].gameObject.AddComponent<Button>();
            LockCollectBtn.onClick.AddListener(() => 
            { Btn_LockClick(index); 
            });
        }
        for (int i = 0; i < m_UnLockCollect.Length; i++)
        {
            int index = i;
            Button UnLockCollectBtn = m_UnLockCollect[index].gameObject.GetComponent<Button>();
            if (UnLockCollectBtn == null)
                UnLockCollectBtn = m_UnLockCollect[index].gameObject.AddComponent<Button>();
            UnLockCollectBtn.onClick.AddListener(() =>
            {
                Btn_UnLockClick(index);
            });
        }
    }
    public override void Open()
    {
        base.Open();
        UnLockCollect();
        TurnButton();
        SetBackButtonScale();
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// If a visible Window_Result exists and none of three GameDataManager flags is set, closing
    /// shows the clue ad.
    /// </summary>
    public void Btn_CloseCollect()
    {
        base.Close();
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        Window_Result window_Result = WindowManager.Instance.GetWindow<Window_Result>(WindowName.Window_Result);
        if (window_Result != null)
        {
            if (window_Result.gameObject.activeInHierarchy)
            {
                if (!GameDataManager.IsWhiteBag &&!GameDataManager.IsOppo&&!GameDataManager.IsVivo)
                {
                    AdManager.Instance.ShowClueAd(false);
                }
            }
        }
    }
    /// <summary>
    /// At aspect 2 or more, the back button is full size at y -50; otherwise it is scaled to 0.8 at
    /// y -5.
    /// </summary>
    private void SetBackButtonScale()
    {
        if (GameDataManager.ScreenAspect >= 2)
        {
            BackButton.DOScale(new Vector3(1, 1, 1), 0);
            BackButton.DOAnchorPos(new Vector2(30, -50), 0);
        }
        else
        {
            BackButton.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0);
            BackButton.DOAnchorPos(new Vector2(30, -5), 0);
        }
    }
    /// <summary>
    /// Saved keys are "Collect" plus the index, so entry 3 reads "Collect3". Entries not unlocked
    /// are left unchanged, and the counter shows unlocked out of total.
    /// </summary>
    public void UnLockCollect()
    {
        int unlockedCount = 0;
        for (int i = 0; i < m_Collect.Length; i++)
        {
            if (GameDataManager.GetSetttingData("Collect" + i, false))
            {
                if (!(GameDataManager.GetSetttingData("IsClickCollect" + i, false)))
                {
                    Extension.Visiable(NewImages[i]);
                }
                else
                {
                    Extension.InVisiable(NewImages[i]);
                }
               
                m_LockCollect[i].gameObject.SetActive(false);
                m_UnLockCollect[i].raycastTarget = true;
                unlockedCount++;
            }
        }
        AllCollectCount.text = m_Collect.Length.ToString();
        UnLockCollectCount.text = unlockedCount.ToString();
    }
    public void Btn_LockClick(int index)
    {
        Btn_LockPopOpen();
        SwitchLockPop(index);
    }
    /// <summary>
    /// Pages hold 12 entries: indexes 0–11 go to page 0, 12–23 to page 1, 24–35 to page 2 and 36–41
    /// to page 3. For example, index 30 jumps straight to x -1280, while index 42 or higher leaves
    /// the page unchanged.
    /// </summary>
    public void Btn_UnLockClick(int index)
    {
        Btn_UnLockPopOpen();
        SwitchUnLockPop(index);
        if (!GameDataManager.GetSetttingData("IsClickCollect" + index, false))
        {
            GameDataManager.SaveSetting("IsClickCollect" + index, "1");
            Extension.InVisiable(NewImages[index]);
        }
        if (index < 12)
        {
            TurnNumber = 0;
            TurnButton();
            HSlider.DOAnchorPos(new Vector2(TurnNumber * -640, 0), 0);
        }
        else if (index < 24)
        {
            TurnNumber = 1;
            TurnButton();
            HSlider.DOAnchorPos(new Vector2(TurnNumber * -640, 0), 0);
        }
        else if(index < 36)
        {
            TurnNumber = 2;
            TurnButton();
            HSlider.DOAnchorPos(new Vector2(TurnNumber * -640, 0), 0);
        }
        else if (index < 42)
        {
            TurnNumber = 3;
            TurnButton();
            HSlider.DOAnchorPos(new Vector2(TurnNumber * -640, 0), 0);
        }
    }
    /// <summary>
    /// IsMovePop is shared by all four pop methods, so an open and a close can't overlap. Opening
    /// grows the panel to full size with an OutBack ease over 0.5 s, and closing shrinks it to 0.7
    /// before deactivating it.
    /// </summary>
    public void Btn_LockPopOpen()
    {
        if (IsMovePop) return;
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        IsMovePop = true;
        LockPop.SetActive(true);
        LockPopPanel.DOScale(new Vector2(1f, 1f), 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
            IsMovePop = false;
        });
    }
    public void Btn_LockPopClose()
    {
        if (IsMovePop) return;
        IsMovePop = true;
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        LockPopPanel.DOScale(new Vector2(0.7f, 0.7f), 0.5f).OnComplete(() => {
            IsMovePop = false;
            LockPop.SetActive(false);
        });     
    }

    public void Btn_UnLockPopOpen()
    {
        if (IsMovePop) return;
        IsMovePop = true;
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        UnLockPop.SetActive(true);
        UnLockPopPanel.DOScale(new Vector2(1f, 1f), 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
            IsMovePop = false;
        });
    }

    public void Btn_UnLockPopClose()
    {
        if (IsMovePop) return;
        IsMovePop = true;
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        UnLockPopPanel.DOScale(new Vector2(0.7f, 0.7f), 0.5f).OnComplete(() => {
            IsMovePop = false;
            UnLockPop.SetActive(false);
        });
    }
    /// <summary>
    /// Only the clicked entry's object stays active. Its text key is 200 plus the index, so entry 5
    /// uses key "205".
    /// </summary>
    private void SwitchUnLockPop(int CollectIndex)
    {
        for (int i = 0; i < m_Collect.Length; i++)
        {
            m_Collect[i].SetActive(false);
        }
        m_Collect[CollectIndex].SetActive(true);
        UnLockText.text = LanguageManager.Instance.GetText((200 + CollectIndex).ToString());
    }

    /// <summary>
    /// Uses the same 200+index name key as the unlocked pop, plus a 300+index key for the number
    /// line.
    /// </summary>
    private void SwitchLockPop(int CollectIndex)
    {
        LockText.text = LanguageManager.Instance.GetText((200 + CollectIndex).ToString());
        CanUnLockText.text = LanguageManager.Instance.GetText("171");
        CanUnLockNumber.text = LanguageManager.Instance.GetText((300 + CollectIndex).ToString());
    }

    
    /// <summary>
    /// Page 0 hides the left arrow and page 3 hides the right arrow, so the arrows shown match the
    /// reachable pages.
    /// </summary>
    private void TurnButton()
    {
        if (TurnNumber == 0)
        {
            BtnLeft.SetActive(false);
            BtnRight.SetActive(true);
        }
        else if (TurnNumber == 3)
        {
            BtnLeft.SetActive(true);
            BtnRight.SetActive(false);

        }
        else {
            BtnLeft.SetActive(true);
            BtnRight.SetActive(true);
        }
    }
    /// <summary>
    /// IsMove stays set until the 1 s slide completes, so repeated clicks during it are ignored.
    /// </summary>
    public void Btn_SliderLeft()
    {
        if (IsMove == true) return;
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        IsMove = true;
        {
                TurnNumber--;
                TurnButton();
                HSlider.DOAnchorPos(new Vector2(TurnNumber * -640, 0), 1f).OnComplete(()=> { IsMove = false; });
        }
    }
    public void Btn_SliderRight()
    {
        Debug.Log("HSlider.anchoredPosition.x    " + HSlider.anchoredPosition.x);
        Debug.Log("HSlider.anchoredPosition.y    " + HSlider.anchoredPosition.y);
        if (IsMove == true) return;
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        IsMove = true;
        {
          TurnNumber++;
            TurnButton();
            HSlider.DOAnchorPos(new Vector2(TurnNumber * -640, 0), 1f).OnComplete(() => { IsMove = false; });
        }
    }
}
