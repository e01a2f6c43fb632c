/*
 * Plays looping background music and one-shot effects from two AudioSources on the manager's own
 * object. Each clip is loaded once from the sounds asset bundle and cached by SoundName. Init must
 * run before any play call, because it creates the listener and both sources; the Instance getter
 * only adds the component. GameDataManager.IsOpenSound is checked inside play calls, while
 * StopSound and StartSound mute by volume.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager m_Instance;


    public AudioListener m_AudioListener;

    public AudioSource m_ASBGM;

    public AudioSource m_ASEffect;

    public void Init()
    {
        m_AudioListener = gameObject.AddComponent<AudioListener>();
        m_ASBGM = gameObject.AddComponent<AudioSource>();
        m_ASEffect = gameObject.AddComponent<AudioSource>();
        m_ASBGM.loop = true;
        m_ASEffect.playOnAwake = m_ASBGM.playOnAwake = false;
    }

    /// <summary>
    /// Shared by music and effects, with one entry per SoundName.
    /// </summary>
    private Dictionary<SoundName, AudioClip> m_ACDic = new Dictionary<SoundName, AudioClip>();

    public static SoundManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = GameManager.Instance.gameObject.AddComponent<SoundManager>();
            }
            return m_Instance;
        }
    }

    public void PlayBGM(SoundName SoundName)
    {
        if (!m_ACDic.TryGetValue(SoundName, out AudioClip audioClip))
        {
            audioClip = AssetBundleManager.Instance.LoadAsset<AudioClip>(AssetBundleNames.sounds, SoundName.ToString());
            m_ACDic.Add(SoundName, audioClip);
        }

        if (m_ASBGM.isPlaying)
        {
            //检测同一音效
            if (m_ASBGM.clip == audioClip)
            {
                return;
            }
            // While music is playing, the new clip starts regardless of IsOpenSound.
            m_ASBGM.clip = audioClip;
            m_ASBGM.Play();
        }
        else
        {
            // The clip is stored even with sound off, so the parameterless PlayBGM can start it
            // later.
            m_ASBGM.clip = audioClip;
            if (!GameDataManager.IsOpenSound)
            {
                return;
            }
            m_ASBGM.Play();
        }

    }

    public void PlayEffect(SoundName SoundName)
    {
        if (!GameDataManager.IsOpenSound)
        {
            return;
        }
        if (!m_ACDic.TryGetValue(SoundName, out AudioClip audioClip))
        {
            audioClip = AssetBundleManager.Instance.LoadAsset<AudioClip>(AssetBundleNames.sounds, SoundName.ToString());
            m_ACDic.Add(SoundName, audioClip);
        }
        m_ASEffect.PlayOneShot(audioClip);
    }
    public void PlayEffect(string SoundName)
    {
        if (!GameDataManager.IsOpenSound)
        {
            return;
        }
        // Enum.Parse throws for a name that is not a SoundName member; the raw string is also used
        // as the asset name.
        global::SoundName soundName = (global::SoundName)System.Enum.Parse(typeof(global::SoundName), SoundName);
        if (!m_ACDic.TryGetValue(soundName, out AudioClip audioClip))
        {
            audioClip = AssetBundleManager.Instance.LoadAsset<AudioClip>(AssetBundleNames.sounds, SoundName);
            m_ACDic.Add(soundName, audioClip);
        }
        m_ASEffect.PlayOneShot(audioClip);
    }

    public void PlayBGM()
    {
        if (!GameDataManager.IsOpenSound)
        {
            return;
        }
        m_ASBGM.Play();
    }

    public void PauseBGM()
    {
        m_ASBGM.Pause();
    }

    public void StopBGM()
    {
        m_ASBGM.Stop();
    }

    public void StopSound()
    {
        // Only the volume changes, so playback keeps running silently.
        m_ASBGM.volume = m_ASEffect.volume = 0;
    }

    public void StartSound()
    {
        m_ASBGM.volume = m_ASEffect.volume = 1;
    }
}
