/*
 * Plays the effect named m_SoundName through SoundManager each time this UI element is clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
public class ComponentSound : MonoBehaviour,IPointerClickHandler
{
    public string m_SoundName;
    public void OnPointerClick (PointerEventData eventData){
        SoundManager.Instance.PlayEffect (m_SoundName);
    }
}
