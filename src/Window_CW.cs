/*
 * Drives one reusable message dialog that shows either a single OK button or a Yes/No pair. Each
 * public prompt method sets the title and content text, picks the layout through OpenCWOk or
 * OpenCWYesNo, and then attaches button handlers with +=. Those two helpers clear both callbacks,
 * so they must run before any handler is added, or handlers left from an earlier prompt would run
 * too. Btn_CWYes and Btn_CWCancel close the dialog before invoking the stored callback. The
 * purchase prompt runs ShowBuyAllTips, then BuyProduct, then BuyResult.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using UnityEngine.Purchasing;

public class Window_CW : WindowBase
{
    public Text m_CWTitleText;
    public Text m_CWContent;
    public Text m_CWOKText;
    public Text m_CWYesText;
    public Text m_CWNoText;
    public GameObject m_CWYNGo;
    public GameObject m_CWOkGo;
    public RectTransform m_TweenTrans;
    /// <summary>
    /// Multicast delegate built up with += by the prompt methods and set to null by OpenCWOk and
    /// OpenCWYesNo, which is why both button handlers check for null before invoking.
    /// </summary>
    private System.Action m_YesCallback; //确认后执行
    private System.Action m_CancelCallback; //取消后执行

    #region 点击事件


    /// <summary>
    /// 窗口 点击确认
    /// </summary>
    public void Btn_CWYes()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        // The dialog is closed before the callback runs, so a callback can call Open() and reuse
        // this same dialog for a follow-up prompt, as ShowSkip does.
        this.Close();
        if (m_YesCallback != null)
        {
            m_YesCallback();
        }
    }
    /// <summary>
    /// 窗口 点击取消
    /// </summary>
    public void Btn_CWCancel()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        this.Close();
        if (m_CancelCallback != null)
        {
            m_CancelCallback();
        }
    }
    #endregion

    /// <summary>
    /// Shows only the OK group and drops both callbacks, so a prompt that adds nothing afterwards
    /// just closes when pressed.
    /// </summary>
    private void OpenCWOk()
    {
        m_CWOKText.SetText(TextID.Ok);
        m_CWOkGo.SetActive(true);
        m_CWYNGo.SetActive(false);
        m_YesCallback = null;
        m_CancelCallback = null;
    }

    /// <summary>
    /// The Yes label reuses TextID.Ok; both callbacks are cleared here for the caller to add its
    /// own.
    /// </summary>
    private void OpenCWYesNo()
    {
        m_CWYesText.SetText(TextID.Ok);
        m_CWNoText.SetText(TextID.Cancel);
        m_CWOkGo.SetActive(false);
        m_CWYNGo.SetActive(true);
        m_YesCallback = null;
        m_CancelCallback = null;
    }

    public void ShowReturnBuySuccess()
    {
        // The title is blanked, so only the content text describes the restore result.
        m_CWTitleText.text = null;
        m_CWContent.SetText(TextID.RestorePurchaseSuccess);
        // Dismisses the UIRoot loading state before the result message appears.
        UIRoot.Instance.CloseLoading(false);
        OpenCWOk();
    }
    public void ShowReturnBuyFailed()
    {
        m_CWTitleText.text = null;
        m_CWContent.SetText(TextID.RestorePurchaseFailed);
        UIRoot.Instance.CloseLoading(false);
        OpenCWOk();
    }
    /// <summary>
    /// 连接失败
    /// </summary>
    public void ShowConnectionFailed()
    {
        m_CWTitleText.SetText(TextID.ConnectionFailedTitle);
        m_CWContent.SetText(TextID.ConnectionFailedContent);
        UIRoot.Instance.CloseLoading(false);
        OpenCWOk();
    }
    /// <summary>
    /// 显示跳过提示窗口
    /// </summary>
    public void ShowSkip(int Num, System.Action YesCallBack, System.Action CancelCallBack = null)
    {
        m_CWTitleText.text = string.Empty;
        // Content is language entry 108 with "[consume]" replaced by the cost, so Num 30 puts "30"
        // into the text.
        m_CWContent.text = LanguageManager.Instance.GetText(108.ToString()).Replace("[consume]", Num.ToString());
        OpenCWYesNo();
        // Gold is checked when Yes is pressed, not when the prompt is shown. For example, with Num
        // 30 and Gold 20 the skip does not run and the store prompt appears instead.
        m_YesCallback += () =>
          {
              if (GameDataManager.Gold >= Num)
              {
                  YesCallBack();
              }
              else
              {
                  // Btn_CWYes has already closed the dialog, so it is reopened here. OpenCWYesNo
                  // replaces the callback while it is still running; the delegate call in progress
                  // finishes unaffected.
                  Open();
                  m_CWTitleText.SetText(TextID.TipNotEnough);
                  m_CWContent.SetText(TextID.ShopContent);
                  OpenCWYesNo();
                  m_YesCallback += () =>
                  {
                      WindowManager.Instance.OpenWindow<Window_Store>(WindowName.Window_Store);
                  };
                  Debug.Log("金币不足");
              }
          };
        // Without a cancel callback, Cancel only closes the dialog.
        if (CancelCallBack != null)
        {
            m_CancelCallback += CancelCallBack;
        }
    }
    /// <summary>
    /// 显示观看提示
    /// </summary>
    public void ShowWatchTip(int Num, System.Action YesCallBack)
    {
        m_CWTitleText.SetText(TextID.WatchTipTitle);
        // Content is language entry 104 with "[consume]" replaced by Num. The handler added below
        // has an empty body, so Yes only closes the dialog.
        m_CWContent.text = LanguageManager.Instance.GetText(104.ToString()).Replace("[consume]", Num.ToString());
        OpenCWYesNo();
        m_YesCallback += () =>
          {
          };
    }

    /// <summary>
    /// 显示获得道具
    /// </summary>
    /// <param name="Num"></param>
    public void ShowReward(int Num)
    {
        m_CWTitleText.text = string.Empty;
        // Language entry 109 with "[num]" replaced by the amount, shown with an OK button only.
        m_CWContent.text = LanguageManager.Instance.GetText(109.ToString()).Replace("[num]", Num.ToString());
        OpenCWOk();
    }
    /// <summary>
    /// 观看广告硬币
    /// </summary>
    public void ShowADConfirm()
    {
        m_CWTitleText.text = string.Empty;
        m_CWContent.text = LanguageManager.Instance.GetText(105.ToString()).Replace("[num]", AppConst.AdReward.ToString());
        OpenCWYesNo();
        // Yes starts a rewarded ad. Only a successful result adds AppConst.AdReward gold and
        // counts the view; a failed ad changes nothing.
        m_YesCallback += () =>
          {
              AdManager.Instance.ShowRewardAd((isSucc) =>
              {
                  if (isSucc)
                  {
                      GameDataManager.Gold += AppConst.AdReward;
                      GameDataManager.AdCount++;
                      // The ?. calls refresh the gold display only in bag or store windows that
                      // WindowManager returns.
                      WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag)?.RefreshGoldCount();
                     WindowManager.Instance.GetWindow<Window_Store>(WindowName.Window_Store)?.RefreshGoldCount();
                      Debug.Log("GameDataManager.AdCount" + GameDataManager.AdCount);
                      Debug.Log("视频观看成功");
                  }
              }, false);
          };
    }
    /// <summary>
    /// 观看广告最大
    /// </summary>
    public void ShowADMaxConfirm()
    {
        m_CWTitleText.text = string.Empty;
        m_CWContent.SetText(TextID.AdEnough);
        OpenCWYesNo();
        // OpenCWOk runs last, so the dialog ends up with the single OK button.
        OpenCWOk();
    }
    /// <summary>
    /// 观看广告后跳过
    /// </summary>
    public void WatchADSkip(System.Action YesSkip)
    {
        m_CWTitleText.text = string.Empty;
        m_CWContent.text = LanguageManager.Instance.GetText("162");
        OpenCWYesNo();
        // YesSkip runs only after the rewarded ad reports success; otherwise Yes just closes the
        // dialog.
        m_YesCallback += () =>
        {
            AdManager.Instance.ShowRewardAd((isSucc) =>
            {
                if (isSucc)
                {
                    YesSkip();
                    Debug.Log("跳过成功");
                }
            }, false);
        };
    }

    public void ShowAdNotReady()
    {
        m_CWTitleText.text = string.Empty;
        m_CWContent.SetText(TextID.LoadingAd);
        OpenCWOk();
    }
    /// <summary>
    /// 好评提示
    /// </summary>
    public void ShowAppraiseConfirm()
    {
        m_CWTitleText.SetText(TextID.Evaluate);
        m_CWContent.SetText(TextID.EvaluateGetTip);
        OpenCWYesNo();
        // IsApprise is set as soon as the page is opened.
        m_YesCallback += () =>
          {
              Application.OpenURL(AppConst.LikeUrl);
              GameDataManager.IsApprise = true;
          };
    }

    /// <summary>
    /// 回到首页 从主界面而来
    /// </summary>
    public void BackToStartConfirm()
    {
        m_CWTitleText.SetText(TextID.WatchTipTitle);
        m_CWContent.SetText(TextID.BackToStartContent);
        OpenCWYesNo();
        // Yes returns to the start screen; Cancel only closes.
        m_YesCallback += () =>
          {
              GameManager.Instance.BackToStart();
          };
    }

    /// <summary>
    /// 回到首页
    /// </summary>
    public void BackToHome()
    {
        m_CWTitleText.text = string.Empty;
        m_CWContent.SetText(TextID.BackToStartContent);
        OpenCWYesNo();
        // The 1-based level number is taken when the prompt is shown and captured by the Yes
        // handler, so enum value 0 is reported as level 1.
        int NowMission = (int)MissionManager.Instance.m_MissionNow.m_MissionName + 1;
        m_YesCallback += () =>
          {
              GameManager.Instance.BackToStart();
              GameDataManager.GamePause(1, true);
              TDGAMission.OnFailed("关卡" + NowMission, "关卡返回");
          };
        // Cancel and Yes both call GamePause(1, true); only Yes also leaves the level and reports
        // it as failed.
        m_CancelCallback += () =>
        {
            GameDataManager.GamePause(1, true);
        };

    }

    /// <summary>
    /// 显示材料不足提示
    /// </summary>
    public void GoShop()
    {
        m_CWTitleText.SetText(TextID.TipNotEnough);
        m_CWContent.SetText(TextID.ShopContent);
        OpenCWYesNo();
        m_YesCallback += () =>
        {
            WindowManager.Instance.OpenWindow<Window_Store>(WindowName.Window_Store);
        };
    }

    /// <summary>
    /// 显示材料不足提示
    /// </summary>
    public void GoShopYes(System.Action CloseCallBack)
    {

        m_CWTitleText.SetText(TextID.TipNotEnough);
        m_CWContent.SetText(TextID.ShopContent);
      
        OpenCWYesNo();
        m_YesCallback += () =>
          {
              // Hands CloseCallBack to the store window that is opened, so the caller hears when
              // the store closes.
              WindowManager.Instance.OpenWindow<Window_Store>(WindowName.Window_Store).m_CloseCallBack = CloseCallBack;
          };
    }

    /// <summary>
    /// Product ID used for both the price lookup and the purchase.
    /// </summary>
    private int m_ID = 1;
    /// <summary>
    /// Set in ShowBuyAllTips. Inside BuyProduct's lambda the parameter with the same name hides
    /// this field.
    /// </summary>
    private IAPItem iapItem;

    public void ShowBuyAllTips()
    {
        iapItem = IAPManager.Instance.GetIAPItemByID(m_ID);
        // Language entry 164 with "[num]" replaced by the price that IAPManager returns for m_ID.
        m_CWContent.text = LanguageManager.Instance.GetText(164.ToString()).Replace("[num]", IAPManager.Instance.GetProdectPrice(m_ID).ToString());

        OpenCWYesNo();
        m_YesCallback += () =>
        {
            BuyProduct();
        };
    }

    public void BuyProduct()
    {
        // When IAPManager reports back, BuyResult handles the outcome and then
        // TDGAVirtualCurrency.OnChargeRequest is called, whether or not the purchase succeeded.
        IAPManager.Instance.BuyProduct(m_ID, new Action<bool, IAPResult>((isSuss, iapItem) =>
         {
             BuyResult(m_ID, isSuss, iapItem);
             TDGAVirtualCurrency.OnChargeRequest("订单全部提示", "全部提示", 12, "CNY", 99, "GoogleOrIOS");
         }));
    }

    /// <summary>
    /// 购买后对物品进行处理
    /// </summary>
    private void BuyResult(int ID, bool isSuss, IAPResult m_iapItem)
    {
        // On failure nothing happens, so the dialog stays as it is.
        if (isSuss)
        {
            // The "BuyAllTips" setting is saved as "1". Window_AlreadyBuyTip is closed only if it
            // is active, and then this dialog closes too.
            GameDataManager.SaveSetting("BuyAllTips", "1");
            var window = WindowManager.Instance.GetWindow<Window_AlreadyBuyTip>(WindowName.Window_AlreadyBuyTip);
            if (window != null && window.gameObject.activeInHierarchy)
            {
                window.Close();
            }
            Close();
            TDGAVirtualCurrency.OnChargeSuccess("订单全部提示");
        }
    }
    public void ShowBuyAllTipsSucc()
    {
        m_CWContent.text = LanguageManager.Instance.GetText(165.ToString());
        OpenCWOk();
        // OK closes the dialog, and this handler calls Close once more.
        m_YesCallback += () =>
        {
            Close();
        };
    }
}
