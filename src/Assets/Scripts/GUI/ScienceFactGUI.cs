/*
 * Shows one science fact. SetContent fills the label and freezes the game. The OK button unfreezes
 * the game, refreshes the player through SetOverview when one exists, raises eventOnButtonOKClick
 * and hides this screen.
 */
using System;
using UnityEngine;

public class ScienceFactGUI : GUINode 
{
    public UILabel LabelContent;
    public Action<ScienceFactGUI> eventOnButtonOKClick;

	void Start()
    {
        Reload();
    }

    private void Reload()
    {
        UILabel[] labels = GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            if (GameContext.Instance.GamePlayModel.PlayerModel.EnableEnglish > 0)
            {
                label.bitmapFont = CommonResources.Instance.FontComicPrefab;
                Localization.language = "English";
            }
            else
            {
                label.bitmapFont = CommonResources.Instance.FontArialPrefab;
                Localization.language = "Vietnamese";
            }
        }
    }

    public void SetContent(MasterDataModel.FactInfo info)
    {
        LabelContent.text = info.Content;
        // The game stays frozen until OnButtonOKClick clears this flag.
        GameContext.Instance.GamePlayModel.PlayerModel.FreezeGame = true;
    }

    public void OnButtonOKClick()
    {
        GameContext.Instance.GamePlayModel.PlayerModel.FreezeGame = false;
        if (GameContext.Instance.GamePlayModel.Player != null)
        {
            GameContext.Instance.GamePlayModel.Player.SetOverview();
        }

        if (eventOnButtonOKClick != null)
        {
            // Listeners run before the screen is hidden, while the game is already unfrozen.
            eventOnButtonOKClick(this);
        }

        GUIManager.SharedInstance.Hide(GUIManager.GUINames.ScienceFactGUI);
    }
}
