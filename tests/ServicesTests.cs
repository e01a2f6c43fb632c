/*
 * Exercises the game's shared services through the test host: the UI root's overlay layers, the
 * mission manager's panel and pop stacks, saved data, sound, language texts, named coroutines, ads
 * and the HTTP helper. Each test boots or enters a level through Game, moves host time with
 * Host.Run or Host.Frame, then checks state on the singletons' fields. Most tests end by asserting
 * Host.Errors is empty, so any logged error fails them. The nested Server is a small loopback HTTP
 * responder that the request test points HttpRequestManager at.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// Resolved on each access, so after a reboot the current UIRoot singleton is read rather than
    /// one captured earlier.
    /// </summary>
    static UIRoot UI => UIRoot.Instance;
    /// <summary>
    /// Looks the id up in whichever language is active at the call, so expected strings follow the
    /// language the UI used.
    /// </summary>
    static string Text(string id) => LanguageManager.Instance.GetText(id);

    [Fact]
    public void UIRootShowsAndHidesItsLayers()
    {
        Game.Boot();
        // Right after boot neither the top text nor its mask is shown.
        Assert.False(UI.m_TopText.enabled || UI.m_TopMaskBg.enabled);
        UI.ShowFloatingText(TextID.LoadingAd);
        Assert.Equal(Text("410"), UI.m_FloatingText.text);
        // After 1.5 s the floating text is only partly faded; 1.6 s later, 3.1 s in all, its alpha
        // is zero to three decimals.
        Host.Run(1.5f);
        Assert.InRange(UI.m_FloatingText.color.a, 0.1f, 0.9f);
        Host.Run(1.6f);
        Assert.Equal(0, UI.m_FloatingText.color.a, 3);

        // The top message appears together with its mask, and both are gone again 3.1 s later.
        UI.ShowTop(TextID.Ok);
        Assert.True(UI.m_TopText.enabled && UI.m_TopMaskBg.enabled);
        Assert.Equal(Text("400"), UI.m_TopText.text);
        Host.Run(3.1f);
        Assert.False(UI.m_TopText.enabled || UI.m_TopMaskBg.enabled);

        // The loading sign needs a short run to appear, and the background's raycast target is
        // what blocks clicks; CloseLoading clears both at once, with no time run.
        UI.ShowLoading();
        Host.Run(0.1f);
        Assert.True(UI.m_LoadingSign.enabled && UI.m_LoadingBg.raycastTarget);
        UI.CloseLoading();
        Assert.False(UI.m_LoadingSign.enabled || UI.m_LoadingBg.raycastTarget);

        // ShowBlack fades the loading background to full alpha within 0.6 s and calls its callback
        // once; HideBlack fades it back to zero and runs only its own callback, so shown stays 1.
        int shown = 0, hidden = 0;
        UI.ShowBlack(false, () => shown++);
        Host.Run(0.6f);
        Assert.Equal((1, 1f), (shown, UI.m_LoadingBg.color.a));
        UI.HideBlack(false, () => hidden++);
        Host.Run(0.6f);
        Assert.Equal((1, 0f, 1), (hidden, UI.m_LoadingBg.color.a, shown));

        // The pop panel scales up to 1 within 0.3 s, with the close mask and background showing.
        UI.ShowPops(true);
        Host.Run(0.3f);
        Assert.True(UI.m_PopCloseMask.enabled && UI.m_PopBGTrans.gameObject.activeSelf);
        Assert.Equal(1, UI.m_PopPanel.localScale.x, 3);
        // HidePops turns the mask off at once, with no run needed.
        UI.HidePops();
        Assert.False(UI.m_PopCloseMask.enabled);
        // the background stays active, hidden inside the pop panel scaled back to nothing
        Assert.Same(UI.m_PopPanel, UI.m_PopBGTrans.parent);
        Assert.Equal(Vector3.zero, UI.m_PopPanel.localScale);

        // One frame with the mouse released puts the click effect at the pointer; it grows past
        // half size within 0.1 s and is back to zero scale 0.4 s after the click.
        Host.MousePosition = new Vector3(120, 340, 0);
        Host.MouseUp = true;
        Host.Frame(1f / 30);
        Assert.Equal(new Vector3(120, 340, 0), UI.m_ClickTrans.position);
        Host.Run(0.1f);
        Assert.True(UI.m_ClickTrans.localScale.x > 0.5f);
        Host.Run(0.3f);
        Assert.Equal(0, UI.m_ClickTrans.localScale.x, 3);

        // The red shade comes close to full alpha within a second and fades to zero half a second
        // after EndShadeTwinkle.
        UI.StartShadeTwinkle();
        Host.Run(1);
        Assert.True(UI.m_redShadeImage.color.a > 0.9f);
        UI.EndShadeTwinkle();
        Host.Run(0.5f);
        Assert.Equal(0, UI.m_redShadeImage.color.a, 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MissionManagerStacksPanelsAndPops()
    {
        MissionBase level = Game.Play<MissionBase>(MissionName.Mission2);
        MissionManager mm = MissionManager.Instance;
        // Two panels are placed in Mission2 by hand; the first is flagged to open and close
        // through the black fade, the second is not.
        PanelBase dark = Part<PanelBase>(level), plain = Part<PanelBase>(level);
        dark.m_IsDrakOpenClose[0] = dark.m_IsDrakOpenClose[1] = true;
        // With both dark flags set, opening waits for the fade: the panel is inactive at once and
        // active after 0.6 s.
        dark.Btn_Open();
        Assert.False(dark.gameObject.activeSelf);
        Host.Run(0.6f);
        Assert.True(dark.gameObject.activeSelf);
        plain.Btn_Open();
        Assert.True(plain.gameObject.activeSelf);
        // Btn_PanelClose closes the most recently opened panel first, so plain goes before dark;
        // dark is gone after 1.2 s and the black layer is back at alpha 0.
        level.Btn_PanelClose();
        Assert.False(plain.gameObject.activeSelf);
        level.Btn_PanelClose();
        Host.Run(1.2f);
        Assert.False(dark.gameObject.activeSelf);
        Assert.Equal(0, UI.m_LoadingBg.color.a);

        // Opening a pop moves it under the mission manager's pop panel and turns on the close
        // mask.
        PopBase pop = Part<PopBase>(level);
        pop.Btn_Open();
        Assert.Same(mm.m_PopPanel, pop.transform.parent);
        Assert.True(pop.gameObject.activeSelf && UI.m_PopCloseMask.enabled);
        // OpenBagPop adds a named child to the pop panel; the test takes the last child as the new
        // pop.
        mm.OpenBagPop("BagPopBase");
        BagPopBase bagPop = Host.Children(mm.m_PopPanel).Last().GetComponent<BagPopBase>();
        Assert.Equal("BagPopBase", bagPop.m_BagItemName);
        // Closing the top pop hides only the bag pop, while the earlier pop and the mask stay.
        UI.Btn_ClosePop();
        Assert.False(bagPop.gameObject.activeSelf);
        Assert.True(pop.gameObject.activeSelf && UI.m_PopCloseMask.enabled);
        // Reopening by the same name shows the same instance again rather than a new one.
        mm.OpenBagPop("BagPopBase");
        Assert.True(bagPop.gameObject.activeSelf);
        mm.CloseAllPop();
        Assert.False(pop.gameObject.activeSelf || bagPop.gameObject.activeSelf || UI.m_PopCloseMask.enabled);
        // Unity carries out Destroy at the end of the frame, so a frame is run before the null
        // checks can see both objects gone.
        mm.DestroyBagPop("BagPopBase");
        mm.DestroyAllPop();
        Host.Frame(1f / 30);
        Assert.True(bagPop == null && pop == null);
        Assert.Empty(Host.Errors);
    }

    // A panel or pop placed in the level as its prefab would hold it (inactive until opened).
    static T Part<T>(MissionBase level) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.AddComponent<RectTransform>();
        // false keeps the new RectTransform's local values instead of preserving its world
        // position under the level.
        go.transform.SetParent(level.transform, false);
        // Inactive before T is added, so T's Awake and OnEnable wait until the panel or pop is
        // opened.
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void SavesAreReadBackAfterANewStart()
    {
        // A fresh folder for each run, so saves from other tests or runs never leak in.
        string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Game.Boot(path);
        GameDataManager.SaveSetting("TipM2", "1");
        GameDataManager.IsAddCollect("CollectM3");
        GameDataManager.Gold = 120;
        // Booting again on the same folder acts as a restart: all three values come back from
        // disk, and a collect key never set reads as "0".
        Game.Boot(path);
        Assert.Equal("1", GameDataManager.GetSetttingData("TipM2", ""));
        Assert.Equal("1", GameDataManager.GetCollectData("CollectM3", ""));
        Assert.Equal("0", GameDataManager.GetCollectData("CollectM4", ""));
        Assert.Equal(120, GameDataManager.Gold);
        Assert.Empty(Host.Errors);

        // A truncated JSON array leaves the settings file unreadable: the next boot logs an error
        // and shows its message as floating text, and settings start empty.
        File.WriteAllText(Path.Combine(path, "Setting"), "{\"keys\":[\"TipM2\"");
        Game.Boot(path);
        Assert.Contains(Host.Errors, e => e.Contains("设置存档损坏"));
        Assert.Equal("设置存档损坏！", UI.m_FloatingText.text);
        Assert.False(GameDataManager.GetSetttingData("TipM2"));
        // A new save rewrites the file, so the following boot reads it without errors; Host.Errors
        // being empty again shows each boot starts a new error list.
        GameDataManager.SaveSetting("TipM3", "1");
        Game.Boot(path);
        Assert.True(GameDataManager.GetSetttingData("TipM3"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OperationsItemInfosAndPause()
    {
        Game.Play<MissionBase>(MissionName.Mission2);
        // Operations are kept per mission: starting Mission3 forgets M2Door.
        GameDataManager.SetOperation("M2Door");
        Assert.True(GameDataManager.GetOperation("M2Door"));
        Assert.False(GameDataManager.GetOperation("M2Window"));
        GameManager.Instance.StartMission(MissionName.Mission3);
        Assert.False(GameDataManager.GetOperation("M2Door"));

        // A known item comes with its type and a sprite of the same name; an unknown name returns
        // null and logs an error that names it.
        ItemInfo info = GameDataManager.GetItemInfo("BagM11Item3");
        Assert.Equal((ItemType.Combi, "BagM11Item3"), (info.m_ItemType, info.m_Sprite.name));
        Assert.Empty(Host.Errors);
        Assert.Null(GameDataManager.GetItemInfo("NoSuchItem"));
        Assert.Contains(Host.Errors, e => e.Contains("NoSuchItem"));

        // GamePause(0) stops game time, so Time.time stays put over a second; GamePause(1) lets it
        // run again, by more than 0.9 s over one second.
        GameDataManager.GamePause(0);
        float t = Time.time;
        Host.Run(1);
        Assert.Equal(t, Time.time);
        GameDataManager.GamePause(1);
        Host.Run(1);
        Assert.True(Time.time > t + 0.9f);
    }

    [Fact]
    public void SoundPlaysByNameOnlyWhenOn()
    {
        Game.Boot();
        // Boot starts the background music on the Bgm_Normal clip.
        AudioSource bgm = SoundManager.Instance.m_ASBGM;
        Assert.True(bgm.isPlaying);
        Assert.Equal("Bgm_Normal", bgm.clip.name);
        SoundManager.Instance.StopBGM();
        SoundManager.Instance.PlayEffect("effect_DoorOpen");
        Assert.True(!bgm.isPlaying && SoundManager.Instance.m_ASEffect.isPlaying);

        // With sound off, PlayBGM still swaps the clip but does not start it; once sound is on,
        // PlayBGM with no name resumes that clip.
        GameDataManager.IsOpenSound = false;
        SoundManager.Instance.StopBGM();
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        SoundManager.Instance.PlayBGM(SoundName.effect_wind);
        Assert.False(bgm.isPlaying);
        Assert.Equal("effect_wind", bgm.clip.name);
        GameDataManager.IsOpenSound = true;
        SoundManager.Instance.PlayBGM();
        Assert.True(bgm.isPlaying);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LanguageGivesTextsInTheChosenLanguage()
    {
        Game.Boot();
        // RefreshTexts has to run after Language changes for GetText to switch; id 109 keeps its
        // [num] placeholder in each language.
        GameDataManager.Language = 3;
        LanguageManager.Instance.RefreshTexts();
        Assert.Equal("[num]コインを手に入れた！", Text("109"));
        GameDataManager.Language = 1;
        LanguageManager.Instance.RefreshTexts();
        Assert.Equal("获得[num]金币！", Text("109"));
        Assert.Empty(Host.Errors);
        // An unknown id gives an empty string and logs this exact message.
        Assert.Equal("", Text("no-such-id"));
        Assert.Contains("ID = no-such-id Language Not Found", Host.Errors);
    }

    [Fact]
    public void CoroutinesByNameAreReplacedAndStopped()
    {
        Game.Boot();
        CoroutineManager cm = CoroutineManager.Instance;
        int a = 0, b = 0, delayed = 0, next = 0;
        // Adding under a name already in use stops the old coroutine, so a stops counting while b
        // runs.
        cm.AddCoroutine("count", Count(() => a++));
        Host.Run(0.1f);
        cm.AddCoroutine("count", Count(() => b++));
        int aStopped = a;
        Host.Run(0.1f);
        Assert.Equal(aStopped, a);
        Assert.True(b > 0);
        // Removing by name stops b; removing a name never added is not an error.
        cm.RemoveCoroutine("count");
        int bStopped = b;
        cm.RemoveCoroutine("none");
        // DelayStart without a delay runs on the next frame, while the 1 s one waits; b does not
        // move again.
        cm.DelayStart(1f, () => delayed++);
        cm.DelayStart(() => next++);
        Host.Frame(1f / 30);
        Assert.Equal((1, 0), (next, delayed));
        Host.Run(1);
        Assert.Equal((1, bStopped), (delayed, b));
        Assert.Empty(Host.Errors);
    }

    static IEnumerator Count(Action tick)
    {
        // Ticks once per frame forever, so only stopping the coroutine ends the count.
        while (true) { tick(); yield return null; }
    }

    [Fact]
    public void RewardAdWithNoneReadyFailsAndShowsNotReady()
    {
        Game.Play<MissionBase>(MissionName.Mission2);
        bool? rewarded = null;
        // With no ad ready the callback gets false at once and the confirm window shows text 410.
        AdManager.Instance.ShowRewardAd(ok => rewarded = ok, false);
        Assert.False(rewarded);
        Window_CW cw = Game.Window<Window_CW>(WindowName.Window_CW);
        Assert.True(cw.gameObject.activeInHierarchy);
        Assert.Equal(Text("410"), cw.m_CWContent.text);

        // TestSetReady and TestFinish drive the ad manager by hand: once an ad is ready, the
        // callback waits for it to end and reports whether it played through.
        VIVOAdsMgr.Instance.TestSetReady(true);
        rewarded = null;
        AdManager.Instance.ShowRewardAd(ok => rewarded = ok, false);
        Assert.Null(rewarded);
        VIVOAdsMgr.Instance.TestFinish(false);   // closed before the end: no reward
        Assert.False(rewarded);
        AdManager.Instance.ShowRewardAd(ok => rewarded = ok, false);
        VIVOAdsMgr.Instance.TestFinish(true);
        Assert.True(rewarded);

        AdManager.Instance.ShowBannerAd(false);
        AdManager.Instance.HideBannerAd();
        // Logs are cleared so that only the interstitial calls below are checked.
        Host.Logs.Clear();
        // Right after the start an interstitial leaves no close line in the log; after 61 s a
        // second one does.
        AdManager.Instance.ShowInterstitialAd(false);
        VIVOAdsMgr.Instance.TestFinish(false);
        Assert.DoesNotContain(Host.Logs, l => l.Contains("关闭插页广告"));
        Host.Run(61, 1);
        AdManager.Instance.ShowInterstitialAd(false);
        VIVOAdsMgr.Instance.TestFinish(false);
        Assert.Contains(Host.Logs, l => l.Contains("关闭插页广告"));
        Assert.True(AdManager.Instance.CanShowPause());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HttpRequestTurnsABase64JsonAnswerIntoT()
    {
        Game.Boot();
        // The server sends the JSON base64-encoded, and the request decodes it before parsing it
        // into T.
        string json = "{\"time\":42,\"showInters\":false,\"moregame\":\"http://x\"}";
        using Server server = new Server(Convert.ToBase64String(Encoding.UTF8.GetBytes(json)));
        GameManager.AdInfo info = null;
        // The answer arrives on a later frame, so RunUntil pumps frames until the callback sets
        // info.
        HttpRequestManager.Instance.Request<GameManager.AdInfo>(server.Url + "ok", r => info = r);
        RunUntil(() => info != null);
        Assert.Equal((42L, false, "http://x"), (info.time, info.showInters, info.moregame));

        GameManager.AdInfo failed = null;
        bool called = false;
        // Both requests get a 404. Without the third argument the callback is never called; with
        // true it gets an AdInfo of defaults: time 0, showInters true, chinaView empty.
        HttpRequestManager.Instance.Request<GameManager.AdInfo>(server.Url + "missing", r => called = true);
        HttpRequestManager.Instance.Request<GameManager.AdInfo>(server.Url + "missing", r => failed = r, true);
        RunUntil(() => failed != null);
        // Extra time lets a late call from the first request show up before called is checked.
        Host.Run(0.2f);
        Assert.False(called);
        Assert.Equal((0L, true, ""), (failed.time, failed.showInters, failed.chinaView));
        Assert.Empty(Host.Errors);
    }

    static void RunUntil(Func<bool> done)
    {
        // Up to 500 frames of 1/30 s, each with a 10 ms sleep, about five seconds of wall time for
        // the server thread to answer.
        for (int i = 0; i < 500 && !done(); i++) { Host.Frame(1f / 30); Thread.Sleep(10); }
        Assert.True(done(), "no answer");
    }

    // A one-page HTTP server on 127.0.0.1: "/ok" answers the body, anything else 404.
    sealed class Server : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS pick a free port; Url reads it back after Start.
        /// </summary>
        readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
        public string Url => "http://127.0.0.1:" + ((IPEndPoint)m_Listener.LocalEndpoint).Port + "/";

        public Server(string body)
        {
            m_Listener.Start();
            // The accept loop runs on a background thread so it does not keep the test process
            // alive.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        using TcpClient client = m_Listener.AcceptTcpClient();
                        NetworkStream stream = client.GetStream();
                        // Only the request line is read; the trailing space in the check keeps a
                        // path such as /okx from matching.
                        string request = new StreamReader(stream).ReadLine() ?? "";
                        bool ok = request.StartsWith("GET /ok ");
                        byte[] bytes = Encoding.UTF8.GetBytes(ok ? body : "");
                        // Content-Length and Connection: close tell the client how long the body
                        // is and that the socket ends after it.
                        stream.Write(Encoding.ASCII.GetBytes((ok ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found")
                            + "\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n"));
                        stream.Write(bytes);
                    }
                }
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stopping the listener makes the blocked AcceptTcpClient throw SocketException, which
        /// ends the thread's loop.
        /// </summary>
        public void Dispose() => m_Listener.Stop();
    }
}
