/*
 * Text input dialog whose OK handler passes itself to the subscribed callback, if there is one.
 */
using System;
using UnityEngine;

public class InputBoxGUI : GUINode {
    public Action<InputBoxGUI> EventButtonOKOnClick;
    public UIInput m_inputField;
    
    public void ButtonOKOnclick(){
        if(EventButtonOKOnClick != null){
            EventButtonOKOnClick(this);
        }
    }
}
