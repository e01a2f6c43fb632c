/*
 * Gives Images instant alpha changes or half-second DOTween fades. Fills Text either from
 * LanguageManager by a TextID or letter by letter through a coroutine kept on CoroutineManager.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// 扩展方法
public static class Extension
{
    /// <summary>
    /// 渐显渐隐时间
    /// </summary>
    const float FadeTime = 0.5f;

    /// <summary>
    /// 立即显示；RaycastTarget：之后是否可点击
    /// </summary>
    public static void Visiable(this Image Image, bool RaycastTarget = true)
    {
        Image.gameObject.SetActive(true);
        SetAlpha(Image, 1);
        Image.raycastTarget = RaycastTarget;
    }

    /// <summary>
    /// 立即隐藏（透明）；RaycastTarget：之后是否可点击
    /// </summary>
    public static void InVisiable(this Image Image, bool RaycastTarget = true)
    {
        // The object stays active, so a transparent image with RaycastTarget true still catches
        // clicks.
        SetAlpha(Image, 0);
        Image.raycastTarget = RaycastTarget;
    }

    /// <summary>
    /// 渐显
    /// </summary>
    public static void Show(this Image Image, bool RaycastTarget = true)
    {
        Image.gameObject.SetActive(true);
        Image.raycastTarget = RaycastTarget;
        // DOFade starts from the alpha the image has when the tween starts, for example 0 after
        // InVisiable.
        Image.DOFade(1, FadeTime);
    }

    /// <summary>
    /// 渐隐
    /// </summary>
    public static void Hide(this Image Image, bool RaycastTarget = true)
    {
        Image.raycastTarget = RaycastTarget;
        Image.DOFade(0, FadeTime);
    }

    static void SetAlpha(Image Image, float Alpha)
    {
        Color Color = Image.color;
        Color.a = Alpha;
        Image.color = Color;
    }

    public static void SetActive(this Component Component, bool Value)
    {
        Component.gameObject.SetActive(Value);
    }

    public static void SetText(this Text Text, TextID ID)
    {
        // The key is the enum value's number as text; an ID worth 12 looks up "12".
        Text.text = LanguageManager.Instance.GetText(((int)ID).ToString());
    }

    /// <summary>
    /// 聊天文字：在 Seconds 秒内逐字打出
    /// </summary>
    public static void SetChatText(this Text Text, string Str, float Seconds)
    {
        // The key joins ChatText with the Text's hash code, so each Text has its own entry.
        CoroutineManager.Instance.AddCoroutine("ChatText" + Text.GetHashCode(), ChatText(Text, Str, Seconds));
    }

    static IEnumerator ChatText(Text Text, string Str, float Seconds)
    {
        for (float Passed = 0; Passed < Seconds; Passed += Time.deltaTime)
        {
            if (Text == null) yield break;
            // Shows characters in proportion to elapsed time: 10 characters over 2 s show 2 at 0.5
            // s. With Seconds 0 the loop is skipped and only the final line runs.
            Text.text = Str.Substring(0, (int)(Str.Length * Passed / Seconds));
            yield return null;
        }
        if (Text != null) Text.text = Str;
    }

    public static bool IsNull(this string Str)
    {
        return string.IsNullOrEmpty(Str);
    }
}
