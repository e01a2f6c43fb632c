/*
 * Settings window with a sound toggle and a language cycle button. Sound state lives in
 * GameDataManager.IsOpenSound, shown by m_SoundSprites element 0 for on and 1 for off. The
 * language label is read again from key "10000" after each change.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class Window_Setting : WindowBase
{
    public Image m_Sound;
    public Text m_LanguageText;
    public Sprite[] m_SoundSprites;

    public override void Init(WindowName Name)
    {
        base.Init(Name);
        m_LanguageText.text = LanguageManager.Instance.GetText("10000");
        if (!GameDataManager.IsOpenSound)
        {
            m_Sound.sprite = m_SoundSprites[1];
        }
        else
        {
            m_Sound.sprite = m_SoundSprites[0];
        }

    }

    #region 点击事件
    public void Btn_SoundClick()
    {
        if (GameDataManager.IsOpenSound)
        {
            GameDataManager.IsOpenSound = false;
            m_Sound.sprite = m_SoundSprites[1];
            SoundManager.Instance.StopSound();
        }
        else
        {
            // Turning sound on also restarts the BGM and plays the click effect.
            GameDataManager.IsOpenSound = true;
            m_Sound.sprite = m_SoundSprites[0];
            SoundManager.Instance.StartSound();
            SoundManager.Instance.PlayEffect(SoundName.effect_button);
            SoundManager.Instance.PlayBGM(SoundName.Bgm_Normal);
        }
    }

    public void Btn_LanguageClick()
    {
        // Cycles Language through 1 to 7: 6 becomes 7, and 7 gives 8 % 8 = 0, which is clamped to
        // 1. RefreshTexts then updates the other texts.
        GameDataManager.Language = Mathf.Clamp((GameDataManager.Language + 1) % 8,1, 7) ;
        LanguageManager.Instance.RefreshTexts();
        m_LanguageText.text = LanguageManager.Instance.GetText("10000");
    }

    #endregion 
}
