/*
 * SetContent writes five numbers into the labels, with play time truncated to a whole number
 * (125.9 becomes "125"). The OK and Cancel handlers pass this view to their callbacks and do
 * nothing when no callback is set.
 */
using System;
using UnityEngine;

public class ScoreBoardGUI : GUINode
{
	public Action<ScoreBoardGUI> eventOnButtonOKClick;
	public Action<ScoreBoardGUI> eventOnButtonCancelClick;

	public UILabel LabelScore;
	public UILabel LabelBestScore;
	public UILabel LabelPlayTime;
	public UILabel LabelVictims;
	public UILabel LabelMosquitoes;

	public void SetContent(int score, int best, float playTime, int victims, int mosquitoes)
	{
		LabelScore.text = score.ToString();
		LabelBestScore.text = best.ToString();
		LabelPlayTime.text = ((int)playTime).ToString();
		LabelVictims.text = victims.ToString();
		LabelMosquitoes.text = mosquitoes.ToString();
	}

	public void OnButtonOKClick()
	{
		if (eventOnButtonOKClick != null)
		{
			eventOnButtonOKClick(this);
		}
	}

	public void OnButtonCancelClick()
	{
		if (eventOnButtonCancelClick != null)
		{
			eventOnButtonCancelClick(this);
		}
	}
}
