/*
 * Adds each frame's delta time to GameTime as milliseconds; a 0.016 s frame adds 16.
 */
using UnityEngine;

public class GameTimeController : MonoBehaviour 
{
	void Update() 
    {
        // update game time
        GameContext.Instance.GamePlayModel.GameTime = GameContext.Instance.GamePlayModel.GameTime.AddMilliseconds(Time.deltaTime * 1000);
    }
}
