/*
 * Serializable pairing of one image with a rotation vector, set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
[System.Serializable]
public class TransformRotate
{
    public Image m_RotateImages;
    public Vector3 m_Rotate;
}
