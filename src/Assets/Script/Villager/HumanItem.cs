/*
 * Consumable held above a villager at GodFlyHeight that follows that villager. On collision it
 * triggers the player's KamikazeAttack on the villager and records the villager for the first
 * blood-sucking event.
 */
using UnityEngine;

public class HumanItem : ConsumableItem
{
	#region properties
	private Villager m_attachedVillager;
	
	public Villager AttachedVillager {
		get {
			return m_attachedVillager;
		}
		set {
			m_attachedVillager = value;
			if (m_attachedVillager != null) {
				Vector3 position = m_attachedVillager.transform.localPosition;
				position.y = GameContext.Instance.MasterDataModel.GodFlyHeight;
				transform.localPosition = position;
			}
		}
	}
	#endregion
	
	protected override void Start() {
		base.Start();
	}
	
	protected override void UpdateIdle() {		
		// Scale eases toward 1 each frame.
		transform.localScale = transform.localScale + (Vector3.one - transform.localScale)* Utils.TimeLinearScale(10);
		// The checks below can only set the vanish state. When infected time has run out but the
		// villager is still valid, collision and following still run this frame.
		if (GameContext.Instance.GamePlayModel.PlayerModel.InfectedTime <= 0) {
			m_state = STATE_VANISH;
		}
		if (m_attachedVillager == null) {
			m_state = STATE_VANISH;
		} else if (m_attachedVillager.Life <= 0 || m_attachedVillager.IsInTheHouse) {
			m_state = STATE_VANISH;
		} else {
			UpdateCollision();
			Vector3 position = m_attachedVillager.transform.localPosition;
			position.y = GameContext.Instance.MasterDataModel.GodFlyHeight;
			transform.localPosition = position;
		}
			
	}
	
	protected override void OnCollision() {
		if (m_attachedVillager != null) {
			GameContext.Instance.GamePlayModel.Player.KamikazeAttack(m_attachedVillager);
		}
		if (Singleton<EventsModel>.Instance.AppearBloodSucking.IsFirstTime) {
			Singleton<EventsModel>.Instance.AppearBloodSucking.IsFirstTime = false;
			Singleton<EventsModel>.Instance.AppearBloodSucking.AttachedObject = m_attachedVillager.gameObject;
		}
	}
}
