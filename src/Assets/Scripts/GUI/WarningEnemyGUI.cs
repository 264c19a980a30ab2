/*
 * Warns about an enemy. SetContent builds a colored description from MasterDataModel.EnemyInfo,
 * shows the enemy sprite mirrored and freezes the game. The OK button raises eventOnButtonOKClick,
 * unfreezes the game and hides the screen.
 */
using System;
using UnityEngine;

public class WarningEnemyGUI : GUINode
{
    /// <summary>
    /// Uses NGUI color tags: the name sits on its own line, then the skill heading and skill, then
    /// on a new line the effect heading and effect; each [-] closes the latest color.
    /// </summary>
    public const string FORMAT_STRING_ENEMY = "[ffff00]{0}[-]\n[f00f00]{1}[-] {2}[f00f00]\n{3}[-] {4}";

    public UILabel m_labelEnemyDescription;
    public UISprite m_spriteEnemy;
    public Action<WarningEnemyGUI> eventOnButtonOKClick;

    void Awake()
    {
        base.Awake();
        // Sets Localization.language here in Awake, before SetContent looks up the localized
        // headings.
        Reload();
    }

    public void SetContent(MasterDataModel.EnemyInfo info)
    {
        m_labelEnemyDescription.text = string.Format(FORMAT_STRING_ENEMY, info.Name, Localization.Get("Common.Skill"), info.Skill, Localization.Get("Common.Effect"), info.Effect);
        m_spriteEnemy.spriteName = info.SpriteName;
        m_spriteEnemy.flip = UIBasicSprite.Flip.Horizontally;
        // Resizes the widget to the new sprite's own pixel size.
        m_spriteEnemy.MakePixelPerfect();
        GameContext.Instance.GamePlayModel.PlayerModel.FreezeGame = true;
    }

    public void OnButtonOkClick()
    {
        if (eventOnButtonOKClick != null)
        {
            eventOnButtonOKClick(this);
        }

        GameContext.Instance.GamePlayModel.PlayerModel.FreezeGame = false;
        GUIManager.SharedInstance.Hide(GUIManager.GUINames.WarningEnemyGUI);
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
}
