// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is ever ready. Test hooks: Advertisement.TestReady
// (ads ready) and Advertisement.TestResult (what Show then answers at once through resultCallback).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool TestReady { get; set; }
        public static ShowResult TestResult { get; set; } = ShowResult.Finished;
        static Advertisement() => Host.Resetting += () => { TestReady = false; TestResult = ShowResult.Finished; };

        public static bool isSupported => true;
        public static void Initialize(string gameId, bool testMode) { }
        public static bool IsReady() => TestReady;
        public static bool IsReady(string placementId) => TestReady;
        public static void Show(ShowOptions showOptions) => Show(null, showOptions);
        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (TestReady) showOptions?.resultCallback?.Invoke(TestResult);
        }
    }
}
