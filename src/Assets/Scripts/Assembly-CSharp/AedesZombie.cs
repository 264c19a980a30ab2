/*
 * Drives a zombie mosquito that wanders between random map points through its RVO agent. On a
 * fixed cooldown it damages the player and drains the age of any male mosquitoes within a
 * horizontal range. Its Update handles only IDLE and DYING, so it never attacks villagers. Dying
 * sinks it as the male does, but it drops no bounty.
 */
using System;
using UnityEngine;

public class AedesZombie : AedesMinion
{
	public GameObject DyingPrefab;

	private GameObject m_dyingEffect;

	private int m_attackCooldown;

	private float m_waitTime;

	public static AedesZombie Spawn(Transform root)
	{
		GameObject obj = UnityEngine.Object.Instantiate(CommonResources.Instance.AedesZombiePrefab) as GameObject;
		obj.transform.parent = root;
		return obj.GetComponent<AedesZombie>();
	}

	/// <summary>
	/// m_desiredLocation is not set here, so the first wander goal is its default zero vector
	/// unless the zombie is already within 0.5 units of it.
	/// </summary>
	public override void SetStartingLocation(Vector3 pos)
	{
		m_age = GameContext.Instance.MasterDataModel.GetRandomAedesZombieAge();
		transform.localPosition = pos;
		m_state = EState.IDLE;
		if (m_rvoId < 0)
		{
			float radius = 0.25f;
			float neighborDist = 1f;
			RVO.Simulator.Instance.setAgentDefaults(neighborDist, 30, 30f, 10f, radius, m_movingSpeed, RVO.Vector2.Zero);
			m_rvoId = RVO.Simulator.Instance.addAgent(transform.localPosition, RVO_MASK);
			RVO.Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		}
	}

	/// <summary>
	/// Handles only DYING and IDLE, and, unlike the base Update, does not wait for a registered RVO
	/// id.
	/// </summary>
	protected override void Update()
	{
		if (m_state == EState.DYING)
		{
			UpdateDying();
		}
		else if (m_state == EState.IDLE)
		{
			UpdateIdle();
		}
	}

	protected override void UpdateIdle()
	{
		if (HasReachDestination())
		{
			m_desiredLocation = GameContext.Instance.GamePlayModel.TileMap.GetRandomPosition();
		}
		else
		{
			Vector3 direction = m_desiredLocation - transform.localPosition;
			direction.y = 0f;
			direction = (direction.sqrMagnitude > 0.02f) ? direction.normalized : Vector3.zero;
			RVO.Simulator.Instance.setAgentPrefVelocity(m_rvoId, direction * m_movingSpeed);
			Vector3 agentPosition = RVO.Simulator.Instance.getAgentPositionUnity3D(m_rvoId);
			agentPosition.y = GameContext.Instance.MasterDataModel.AedesFlyHeight;
			FaceToDirection(RVO.Simulator.Instance.getAgentVelocityUnity3D(m_rvoId), Utils.TimeLinearScale(5f));
			transform.localPosition = Vector3.Lerp(transform.localPosition, agentPosition, Utils.TimeLinearScale(2f));
		}
		// Age and cooldown both fall by the frame's milliseconds; the cooldown starts at 0, so the
		// first idle frame already attacks.
		m_age -= (int)(Time.deltaTime * 1000f);
		m_attackCooldown -= (int)(Time.deltaTime * 1000f);
		if (m_attackCooldown <= 0)
		{
			m_attackCooldown = GameContext.Instance.MasterDataModel.AedesZombieAttackCooldown;
			if (GameContext.Instance.GamePlayModel.Player != null)
			{
				Vector3 localPosition = GameContext.Instance.GamePlayModel.Player.transform.localPosition;
				Vector3 offset = transform.localPosition - localPosition;
				offset.y = 0f;
				// Range checks ignore height and compare squared distances, so the configured
				// range is already squared.
				if (offset.sqrMagnitude < GameContext.Instance.MasterDataModel.AedesZombieSqrAttackRange)
				{
					GameContext.Instance.GamePlayModel.PlayerModel.Life -= GameContext.Instance.MasterDataModel.AedesZombieAttackStrength;
				}
			}
			foreach (AedesMinion aedesMinion in GameContext.Instance.GamePlayModel.AedesMinions)
			{
				// Only AedesMale instances are damaged; other zombies in the list are skipped.
				if (!(aedesMinion is AedesMale))
				{
					continue;
				}
				Vector3 offset = transform.localPosition - aedesMinion.transform.localPosition;
				offset.y = 0f;
				if (offset.sqrMagnitude < GameContext.Instance.MasterDataModel.AedesZombieSqrAttackRange)
				{
					// Lowering Age to 0 or below makes the male report IsDying.
					aedesMinion.Age -= GameContext.Instance.MasterDataModel.AedesZombieAttackStrength;
				}
			}
		}
	}

	protected override void UpdateDying()
	{
		Vector3 localPosition = transform.localPosition;
		localPosition.y += (-2f - localPosition.y) * Utils.TimeLinearScale(2f);
		transform.localPosition = localPosition;
		if (localPosition.y < 0f)
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		if (localPosition.y < 0.3f && !m_dyingEffect)
		{
			var effect = UnityEngine.Object.Instantiate(CommonResources.Instance.GodTouchEffect) as GameObject;
			effect.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
			effect.transform.localPosition = transform.localPosition;
			effect.GetComponent<ExpiringObject>().AddChild(DyingPrefab);
			m_dyingEffect = effect;
		}
	}
}
