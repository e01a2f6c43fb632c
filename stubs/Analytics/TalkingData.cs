// Stand-in for TalkingData game analytics (TDGAMission, TDGAItem, TDGAVirtualCurrency, TalkingDataGA) and the
// game's StartTalkingData starter (its Instance stays null unless one is created): they only log what they get.
using System.Collections.Generic;
using UnityEngine;

public static class TDGAMission
{
    /// <summary>
    /// Nothing reaches TalkingData's analytics here, unlike the real SDK, which reports the mission
    /// start; the other calls likewise only write to the log.
    /// </summary>
    public static void OnBegin(string missionId) => Debug.Log("TalkingData: mission begin " + missionId);
    public static void OnCompleted(string missionId) => Debug.Log("TalkingData: mission completed " + missionId);
    public static void OnFailed(string missionId, string cause) => Debug.Log("TalkingData: mission failed " + missionId + ", " + cause);
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
        => Debug.Log("TalkingData: purchase " + item + " x" + itemNumber + " for " + priceInVirtualCurrency);
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
        => Debug.Log("TalkingData: charge request " + orderId + " " + iapId + " " + currencyAmount + " " + currencyType);
    public static void OnChargeSuccess(string orderId) => Debug.Log("TalkingData: charge success " + orderId);
    public static void OnReward(double virtualCurrencyAmount, string reason) => Debug.Log("TalkingData: reward " + virtualCurrencyAmount + " " + reason);
}

public static class TalkingDataGA
{
    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
        => Debug.Log("TalkingData: event " + actionId + " (" + (parameters?.Count ?? 0) + " values)");
}

public class StartTalkingData : MonoBehaviour
{
    public static StartTalkingData Instance { get; private set; }
    void Awake() => Instance = this;
    public void Init() => Debug.Log("TalkingData: init");
    public void SetLevel(int level) => Debug.Log("TalkingData: level " + level);
}
