/*
 * Item help screen. It applies the English or Vietnamese font to its labels on start and destroys
 * itself through GUIManager when closed.
 */
using UnityEngine;

public class ItemHelpGUI : GUINode {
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
    
    // Use this for initialization
    void Start () {
        Reload();
    }
    
    // Update is called once per frame
    void Update () {
    
    }

    public void ButtonCloseOnClick(){
        // Hiding with destroy also removes the screen from GUIManager's cache, so the next Show
        // loads a fresh copy.
        GUIManager.SharedInstance.Hide(GUIManager.GUINames.ItemHelpGUI,true);
    }
}
