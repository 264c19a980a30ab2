// A small stand-in for NGUI, written for this project so the game builds and runs on plain .NET without Unity.
// Fades the alpha of the UIWidget (or else UIPanel) on its GameObject from `from` to `to` over `duration` seconds,
// once, then disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
	public float from = 1f;
	public float to = 1f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	// How far along the tween is, 0..1.
	[SerializeField] float mFactor;

	public void ResetToBeginning()
	{
		mFactor = 0f;
		SetAlpha(from);
	}

	public void PlayForward()
	{
		ResetToBeginning();
		enabled = true;
	}

	void Update()
	{
		mFactor = duration > 0f ? mFactor + Time.deltaTime / duration : 1f;
		if (mFactor < 1f)
		{
			SetAlpha(from + (to - from) * mFactor);
			return;
		}
		mFactor = 1f;
		SetAlpha(to);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	void SetAlpha(float a)
	{
		UIWidget widget = GetComponent<UIWidget>();
		UIPanel panel = GetComponent<UIPanel>();
		if (widget != null)
		{
			widget.alpha = a;
		}
		else if (panel != null)
		{
			panel.alpha = a;
		}
	}
}
