// Stand-in for the Vungle SDK: no ad is ever available. Test hook: Vungle.TestAvailable (ads available; playAd then
// finishes at once, fully viewed, through onAdFinishedEvent).
using System;
using UnityEngine;

#pragma warning disable 67, 414 // onInitializeEvent: the stand-in never finishes initializing
public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView { get; set; }
    public double TimeWatched { get; set; }
    public bool WasCallToActionClicked { get; set; }
}

public static class Vungle
{
    public static bool TestAvailable { get; set; }
    static Vungle() => Host.Resetting += () => { TestAvailable = false; onInitializeEvent = null; onAdFinishedEvent = null; };

    public static event Action onInitializeEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string appId, string[] placements) { }
    public static void loadAd(string placementID) { }
    public static bool isAdvertAvailable(string placementID) => TestAvailable;
    public static void playAd(string placementID)
    {
        if (TestAvailable) onAdFinishedEvent?.Invoke(placementID, new AdFinishedEventArgs { IsCompletedView = true, TimeWatched = 30 });
    }
}
