/*
 * In-game HUD for the mosquito side. It exposes score and life widgets, shows a fading virus
 * description and forwards the pause click. On awake it caches the virus panel's TweenAlpha and
 * applies the English or Vietnamese font to every child label.
 */
using System;
using UnityEngine;

public class IngameHUDGUI : GUINode {
    public Action<IngameHUDGUI> EventButtonPauseOnClick;
    
    public const string FORMAT_STRING_BOOSTER_ITEM_EFFECT = "Item effect increase {0}% - Remain time: {1} sec";
    public const string FORMAT_STRING_VIRUS_EFFECT = "[ff00ff]{0}[-] {1}";
    
    public UILabel LabelQuantityMosquito;
    public UILabel LabelQuantityVictim;
    public UILabel LabelQuantityBlood;
    public UILabel LabelBoosterDesc;
    public UISlider SliderLifeTime;
    public UISprite SpriteVirus;
    public UILabel LabelVirusDescription;
    public GameObject ObjectVirusDescription;
    
    private TweenAlpha m_tweenAlpha;

    /// <summary>
    /// base.Awake is called explicitly so that Panel is still cached. ObjectVirusDescription must
    /// carry a TweenAlpha.
    /// </summary>
    public void Awake(){
		base.Awake();
		m_tweenAlpha = ObjectVirusDescription.GetComponent<TweenAlpha>();
		Reload();
    }
	
	/// <summary>
	/// The language comes from EnableEnglish &gt; 0 and is set again for each label, so with no
	/// labels Localization.language is left unchanged.
	/// </summary>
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
    
    public void SetVirusDescription(MasterDataModel.VirusInfo virusInfo){
		if(GameContext.Instance.GamePlayModel.PlayerModel.EnableEnglish > 0) {
			LabelVirusDescription.bitmapFont = CommonResources.Instance.FontComicPrefab;
			Localization.language = "English";
		}else {
			LabelVirusDescription.bitmapFont = CommonResources.Instance.FontArialPrefab;
			Localization.language = "Vietnamese";
		}
        
        SpriteVirus.spriteName = virusInfo.SpriteName;
        // The name is wrapped in NGUI color markup: name X and effect Y give "[ff00ff]X[-] Y".
        LabelVirusDescription.text = string.Format(FORMAT_STRING_VIRUS_EFFECT,
            virusInfo.Name, virusInfo.Effect);
        ObjectVirusDescription.SetActive(true);
        
        // Resetting before playing restarts the fade on every call, even if an earlier fade is
        // still running.
        m_tweenAlpha.ResetToBeginning();
        m_tweenAlpha.PlayForward();
    }
    
    public void CountingBlinkNumberOfVirusDescription(){
        ObjectVirusDescription.SetActive(false);
    }

    public void ButtonPauseOnlick(){
        if(EventButtonPauseOnClick != null){
            EventButtonPauseOnClick(this);
        }
    }
}
