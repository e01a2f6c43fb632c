/*
 * Moves a UI character: CatRun plays its frame animation while tweening the anchored position
 * linearly, then stops the frames and calls the callback. RunStop pauses both, and the sprite
 * methods swap images from the textures bundle and resize to native size.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Cat: MonoBehaviour
{
	public PlayFrameBySprites m_PlayFrame;

	public RectTransform m_RectTransform;

	public Image m_Image;

	/// <summary>
	/// The callback runs only when the tween completes, so after RunStop it waits until the tween
	/// is resumed.
	/// </summary>
	public void CatRun(Vector2 pos, float duration, Action endCall)
	{
		this.m_PlayFrame.Play();
		this.m_RectTransform.DOAnchorPos(pos, duration, false).SetEase(Ease.Linear).OnComplete(delegate()
		{
			this.m_PlayFrame.Stop();
			if (endCall != null)
			{
				endCall();
			}
		});
	}

	public void RunStop()
	{
		this.m_RectTransform.DOPause();
		this.m_PlayFrame.Stop();
	}

	public void ChangeSprite(string AB_SpriteName)
	{
		if (this.m_Image != null)
		{
			this.m_Image.sprite = AssetBundleManager.Instance.LoadAsset<Sprite>(AssetBundleNames.textures, AB_SpriteName);
			this.m_Image.SetNativeSize();
		}
	}
    public void SetStand()
    {
        if(m_Image != null)
        {
			this.m_Image.sprite = AssetBundleManager.Instance.LoadAsset<Sprite>(AssetBundleNames.textures, "CatM2_01_0019_野猫");
			this.m_Image.SetNativeSize();
		}
    }
}
