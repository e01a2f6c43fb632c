/*
 * Play starts the cycle and resets the timer but not m_Index, so after Stop it resumes from the
 * frame last shown. The first change comes one m_FrameTime after Play.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 序列帧动画：按顺序循环切换本物体 Image 的 Sprite
public class PlayFrameBySprites : MonoBehaviour
{
	public List<Sprite> m_SpriteList = new List<Sprite>();

	public float m_FrameTime = 0.1f;

	private Image m_Image;
	private bool m_IsPlay;
	private int m_Index;
	private float m_Timer;

	private void Awake()
	{
		this.m_Image = GetComponent<Image>();
	}

	public void Play()
	{
		this.m_IsPlay = true;
		this.m_Timer = 0;
	}

	public void Stop()
	{
		this.m_IsPlay = false;
	}

	private void Update()
	{
		if (!this.m_IsPlay || this.m_Image == null || this.m_SpriteList.Count == 0)
		{
			return;
		}
		this.m_Timer += Time.deltaTime;
		if (this.m_Timer < this.m_FrameTime)
		{
			return;
		}
		// Keeping the leftover (0.13 s against 0.1 leaves 0.03) holds the pace, and at most one
		// frame advances per Update.
		this.m_Timer -= this.m_FrameTime;
		this.m_Index = (this.m_Index + 1) % this.m_SpriteList.Count;
		this.m_Image.sprite = this.m_SpriteList[this.m_Index];
	}
}
