/*
 * Plays an inspector-defined DOTween sequence when its object is clicked, then applies the
 * operation's results. Start builds one paused, reusable Sequence from m_AnimInfos. A click first
 * checks that the required bag item is selected, then plays the sequence forward, records
 * m_OperationName and clears the selection. When the sequence finishes, CompleteTween applies the
 * base class's image and object changes, fades canvas groups, adds and removes bag items and fires
 * the completion trigger. Rewinding the sequence instead calls FlipTween to undo the image
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
public class OperationAnimaion : OperationBase, IPointerClickHandler
{
    public AnimationInfo[] m_AnimInfos;
    public bool m_CanRewind = false;
    [Tooltip("执行动画之前把图片改为显示状态")]
    public Image m_BeforeAinmationShow;
    [Tooltip ("动画完成后回调")]
    public EventTrigger m_EventTriggerCompleteTween;
    protected Sequence m_Tweener;
    public CanvasGroup[] m_CanvasGroupShow;
    public CanvasGroup[] m_CanvasGroupHide;
    void Start(){
        GenerateSequence();
	}
    public override void Init()
    {
        base.Init();
    }
    public virtual void GenerateSequence(){
        // Created paused with autokill off, so it waits for the first click and stays valid after
        // it finishes.
        m_Tweener = DOTween.Sequence().SetAutoKill(false).Pause();
        for (int i = 0; i < m_AnimInfos.Length; i++)
        {
            // A per-iteration copy for the OnComplete closures. Capturing i itself would give
            // every callback the value after the loop, m_AnimInfos.Length, which indexes past the
            // array.
            int n = i;
            switch (m_AnimInfos[i].m_AnimType){
                case AnimType.Move:
                    // Each step is inserted at its own m_Delay rather than appended, so steps run
                    // in parallel on a shared timeline. For example, delays 0 and 0.5 with 1 s
                    // times make a 1.5 s sequence.
                    m_Tweener.Insert(m_AnimInfos[i].m_Delay, m_AnimInfos[i].m_Trans.DOAnchorPos(m_AnimInfos[i].m_Value,m_AnimInfos[i].m_Time).OnComplete(()=>{
                        if(m_AnimInfos[n].m_CallBack!=null){
                            m_AnimInfos[n].m_CallBack.Invoke();
                        }
                        Debug.Log("Tweener Move OnComplete");
                    }));
                break;
                case AnimType.PunchRotate:
                    m_Tweener.Insert(m_AnimInfos[i].m_Delay, m_AnimInfos[i].m_Trans.DOPunchRotation(m_AnimInfos[i].m_Value,m_AnimInfos[i].m_Time,m_AnimInfos[i].m_Vibrato,1).OnComplete(()=>{
                        if(m_AnimInfos[n].m_CallBack!=null){
                            m_AnimInfos[n].m_CallBack.Invoke();
                        }
                        Debug.Log("Tweener PunchRotate OnComplete");
                    }));
                break;
                case AnimType.Rotate:
                    m_Tweener.Insert(m_AnimInfos[i].m_Delay,m_AnimInfos[i].m_Trans.DORotate(m_AnimInfos[i].m_Value,m_AnimInfos[i].m_Time).OnComplete(()=>{
                        if(m_AnimInfos[n].m_CallBack!=null){
                            m_AnimInfos[n].m_CallBack.Invoke();
                        }
                        Debug.Log("Tweener Rotate OnComplete");
                    }));
                break;
                case AnimType.Jump:
                    // Jumps in local position (not anchored position) to m_Value, with a fixed
                    // 50-unit arc and one bounce.
                    m_Tweener.Insert(m_AnimInfos[i].m_Delay, m_AnimInfos[i].m_Trans.DOLocalJump(m_AnimInfos[i].m_Value,50f,1,m_AnimInfos[i].m_Time).OnComplete(()=>{
                        if(m_AnimInfos[n].m_CallBack!=null){
                            m_AnimInfos[n].m_CallBack.Invoke();
                        }
                        Debug.Log("Tweener Jump OnComplete");
                    }));
                break;
                case AnimType.Fade:
                    // Fade reads only m_Value.z as the target alpha and animates m_Image, not
                    // m_Trans. For example, (0, 0, 0) fades the image out.
                    m_Tweener.Insert(m_AnimInfos[i].m_Delay, m_AnimInfos[i].m_Image.DOFade(m_AnimInfos[i].m_Value.z,m_AnimInfos[i].m_Time).OnComplete(()=>{
                        if(m_AnimInfos[n].m_CallBack!=null){
                            m_AnimInfos[n].m_CallBack.Invoke();
                        }
                        Debug.Log("Tweener Fade OnComplete");
                    }));
                break;
            }
        }
         m_Tweener.OnComplete(()=>{
                        CompleteTween();
                    });
        m_Tweener.OnRewind(()=>{
            FlipTween();
        });
    }
    public override void CompleteTween()
    {
        base.CompleteTween();
        for (int i = 0; i < m_CanvasGroupHide.Length; i++)
        {
			// DOComplete snaps any fade still running on the group to its end before the new
			// one-second fade starts, so two fades never fight over alpha.
			m_CanvasGroupHide[i].DOComplete ();
            m_CanvasGroupHide[i].DOFade(0,1);
        }
        for (int i = 0; i < m_CanvasGroupShow.Length; i++)
        {
            // The object is activated first because a group on an inactive object would fade
            // unseen.
            m_CanvasGroupShow[i].gameObject.SetActive(true);
			m_CanvasGroupShow[i].DOComplete ();
            m_CanvasGroupShow[i].DOFade(1,1);
        }
        Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        for (int i = 0; i < m_GetItemNames.Length; i++)
        {
            bag.GetItem(GameDataManager.GetItemInfo(m_GetItemNames[i]),true);
        }
        for (int i = 0; i < m_DeleteItemNames.Length; i++)
        {
            bag.DeleteItem(m_DeleteItemNames[i]);
        }
        if (m_EventTriggerCompleteTween != null)
        {
            m_EventTriggerCompleteTween.Invoke();
        }

    }
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // If an item is required and not selected, only the failure message is shown; nothing
        // plays and nothing is recorded.
        if (!string.IsNullOrEmpty(m_NeedSelectItemName))
        {
            if (!bag.IsSelect(m_NeedSelectItemName))
            {
                if (!string.IsNullOrEmpty (m_FailedTopTextId)) {
                    UIRoot.Instance.ShowTop (m_FailedTopTextId);
                }
                return;
            }
        }
        m_Tweener.PlayForward();
		// The operation is recorded at click time, before the animation has finished.
		GameDataManager.SetOperation(m_OperationName);
        bag.UnSelect();
    }
}
