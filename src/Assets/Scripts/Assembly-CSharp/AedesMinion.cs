/*
 * Base for mosquito enemies: it holds the state, RVO agent id, speed and age, and Update
 * dispatches to the virtual per-state methods that subclasses override. Age is milliseconds of
 * remaining life and doubles as health, since hits subtract from it. Nothing but DYING runs until
 * SetStartingLocation has registered an RVO agent.
 */
using UnityEngine;

public class AedesMinion : MonoBehaviour
{
	protected enum EState
	{
		IDLE = 0,
		ATTACK = 1,
		LANDING = 2,
		DYING = 3
	}

	public GameObject[] AttackFX;

	/// <summary>
	/// Mask passed to addAgent when a subclass registers its agent.
	/// </summary>
	public const int RVO_MASK = 2;

	protected int m_rvoId = -1;

	protected float m_movingSpeed = 2f;

	protected int m_age;

	protected int m_infectedType;

	protected EState m_state;

	protected Villager m_attackTarget;

	protected Vector3 m_desiredLocation;

	protected Villager m_desiredTarget;

	public int RVOId
	{
		get
		{
			return m_rvoId;
		}
	}

	public int Age
	{
		get
		{
			return m_age;
		}
		set
		{
			m_age = value;
		}
	}

	public bool IsDying
	{
		get
		{
			return m_age <= 0;
		}
	}

	public float SqrSensorRange
	{
		get
		{
			return 0.25f;
		}
	}

	public int InfectedType
	{
		get
		{
			return m_infectedType;
		}
		set
		{
			m_infectedType = value;
		}
	}

	public virtual int Defend
	{
		get
		{
			return 0;
		}
	}

	public virtual void SetStartingLocation(Vector3 pos)
	{
	}

	public virtual void Kill()
	{
		if (m_rvoId >= 0)
		{
			RVO.Simulator.Instance.setAgentActive(m_rvoId, false);
		}
		m_state = EState.DYING;
	}

	protected virtual void Update()
	{
		if (m_state == EState.DYING)
		{
			UpdateDying();
			return;
		}
		if (m_rvoId < 0)
		{
			return;
		}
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
		}
		// Speed is restored to 2 after every frame, so a slowdown from Ensnared lasts only until
		// the next Update unless it is applied again.
		m_movingSpeed = 2f;
	}

	protected virtual void UpdateDying()
	{
	}

	protected virtual void UpdateIdle()
	{
	}

	protected virtual void UpdateAttack()
	{
	}

	protected virtual void UpdateLanding()
	{
	}

	public bool HasReachDestination()
	{
		Vector3 v = m_desiredLocation - transform.localPosition;
		v.y = 0f;
		return v.sqrMagnitude < 0.25f;
	}

	protected void FaceTo(float rot, float speed)
	{
		Quaternion localRotation = transform.localRotation;
		Vector3 eulerAngles = localRotation.eulerAngles;
		// Turns by the fraction speed of the shortest signed angle to rot, so larger factors turn
		// faster.
		eulerAngles.y += Utils.shortestAngle(eulerAngles.y, rot) * speed;
		localRotation.eulerAngles = eulerAngles;
		transform.localRotation = localRotation;
	}

	public void FaceToDirection(Vector3 direction, float speed)
	{
		// Atan2(x, z) measures yaw from +z toward +x: direction (1, 0, 0) gives 90 degrees.
		FaceTo(Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, speed);
	}

	public void TakeHit(Villager attacker)
	{
		m_age -= attacker.AttackDamage;
	}

	public void Ensnared()
	{
		// Each call removes a frame-scaled share of the current speed.
		m_movingSpeed += -m_movingSpeed * Utils.TimeLinearScale(GameContext.Instance.MasterDataModel.CurtainEffectiveness);
	}

	public void TakeHit(int damage)
	{
		m_age -= damage;
	}

	public virtual void AttackNearbyVillagers()
	{
	}
}
