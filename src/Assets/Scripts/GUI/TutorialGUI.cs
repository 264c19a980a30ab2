/*
 * Pages through a tutorial while the game is frozen. Start swaps the localized sprites for the
 * chosen language, freezes the game and shows page 0. Each mouse-button release in Update then
 * moves on one page, and a release on the last page raises eventOnClose, unfreezes the game and
 * hides the tutorial.
 */
using System;
using UnityEngine;

public class TutorialGUI : GUINode
{
    public GameObject[] TutorialPages;

    private int m_currentIndexPage;
    private float m_touchTimeOut;

    public Action<TutorialGUI> eventOnClose;

    public UISprite[] localizeSprite;
    /// <summary>
    /// Original sprite names, index-aligned with localizeSprite.
    /// </summary>
    private System.Collections.Generic.List<string> m_originSpriteName = new System.Collections.Generic.List<string>();

	void Start() 
    {
        m_touchTimeOut = 0;

        // Filled only while empty, so each entry stays the unprefixed name from the first run.
        if (m_originSpriteName.Count <= 0)
        {
            foreach (UISprite sprite in localizeSprite)
            {
                m_originSpriteName.Add(sprite.spriteName);
            }
        }

        Reload();

        GameContext.Instance.GamePlayModel.PlayerModel.FreezeGame = true;
        m_currentIndexPage = 0;
        ShowPage(m_currentIndexPage);
	}

    private void Reload()
    {
        for (int i = 0; i < localizeSprite.Length; i++)
        {
            if (GameContext.Instance.GamePlayModel.PlayerModel.EnableEnglish > 0)
            {
                localizeSprite[i].spriteName = m_originSpriteName[i];
            }
            else
            {
                // With English off, a sprite named "page" becomes "vn_page"; the name is always
                // built from the cached original, so prefixes never stack.
                localizeSprite[i].spriteName = "vn_" + m_originSpriteName[i];
            }
        }
    }

    private void ShowPage(int iIndexPage)
    {
        for (int i = 0, iCount = TutorialPages.Length;i < iCount;i++)
        {
            // Any index outside the array hides every page.
            TutorialPages[i].SetActive(i == iIndexPage);
        }
    }

    private void Update()
    {
        m_touchTimeOut -= Time.deltaTime;

        if (Input.GetMouseButtonUp(0))
        {
            m_touchTimeOut = 0.05f;
        }

        if (Input.GetMouseButtonUp(0))
        {
            // With three pages, releases move from page 0 to 1 and from 1 to 2, and the third
            // release closes; with no pages, the first release closes.
            if (m_currentIndexPage < TutorialPages.Length - 1)
            {
                m_currentIndexPage++;
                ShowPage(m_currentIndexPage);
            } 
            else
            {
                if (eventOnClose != null)
                {
                    eventOnClose(this);
                }

                GameContext.Instance.GamePlayModel.PlayerModel.FreezeGame = false;
                GUIManager.SharedInstance.Hide(GUIManager.GUINames.TutorialGUI);
            }
        }
    }
}
