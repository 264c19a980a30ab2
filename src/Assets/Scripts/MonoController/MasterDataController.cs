/*
 * Sets the master data IsReady flag on every Update; Start does nothing.
 */
using UnityEngine;

public class MasterDataController : MonoBehaviour 
{
    void Start()
    {
	}

	void Update()
    {
        GameContext.Instance.MasterDataModel.IsReady = true;
	}
}
