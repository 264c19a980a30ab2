/*
 * Shows the play rules with fonts matched to the language setting and raises eventOnClose on any
 * touch or click.
 */
using System;
using UnityEngine;

public class RuleToPlayGUI : GUINode
{
    public Action<RuleToPlayGUI> eventOnClose;
    public UILabel LabelText;

    private void Awake()
    {
        base.Awake();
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
            }
            else
            {
                label.bitmapFont = CommonResources.Instance.FontArialPrefab;
            }
        }
    }

    private void Update()
    {
        // This is true on every frame a touch is held, so the listener can be raised on several
        // frames in a row unless it hides this screen.
        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
        {
            if (eventOnClose != null)
            {
                eventOnClose(this);
            }
        }
    }
}
