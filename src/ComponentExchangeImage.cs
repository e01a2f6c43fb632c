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


    void Update() {
        switch (gameAnimType) {
            case GameAnimType.PlayOnce:
                if (isPlay) {
                    if (fingerTimer > 0) {
                        fingerTimer -= Time.deltaTime;
                    }
                    if (fingerTimer < 0) {
                        if (ChangeNumber < play.Length - 1) {
                            play[ChangeNumber].SetActive(false);
                            ChangeNumber = ChangeNumber + 1;
                            play[ChangeNumber].SetActive(true);
                            fingerTimer = 2;
                        }
                        else {
                            UseEvents.Invoke();
                        }
                    }
                }
                break;
            case GameAnimType.ShortLoop:
                if (isPlay) {
                    if (ShortTimer > 0) {
                        ShortTimer -= Time.deltaTime;
                    }
                    if (ShortTimer < 0) {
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
                        ShortTimer = 0.3f;
                    }
                }
                break;
        }
    }

    public void PlayAnim() {
        isPlay = true;
    }
    public void StopAnim() {
        isPlay = false;
    }
}
