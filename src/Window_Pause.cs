/*
 * Pause dialog. Opening it calls GameDataManager.GamePause(1, true), hides the banner ad unless
 * IsWhiteBag is set, and shows an interstitial under the IsOppo or IsVivo flags. Closing shows the
 * banner again under the same IsWhiteBag check and shuts the already-bought tip and bag windows if
 * they are active. It calls GamePause(1, true) again only when the store window is not active.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Window_Pause : WindowBase
{
    public Text title;

    public override void Init(WindowName Name)
    {
        base.Init(Name);
    }
    public override void Open()
    {
        base.Open();
        GameDataManager.GamePause(1, true);
        if (!GameDataManager.IsWhiteBag)
        {
            AdManager.Instance.HideBannerAd();
        }
        if (GameDataManager.IsOppo || GameDataManager.IsVivo)
        {
            AdManager.Instance.ShowInterstitialAd(false);
        }
        title.text = LanguageManager.Instance.GetText("141");
    }
    public override void Close()
    {
        base.Close();
        if (!GameDataManager.IsWhiteBag)
        {
            AdManager.Instance.ShowBannerAd(false);
        }
        var window = WindowManager.Instance.GetWindow<Window_AlreadyBuyTip>(WindowName.Window_AlreadyBuyTip);
        if (window!=null && window.gameObject.activeInHierarchy)
        {
            window.Close();
        }
        var bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (bag != null && bag.gameObject.activeInHierarchy)
        {
            bag.Btn_CloseSetting();
        }

        // While the store is active only a log line runs, so the GamePause call is left out in
        // that case.
        var store = WindowManager.Instance.GetWindow<Window_Store>(WindowName.Window_Store);
        if (store != null && store.gameObject.activeInHierarchy)
        {
            Debug.Log("暂停界面商店检测-----" + store.gameObject.activeInHierarchy);
        }
        else
        {
            GameDataManager.GamePause(1, true);
        }
    }


}
