using UnityEngine;

/// <summary>
/// Gameplay controller for opening a loading gui and load the common resources
/// </summary>
public class GamePlayController : MonoBehaviour
{
    /// <summary>
    /// Start this instance. Loads the common resources and then shows loading GUI
    /// </summary>
    void Start () 
    {
		// Start runs before this object's first Update, so resources are loaded and the loading
		// GUI is shown before the scene load is requested.
		CommonResources.Instance.Load();
		GUIManager.SharedInstance.Show(GUIManager.GUINames.LoadingGUI);
    }
    
    /// <summary>
    /// Update this instance. Loads the destination scene.
    /// </summary>
	void Update ()
    {
        Application.LoadLevel(GameContext.Instance.GamePlayModel.DestinationScene);
	}
}
