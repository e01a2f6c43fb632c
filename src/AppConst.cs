/*
 * Holds game-wide settings as static fields on a component that has no behaviour, so other code
 * reads them as AppConst.X without needing an instance in a scene. The values are numeric tuning
 * settings, a reward-ad placement name, and store and web link strings.
 */
using UnityEngine;

public class AppConst : MonoBehaviour {
    public static readonly float ChatSpeed = 0.075f;
    public static readonly int NormalAdCd = 180;
    public static readonly int AdReward = 1;
    public static readonly int AdMaxCount = 20;
    public static readonly int Evaluate = 3;
	    public static readonly string AdUrlCN = "http://api.studio.example/littlegame.php?gameid=78";
    	public static readonly string AdUrl = "http://api.games.example/littlegame.php?gameid=78";
    	public static readonly string quitUrl = "https://api.studio.example/littlegametime.php?gameid=76&time=true";

    public static readonly string UnityRewardPlaceId = "rewardedVideo";
    public static readonly string LikeTapUrl = "https://www.taptap.com/app/TAPTAP_APP_ID";
    public static readonly string LikeUrl = "https://play.google.com/store/apps/details?id=com.example.takeout.ggplay";
    /// <summary>
    /// Unlike the fields above, the two more-games links are not readonly, so any code can reassign
    /// them at runtime and every later reader sees the new value.
    /// </summary>
    public static string MoreGameTapUrl = "https://www.taptap.com/developer/TAPTAP_DEVELOPER_ID";
    public static string MoreGameUrl = "https://play.google.com/store/apps/developer?id=ExampleStudio";
    public static readonly string[] AdUrls = {"http://www.studio.example/game/dreambreaker/","https://play.google.com/store/apps/details?id=com.example.room14.ggplay",
    "http://www.studio.example/game/scrollescape/","http://www.studio.example/game/candyescape/","http://www.studio.example/game/fullmooncase/","http://www.studio.example/game/planc/"
    };
}
