/*
 * Pause menu with three overlapping panels (main, settings and help), a paged help view and on/off
 * toggles for player settings. Start registers the panels, applies fonts, copies the stored
 * settings into the toggles and shows the first help page. A toggle change writes the matching
 * PlayerModel flag and saves through ConfigurationController, but only after the settings panel
 * has been opened once. Resume and exit clicks are forwarded to subscribed callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IngameMenuGUI : GUINode 
{
    private List<UIWidget> m_panelArray;
    public Action<IngameMenuGUI> eventOnResumeButtonClick;
    public Action<IngameMenuGUI> eventOnExitButtonClick;
    public Action<IngameMenuGUI> eventOnNextButtonClick;
    public Action<IngameMenuGUI> eventOnPrevButtonClick;
    public UIWidget PanelSetting;
    public UIWidget PanelHelp;
    public UIWidget PanelMain;
    public UILabel LabelPage;
    public GameObject PrevButton;
    public GameObject NextButton;
    public GameObject[] HelpPages;
    
    private int m_currentHelpPageIndex;
	/// <summary>
	/// Stays true until the settings button is clicked, so OnSettingChange ignores every change
	/// before then, such as the values LoadSetting sets.
	/// </summary>
	private bool m_firstTime = true;
   
	void Start(){
        m_panelArray = new List<UIWidget>();
        m_panelArray.Add(PanelSetting);
        m_panelArray.Add(PanelHelp);
        m_panelArray.Add(PanelMain);
		m_firstTime = true;
		Reload();
		LoadSetting();
		for(int i=0;i<HelpPages.Length;i++) {
			HelpPages[i].SetActive(false);
		}
		m_currentHelpPageIndex = 0;
		ShowThePage();
	}

	/// <summary>
	/// Panels are hidden by alpha, not deactivated. The given panel ends at alpha 1 and all others
	/// at 0, matched by instance id.
	/// </summary>
	void ShowPanel(UIWidget panel){
		foreach(UIWidget widget in m_panelArray){
			widget.alpha = 1;
			if(widget.GetInstanceID() != panel.GetInstanceID()) {
				widget.alpha = 0;
			}
		}
	}
	
	public void OnHelpButtonClick(){
		ShowPanel(PanelHelp);
	}

	public void OnSettingButtonClick(){
		m_firstTime = false;
		ShowPanel(PanelSetting);
	}
    
	public void OnBackButtonClick(){
		ShowPanel(PanelMain);
	}
	
	public void OnResumeButtonClick(){
		if(this.eventOnResumeButtonClick != null){
			this.eventOnResumeButtonClick(this);
		}
	}
    
	public void OnExitButtonClick(){
		if(this.eventOnExitButtonClick != null){
			this.eventOnExitButtonClick(this);
		}
	}

    private void ShowThePage(){
        for(int page=0,max=HelpPages.Length;page < max;++page){
            // Only the current page is active. With 3 pages and index 0, Prev is hidden, Next is
            // shown and the label reads 1/3.
            HelpPages[page].SetActive(page == m_currentHelpPageIndex);
        }
        
        PrevButton.SetActive(m_currentHelpPageIndex != 0);
        NextButton.SetActive(m_currentHelpPageIndex != HelpPages.Length - 1);
        LabelPage.text = (m_currentHelpPageIndex + 1) + "/" + HelpPages.Length;
    }
    
    public void OnNextButtonClick(){
        // The index is incremented and then clamped, so Next on the last of 3 pages moves it from
        // 2 to 3 and back to 2.
        m_currentHelpPageIndex = Mathf.Clamp(++m_currentHelpPageIndex,0,HelpPages.Length - 1);
        ShowThePage();
    }
    
    public void OnPrevButtonClick(){
        m_currentHelpPageIndex = Mathf.Clamp(--m_currentHelpPageIndex,0,HelpPages.Length - 1);
        ShowThePage();
    }
    
	private void SwitchValueToggle(UIToggle toggle,bool value){
		// Each setting group pairs an "on" toggle with another toggle. The "on" toggle gets the
		// value and the other gets its inverse, so EnableSound 1 checks "on" and unchecks its
		// partner.
		if(toggle.name.Equals("on")){
			toggle.value = value;
		}else{
			toggle.value = !value;
		}
	}
	
	private void LoadSetting() {
		// Walks NGUI's shared UIToggle.list, so toggles outside this menu in groups 2, 3, 4 or 6
		// are set too.
		UIToggle[] toggles = UIToggle.list.ToArray();
		for(int i=0,max=toggles.Length;i<max;++i){
			UIToggle toggle = toggles[i];
			switch(toggle.group){
				case 6:
					SwitchValueToggle(toggle,GameContext.Instance.GamePlayModel.PlayerModel.EnableSound > 0);
					break;
				case 3:
					SwitchValueToggle(toggle,GameContext.Instance.GamePlayModel.PlayerModel.EnableScienceFact > 0);
					break;
				case 4:
					SwitchValueToggle(toggle,GameContext.Instance.GamePlayModel.PlayerModel.EnableEnemyWarning > 0);
					break;
				case 2:
					SwitchValueToggle(toggle,GameContext.Instance.GamePlayModel.PlayerModel.EnableTutorial > 0);
					break;
			}
		}
	}
	
	public void OnSettingChange() {
		if(m_firstTime) return;
		switch(UIToggle.current.group) {
			case 6:
				// The sound setting also sets the global AudioListener volume to 1 or 0 at once.
				GameContext.Instance.GamePlayModel.PlayerModel.EnableSound = GetToggleValue(UIToggle.current) ? 1 : 0;
				AudioListener.volume = GameContext.Instance.GamePlayModel.PlayerModel.EnableSound > 0 ? 1 : 0;
				break;
			case 2:
				GameContext.Instance.GamePlayModel.PlayerModel.EnableTutorial = GetToggleValue(UIToggle.current) ? 1 : 0;
				break;
			case 3:
				GameContext.Instance.GamePlayModel.PlayerModel.EnableScienceFact = GetToggleValue(UIToggle.current) ? 1 : 0;
				break;
			case 4:
				GameContext.Instance.GamePlayModel.PlayerModel.EnableEnemyWarning = GetToggleValue(UIToggle.current) ? 1 : 0;
				break;
		}
		// Saving runs for every change, including toggles outside groups 2, 3, 4 and 6.
		MonoSingleton<ConfigurationController>.Instance.SaveScore();
	}
	
	private bool GetToggleValue(UIToggle toggle){
		// A toggle not named "on" always reads as off, so when it is the current toggle the
		// setting is stored as 0.
		if(!toggle.name.Equals("on")) return false;
		return toggle.value;
	}
	
	private void Reload(){
		UILabel[] labels = GetComponentsInChildren<UILabel>();
		foreach(UILabel label in labels){
			if(GameContext.Instance.GamePlayModel.PlayerModel.EnableEnglish > 0) {
				label.bitmapFont = CommonResources.Instance.FontComicPrefab;
				Localization.language = "English";
			}else {
				label.bitmapFont = CommonResources.Instance.FontArialPrefab;
				Localization.language = "Vietnamese";
			}
		}
	}
}
