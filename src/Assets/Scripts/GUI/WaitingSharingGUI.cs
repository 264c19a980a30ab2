/// <summary>
/// The cancel button hides this screen through GUIManager by its WaitingSharingGUI name.
/// </summary>
public class WaitingSharingGUI : GUINode 
{
    public void ButtonCancelOnClick()
    {
        GUIManager.SharedInstance.Hide(GUIManager.GUINames.WaitingSharingGUI);
    }
}
