// Stand-in for the game's ad ids (AdConst): every id empty, so AdUtil skips each
// network (`IsNull()`); NormalAdCd is the seconds between two interstitials.
public static class AdConst
{
    public const string AdMobAppId = "";
    public const string MobBannderId = "";
    public const string MobRectBannderId = "";
    public const string MobInterstitialId = "";
    public const string MobRewardAdId = "";
    public const string UnityAdId = "";
    public const string UnityRewardPlaceId = "";
    public const string VungleId = "";
    public static readonly string[] VungleAdIds = { "", "" };
    public const float NormalAdCd = 60;
}
