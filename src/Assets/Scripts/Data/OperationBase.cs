/*
 * Base class for clickable puzzle operations: inspector arrays list the images and objects each
 * operation changes, and three methods apply or undo those changes. CompleteTween is the finishing
 * path the subclasses use, and it also fires m_EventTriggerComplete. Complete reaches the same end
 * state using Visiable/InVisiable in place of Hide/Show, and fires nothing. FlipTween reverses the
 * image and raycast changes but leaves m_ActiveTrue and m_ActiveFalse as they are. Every array is
 * read through Length, so none may be null; Unity's inspector serialization fills unset public
 * arrays with empty ones.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
public class OperationBase : MonoBehaviour {
    [Header ("条件")]
    public string m_Condition;
    [Tooltip ("参数名称")]
    public string m_OperationName;
    /// <summary>
    /// Bag item that must be selected for a click to succeed; an empty value means no item is
    /// needed.
    /// </summary>
    public string m_NeedSelectItemName;
    public string m_FailedTopTextId;
    public string[] m_GetItemNames;
    public string[] m_DeleteItemNames;
    public Image[] m_RayCastFalseImages;
	public Image[] m_RayCastTrueImages;
	public Image[] m_HideImages;
    public Image[] m_ShowImages;
    public Image[] m_InVisiableImages;
    public Image[] m_VisiableImages;
    public GameObject[] m_ActiveTrue;
    public GameObject[] m_ActiveFalse;
    [Tooltip ("已经完成的回调")]
    public EventTrigger m_EventTriggerComplete;
    public virtual void Init () { }
	public virtual void CompleteTween()
	{
        for (int i = 0; i < m_HideImages.Length; i++)
		{
			m_HideImages[i].Hide();
        }
        for (int i = 0; i < m_ShowImages.Length; i++)
		{
            // The object is activated before Show so that an image which starts inactive can
            // appear.
            m_ShowImages[i].gameObject.SetActive(true);
			m_ShowImages[i].Show();
        }
        for (int i = 0; i < m_VisiableImages.Length; i++)
        {
            m_VisiableImages[i].Visiable();
        }
        for (int i = 0; i < m_InVisiableImages.Length; i++)
        {
            m_InVisiableImages[i].InVisiable();
        }
        for (int i = 0; i < m_RayCastTrueImages.Length; i++)
        {
            m_RayCastTrueImages[i].raycastTarget = true;
        }
        for (int i = 0; i < m_RayCastFalseImages.Length; i++)
        {
            m_RayCastFalseImages[i].raycastTarget =false;
        }
        for (int i = 0; i < m_ActiveTrue.Length; i++)
        {
            m_ActiveTrue[i].SetActive(true);
        }
        for (int i = 0; i < m_ActiveFalse.Length; i++)
        {
            m_ActiveFalse[i].SetActive(false);
        }
        // Only this path fires the completion trigger; Complete and FlipTween do not.
        if(m_EventTriggerComplete!=null)
        {
            m_EventTriggerComplete.Invoke();
        }

    }
	public virtual void Complete()
	{
        for (int i = 0; i < m_HideImages.Length; i++)
		{
            m_HideImages[i].InVisiable();
        }
        for (int i = 0; i < m_ShowImages.Length; i++)
		{
            m_ShowImages[i].gameObject.SetActive(true);
            m_ShowImages[i].Visiable();
        }
        for (int i = 0; i < m_VisiableImages.Length; i++)
        {
            m_VisiableImages[i].Visiable();
        }
        for (int i = 0; i < m_InVisiableImages.Length; i++)
        {
            m_InVisiableImages[i].InVisiable();
        }
        for (int i = 0; i < m_RayCastTrueImages.Length; i++)
        {
            m_RayCastTrueImages[i].raycastTarget = true;
        }
        for (int i = 0; i < m_RayCastFalseImages.Length; i++)
        {
            m_RayCastFalseImages[i].raycastTarget = false;
        }
        for (int i = 0; i < m_ActiveTrue.Length; i++)
        {
            m_ActiveTrue[i].SetActive(true);
        }
        for (int i = 0; i < m_ActiveFalse.Length; i++)
        {
            m_ActiveFalse[i].SetActive(false);
        }
    }
    /// <summary>
    /// Reverses each image list and raycast flag that CompleteTween sets; OperationAnimaion calls
    /// it when its sequence rewinds.
    /// </summary>
    public virtual void FlipTween()
    {
        for (int i = 0; i < m_HideImages.Length; i++)
		{
            m_HideImages[i].Show();
        }
        for (int i = 0; i < m_ShowImages.Length; i++)
        {
            m_ShowImages[i].Hide();
        }
        for (int i = 0; i < m_VisiableImages.Length; i++)
        {
            m_VisiableImages[i].InVisiable();
        }
        for (int i = 0; i < m_InVisiableImages.Length; i++)
        {
            m_InVisiableImages[i].Visiable();
        }
        for (int i = 0; i < m_RayCastTrueImages.Length; i++)
        {
            m_RayCastTrueImages[i].raycastTarget = false;
        }
        for (int i = 0; i < m_RayCastFalseImages.Length; i++)
        {
            m_RayCastFalseImages[i].raycastTarget = true;
        }

    }
}
