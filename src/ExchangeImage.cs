/*
 * Flip-book animation that switches which GameObject in play is active. In PlayOnce mode it steps
 * through play every fingerTimer seconds, and after the last entry it invokes UseEvents and stops.
 * In ShortLoop mode it alternates play[0] and play[1] every ShortTimer seconds until StopAnim.
 * PlayAnim and StopAnim only set the flag that Update checks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class ExchangeImage : MonoBehaviour {

    public GameObject[] play;
    public GameAnimType gameAnimType;
    private int ChangeNumber;
    private bool isPlay = false;
    public UnityEvent UseEvents;
    [Header("单次间隔时间")]
    public float fingerTimer = 2;
    [Header("短循环时间")]
    public float ShortTimer = 0.3f;
    private float m_FingerTime;
    private float m_ShortTime;

    /// <summary>
    /// The public timers serve as live countdowns, so their inspector values are copied here and
    /// reloaded at each interval.
    /// </summary>
    void Awake() {
        m_FingerTime = fingerTimer;
        m_ShortTime = ShortTimer;
    }

    void Update() {
        switch (gameAnimType) {
            case GameAnimType.PlayOnce:
                if (isPlay) {
                    // A step fires on the first frame the countdown is below zero. For example,
                    // three entries with fingerTimer 2 show entry 1 after about 2 s, entry 2 after
                    // about 4 s, and invoke UseEvents after about 6 s.
                    if (fingerTimer > 0) {
                        fingerTimer -= Time.deltaTime;
                    }
                    if (fingerTimer < 0) {
                        if (ChangeNumber < play.Length - 1) {
                            // Assumes play[ChangeNumber] is the entry currently shown; the index
                            // starts at 0, so play[0] should begin active.
                            play[ChangeNumber].SetActive(false);
                            ChangeNumber = ChangeNumber + 1;
                            play[ChangeNumber].SetActive(true);
                            fingerTimer = m_FingerTime;
                        }
                        else {
                            // ChangeNumber stays on the last index and fingerTimer stays below
                            // zero, so a later PlayAnim invokes UseEvents again on the next frame.
                            UseEvents.Invoke();
                            isPlay = false;
                        }
                    }
                }
                break;
            // Uses only play[0] and play[1], so play needs at least two entries.
            case GameAnimType.ShortLoop:
                if (isPlay) {
                    if (ShortTimer > 0) {
                        ShortTimer -= Time.deltaTime;
                    }
                    if (ShortTimer < 0) {
                        // The first tick after starting shows play[0] and hides play[1].
                        if (ChangeNumber == 0) {
                            play[0].SetActive(true);
                            play[1].SetActive(false);
                            ChangeNumber = 1;
                        }
                        else if (ChangeNumber == 1) {
                            play[0].SetActive(false);
                            play[1].SetActive(true);
                            ChangeNumber = 0;
                        }
                        ShortTimer = m_ShortTime;
                    }
                }
                break;
        }
    }

    public void PlayAnim() {
        isPlay = true;
    }
    /// <summary>
    /// The timers keep their current values, so PlayAnim resumes mid-interval.
    /// </summary>
    public void StopAnim() {
        isPlay = false;
    }
}
