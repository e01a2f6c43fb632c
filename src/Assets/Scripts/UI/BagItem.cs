/*
 * One slot in the bag window, showing an ItemInfo's icon. Init must run before any other call,
 * since it stores the owning bag, the icon's RectTransform and its Outline. Refresh fills and
 * shows the slot, Clear empties and hides it, and Select/UnSelect toggle the outline and a 1.25
 * icon scale. A click plays the button sound and hands the slot to the bag's SelectItem.
 */
using UnityEngine;
using UnityEngine.UI;
public class BagItem : MonoBehaviour {
    public UnityEngine.UI.Image m_Trigger;
    public Image m_Icon;
    public RectTransform m_IconTrans {get; private set;}
    public ItemInfo m_Info{get; private set;}
    public Window_Bag m_Bag {get; private set;}
    Outline m_OutLine;
    public void Init (Window_Bag bag) {
        m_Bag = bag;
        m_IconTrans = m_Icon.rectTransform;
        m_OutLine = m_Icon.GetComponent<Outline> ();
    }
    public void Refresh (ItemInfo info) {
        this.m_Info = info;
        this.m_Icon.sprite = info.m_Sprite;
        this.gameObject.SetActive (true);
    }
    public void Clear () {
        this.m_Info = null;
        this.m_Icon.sprite = null;
        // Scale is reset so an emptied slot that is reused for another item does not start
        // enlarged.
        this.m_IconTrans.localScale = new Vector3 (1f, 1f, 1f);
        this.gameObject.SetActive (false);
    }
    public void UnSelect(){
        this.m_OutLine.enabled = false;
        this.m_IconTrans.localScale = new Vector3 (1f, 1f, 1f);
    }
    public void Select(){
        this.m_OutLine.enabled = true;
        this.m_IconTrans.localScale = new Vector3(1.25f,1.25f,1.25f);
    }
    public void Btn_ItemClick () {
        SoundManager.Instance.PlayEffect(SoundName.effect_button);
        this.m_Bag.SelectItem (this);
    }
}
