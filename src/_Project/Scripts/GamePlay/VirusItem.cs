/*
 * Pickup that, on collision, infects the player with InfectedType for VirusEffectTime, lengthened
 * by BoostingPower percent while boosting, shows that virus's HUD description, and clears the
 * dengue first-appearance flag.
 */
using UnityEngine;

public class VirusItem : ConsumableItem {
    public int InfectedType;

    protected override void Start()
    {
        base.Start();

        m_vanishTimeOut = GameContext.Instance.MasterDataModel.VirusItemAliveTime;
    }


    protected override void OnCollision()
    {
        int virusTime = GameContext.Instance.MasterDataModel.VirusEffectTime;

        if (GameContext.Instance.GamePlayModel.PlayerModel.BoostingTime > 0)
            virusTime += virusTime * GameContext.Instance.GamePlayModel.PlayerModel.BoostingPower / 100;

        GameContext.Instance.GamePlayModel.Player.Infect(InfectedType, virusTime);

        var gui = GUIManager.SharedInstance.Show(GUIManager.GUINames.IngameHUDGUI) as IngameHUDGUI;
        gui.SetVirusDescription(MasterDataModel.GetVirusDescription(InfectedType));

        if (Singleton<EventsModel>.Instance.AppearDengue.IsFirstTime)
        {
            Singleton<EventsModel>.Instance.AppearDengue.IsFirstTime = false;
        }
    }
}
