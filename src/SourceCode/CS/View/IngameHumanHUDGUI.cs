/*
 * In-game HUD for the human side. Each frame it shows only the summon buttons the player scientist
 * can use at that moment. Each button handler forwards its click to a subscribed callback and does
 * nothing when none is set.
 */
using System;
using UnityEngine;

public class IngameHumanHUDGUI : GUINode {
    public Action<IngameHumanHUDGUI> EventButtonPauseOnClick;
    public Action<IngameHumanHUDGUI> EventButtonDoctorOnClick;
    public Action<IngameHumanHUDGUI> EventButtonScientistOnClick;
    public Action<IngameHumanHUDGUI> EventButtonExterminatorOnClick;
    
    public UILabel LabelQuantityMosquito;
    public UILabel LabelQuantityHuman;
    public UISlider SliderLifeTime;
    
    public GameObject buttonDoctor;
    public GameObject buttonScientist;
    public GameObject buttonExterminator;
    
    void Update() {
        // Without a PlayerScientist the buttons keep whatever active state they last had.
        if(GameContext.Instance.GamePlayModel.PlayerScientist != null) {
            // These checks are polled every frame, so a button appears as soon as its CanSummon
            // check turns true and hides again when it turns false.
            buttonDoctor.SetActive(GameContext.Instance.GamePlayModel.PlayerScientist.CanSummonDoctor());
            buttonScientist.SetActive(GameContext.Instance.GamePlayModel.PlayerScientist.CanSummonTeacher());
            buttonExterminator.SetActive(GameContext.Instance.GamePlayModel.PlayerScientist.CanSummonExterminator());
        }
    }

    public void ButtonPauseOnlick(){
        if(EventButtonPauseOnClick != null){
            EventButtonPauseOnClick(this);
        }
    }
    public void ButtonDoctorOnclick(){
        if(EventButtonDoctorOnClick != null){
            EventButtonDoctorOnClick(this);
        }
    }
    public void ButtonScientistOnclick(){
        if(EventButtonScientistOnClick != null){
            EventButtonScientistOnClick(this);
        }
    }
    public void ButtonExterminatorOnclick(){
        if(EventButtonExterminatorOnClick != null){
            EventButtonExterminatorOnClick(this);
        }
    }
}
