/*
 * Inspector data for one step of an OperationAnimaion sequence. m_AnimType decides which fields
 * GenerateSequence reads: Fade uses m_Image and m_Value.z, and the other types use m_Trans.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class AnimationInfo
{
    public AnimType m_AnimType;
    public float m_Time = 1f;
    public int m_Vibrato = 10;
    public int m_Randomness = 90;
    public Image m_Image;
    public RectTransform m_Trans;
    public Vector3 m_Value;
    public float m_Delay;
    public EventTrigger m_CallBack;
}
