/*
 * A mosquito that flies at one villager, strikes it, then lands on it to infect and hurt it before
 * dying and spawning new Aedes items. SetTarget arms it with a 2-second hover; UpdateIdle closes
 * in and strikes, and UpdateLanding finishes the attack. Movement speed grows with distance,
 * because the direction vector is not normalised, so it slows as it closes in.
 */
using RVO;
using UnityEngine;
using Random = UnityEngine.Random;

public class AedesKamikaze : AedesMinion
{
	private float m_waitTime = 0f;
	private int m_enhancement;
	
	public int Enhancement {
		get {
			return m_enhancement;
		}
		set {
			m_enhancement = value;
		}
	}

	public static AedesKamikaze Spawn(Transform root)
	{
		GameObject obj = (GameObject) Object.Instantiate (CommonResources.Instance.AedesKamikazePrefab);
		obj.transform.parent = root;
		return obj.GetComponent<AedesKamikaze>();
	}

	public void SetTarget(Villager villager, int infectType, int enhancement)
	{
		m_attackTarget = villager;
		m_infectedType = infectType;
		m_enhancement = enhancement;
		// Seconds rather than milliseconds, since it is counted down with Time.deltaTime.
		m_waitTime = 2f;
	}
	
	public override void SetStartingLocation(Vector3 pos)
	{
		// fly away
		m_age = 100;
		
		transform.localPosition = pos;
		m_state = EState.IDLE;
	}

	protected override void Update()
	{
		if (m_state == EState.DYING) {
			UpdateDying();
			return;
		}
		
		// Only IDLE, ATTACK and LANDING have handlers here; any other state does nothing.
		switch (m_state)
		{
			case EState.IDLE:
				UpdateIdle();
				break;
			
			case EState.ATTACK:
				UpdateAttack();
				break;
			
			case EState.LANDING:
				UpdateLanding();
				break;
				
			default:
				break;
		}
	}
	
	protected override void UpdateIdle()
	{
		// A target whose life has reached zero ends the kamikaze.
		if (m_attackTarget != null && m_attackTarget.Life <= 0) {
			m_attackTarget = null;
			Kill();
			return;
		}
		
		if (m_attackTarget != null)
		{
			Vector3 targetPos = m_attackTarget.transform.localPosition;
			targetPos.y += m_attackTarget.Height;
		
			Vector3 direction = targetPos - transform.localPosition;
			if (m_waitTime > 0f) {
				FaceToDirection(direction, Utils.TimeLinearScale(5f));
				m_waitTime -= Time.deltaTime;
			} else if (direction.sqrMagnitude > 1.5625f){
				FaceToDirection(direction, Utils.TimeLinearScale(5f));
				transform.localPosition += direction * Time.deltaTime * GameContext.Instance.MasterDataModel.AedesKamikazeSpeed;
			} else {
				if (m_attackTarget.CanAttack) {
					m_attackTarget.AttackSpecific(this);
				}
				m_waitTime = 1f;
				m_state = EState.LANDING;
			}
		}
		else
		{
			m_state = EState.IDLE;
		}
	}
	
	protected override void UpdateLanding()
	{
		// Landing also ends, with the kamikaze killed, once m_age is below zero.
		if ((m_attackTarget != null && m_attackTarget.Life <= 0) || m_age < 0) {
			m_attackTarget = null;
			Kill();
			return;
		}

		if (m_attackTarget != null)
		{
			Vector3 targetPos = m_attackTarget.transform.localPosition;
			targetPos.y += m_attackTarget.Height;
			
			Vector3 direction = targetPos - transform.localPosition;
			if (m_waitTime > 0f) {
				FaceToDirection(direction, Utils.TimeLinearScale(5f));
				m_waitTime -= Time.deltaTime;
			} else if (direction.sqrMagnitude > 0.25f) {
				FaceToDirection(direction, Utils.TimeLinearScale(5f));
				transform.localPosition += direction * Time.deltaTime * GameContext.Instance.MasterDataModel.AedesKamikazeSpeed;
			} else {
				m_attackTarget.Sick(m_infectedType);
				m_attackTarget.Hurt();
				Kill();

				// Spawns 1 + m_enhancement / 2 items using integer division, e.g. enhancement 3
				// gives 2.
				for (int i = 0; i < 1 + m_enhancement / 2; ++i) {
					ItemsSpawnerController.Instance.SpawnAedes();
				}
			}
		}
		else
		{
			m_state = EState.IDLE;
		}
	}
	
	protected override void UpdateDying()
	{
		GameObject.Destroy(gameObject);
	}

	public override int Defend {
		get {
			// Example: base 2 and enhancement 3 give (2 + 3) * 5 = 25.
			return (base.Defend + m_enhancement) * 5;
		}
	}
}
