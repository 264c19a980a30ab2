/*
 * Screen for picking the mosquito or human side. Each button handler forwards the click to its
 * subscribed callback and does nothing when none is set.
 */
using System;
public class ChooseSideGUI : GUINode {
    public Action<ChooseSideGUI> eventOnMosquitoButtonClick;
    public Action<ChooseSideGUI> eventOnHumanButtonClick;
    public void OnMosquitoButtonClick() {
        if(this.eventOnMosquitoButtonClick != null) {
            this.eventOnMosquitoButtonClick(this);
        }
    }
    public void OnHumanButtonClick() {
        if(this.eventOnHumanButtonClick != null) {
            this.eventOnHumanButtonClick(this);
        }
    }
}
