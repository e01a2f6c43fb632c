// 多语言文本ID：数值即 LanguageText 中的 id
public enum TextID
{
    /// <summary>
    /// Values are explicit, so reordering members keeps every id; a member added without a value
    /// would take the previous value plus one.
    /// </summary>
    Ok = 400,
    Cancel = 401,
    RestorePurchaseSuccess = 402,
    RestorePurchaseFailed = 403,
    ConnectionFailedTitle = 404,
    ConnectionFailedContent = 405,
    TipNotEnough = 406,
    ShopContent = 407,
    WatchTipTitle = 408,
    AdEnough = 409,
    LoadingAd = 410,
    Evaluate = 411,
    EvaluateGetTip = 412,
    BackToStartContent = 413,
}
