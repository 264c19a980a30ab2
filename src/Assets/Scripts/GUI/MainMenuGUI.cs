/*
 * Runs the main menu. Awake applies the saved sound and language choices. After about one second
 * of frames, Update copies the saved settings into every toggle once and then sets
 * m_isFirstTimeOpen. OnSettingChange ignores toggle callbacks until that flag is set; after that
 * it writes the changed setting as 1 or 0, reapplies the volume or fonts and calls SaveScore.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class MainMenuGUI : GUINode
{
    const string UNITY_AD_ID = "YOUR_UNITY_ADS_GAME_ID";

    public UI2DSprite m_logoGame;
    private TweenAlpha m_alphaTween;
    private float m_activeTimeOut;
    private bool m_isFirstTimeOpen;
    /// <summary>
    /// Raised by PlayButtonOnClick with this menu; a click does nothing when no listener is
    /// attached.
    /// </summary>
    public Action<MainMenuGUI> EventPlayButtonOnClick;

    void Awake()
    {
        base.Awake();
        m_activeTimeOut = 0f;
        m_alphaTween = m_logoGame.GetComponent<TweenAlpha>();

        // Settings are stored as ints where any value above zero means on, so sound becomes a
        // listener volume of either 1 or 0.
        AudioListener.volume = GameContext.Instance.GamePlayModel.PlayerModel.EnableSound > 0 ? 1 : 0;

        Reload();

        // The second argument turns test mode off.
        Advertisement.Initialize(UNITY_AD_ID, false);
    }

    /// <summary>
    /// Picks the bitmap font for every child label and sets the global localization language from
    /// EnableEnglish; with no child labels the language is left unchanged.
    /// </summary>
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

    /// <summary>
    /// The toggle named "on" shows the setting itself, and any other toggle in the group shows its
    /// inverse.
    /// </summary>
    private void SwitchValueToggle(UIToggle toggle, bool value)
    {
        if (toggle.name.Equals("on"))
        {
            toggle.value = value;
        }
        else
        {
            toggle.value = !value;
        }
    }

    /// <summary>
    /// Groups 1 to 5 map to sound, English, tutorial, science facts and enemy warnings; toggles in
    /// any other group are left as they are.
    /// </summary>
    private void LoadSetting()
    {
        foreach (UIToggle toggle in UIToggle.list)
        {
            switch (toggle.group)
            {
                case 1: SwitchValueToggle(toggle, GameContext.Instance.GamePlayModel.PlayerModel.EnableSound > 0); break;
                case 2: SwitchValueToggle(toggle, GameContext.Instance.GamePlayModel.PlayerModel.EnableEnglish > 0); break;
                case 3: SwitchValueToggle(toggle, GameContext.Instance.GamePlayModel.PlayerModel.EnableTutorial > 0); break;
                case 4: SwitchValueToggle(toggle, GameContext.Instance.GamePlayModel.PlayerModel.EnableScienceFact > 0); break;
                case 5: SwitchValueToggle(toggle, GameContext.Instance.GamePlayModel.PlayerModel.EnableEnemyWarning > 0); break;
            }
        }
    }

    public void PlayButtonOnClick()
    {
        if (EventPlayButtonOnClick != null)
        {
            EventPlayButtonOnClick(this);
        }
    }

    public void HelpButtonOnClick()
    {
        GUINode node = GUIManager.SharedInstance.Show(GUIManager.GUINames.ItemHelpGUI);
        GUIManager.SharedInstance.BringToFront(node);
    }

    private void Update()
    {
        // m_activeTimeOut adds up seconds of frame time; LoadSetting runs once, on the first frame
        // after the total reaches 1.
        if (m_activeTimeOut < 1f)
        {
            m_activeTimeOut += Time.deltaTime;
        }
        else
        {
            if (!m_isFirstTimeOpen)
            {
                LoadSetting();
                // Set after LoadSetting, so any callbacks fired while the toggles are being filled
                // in are still ignored by OnSettingChange.
                m_isFirstTimeOpen = true;
            }
        }
    }

    public void OnToggleChangeValue()
    {
        // Starts the logo alpha tween only after the first settings load, and only when the tween
        // is not already running.
        if(!m_alphaTween.enabled && m_isFirstTimeOpen)
        {
            m_alphaTween.enabled = true;
        }
	}

    public void OnSettingChange()
    {
        if (m_isFirstTimeOpen == false) return;

        switch (UIToggle.current.group)
        {
            case 1:
                GameContext.Instance.GamePlayModel.PlayerModel.EnableSound = GetToggleValue(UIToggle.current) ? 1 : 0;
                AudioListener.volume = GameContext.Instance.GamePlayModel.PlayerModel.EnableSound > 0 ? 1 : 0;
                break;
            case 2: 
                GameContext.Instance.GamePlayModel.PlayerModel.EnableEnglish = GetToggleValue(UIToggle.current) ? 1 : 0;
                Reload();
                break;
            case 3:
                GameContext.Instance.GamePlayModel.PlayerModel.EnableTutorial = GetToggleValue(UIToggle.current) ? 1 : 0;
                break;
            case 4:
                GameContext.Instance.GamePlayModel.PlayerModel.EnableScienceFact = GetToggleValue(UIToggle.current) ? 1 : 0;
                break;
            case 5:
                GameContext.Instance.GamePlayModel.PlayerModel.EnableEnemyWarning = GetToggleValue(UIToggle.current) ? 1 : 0;
                break;
        }

        // Called after every accepted toggle event, including one from a group outside 1 to 5.
        ConfigurationController.Instance.SaveScore();
    }

    /// <summary>
    /// Only the toggle named "on" reports its value; a callback from any other toggle yields false,
    /// so its group's setting is written as 0.
    /// </summary>
    bool GetToggleValue(UIToggle toggle)
    {
        if (toggle.name.Equals("on"))
        {
            return toggle.value ? true : false;
        }

        return false;
    }
}
