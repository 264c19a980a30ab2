// A small stand-in for NGUI, written for this project so the game builds and runs on plain .NET without Unity.
// A check box or radio button: toggles of the same non-zero group switch each other off.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	// The enabled toggles, and the one whose onChange is running.
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public bool startsActive;

	bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set { Set(value); }
	}

	void Awake()
	{
		mIsActive = startsActive;
	}

	void OnEnable()
	{
		if (!list.Contains(this))
		{
			list.Add(this);
		}
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	// What a tap does: selects a radio button, flips a check box.
	public void Press()
	{
		value = group != 0 ? true : !value;
	}

	void Set(bool state)
	{
		if (state == mIsActive)
		{
			return;
		}
		if (state && group != 0)
		{
			foreach (UIToggle other in list.ToArray())
			{
				if (other != this && other != null && other.group == group)
				{
					other.Set(false);
				}
			}
		}
		mIsActive = state;
		UIToggle previous = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = previous;
	}
}
