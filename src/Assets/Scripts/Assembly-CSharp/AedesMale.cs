/*
 * Drives a male mosquito that wanders between random map points through an RVO crowd agent and
 * homes in on a random villager once its attack timeout expires. It bites living villagers found
 * among its RVO enemy neighbours. AttackNearbyVillagers switches it to ATTACK, and UpdateAttack
 * flies the transform to the victim and hands over to UpdateLanding. After a delay, UpdateLanding
 * applies life leech, infection and damage and returns to IDLE. Dying sinks the body and may drop
 * a bounty item.
 */
using System;
using UnityEngine;

public class AedesMale : AedesMinion
{
	public GameObject DyingPrefab;

	/// <summary>
	/// Milliseconds before the next bite may start; it ticks down in UpdateIdle and is reset by
	/// AttackNearbyVillagers.
	/// </summary>
	private int m_attackTimeOut;

	private int m_landingTimeOut;

	private GameObject m_dyingEffect;

	public static AedesMale Spawn(Transform root)
	{
		GameObject obj = UnityEngine.Object.Instantiate(CommonResources.Instance.AedesMalePrefab) as GameObject;
		obj.transform.parent = root;
		return obj.GetComponent<AedesMale>();
	}

	/// <summary>
	/// The RVO agent is registered only on the first call, while m_rvoId is still -1; the defaults
	/// are set just before addAgent so the new agent takes them.
	/// </summary>
	public override void SetStartingLocation(Vector3 pos)
	{
		transform.localPosition = pos;
		m_desiredLocation = GameContext.Instance.GamePlayModel.TileMap.GetRandomPosition();
		if (m_rvoId < 0)
		{
			float radius = 0.25f;
			float neighborDist = 1f;
			RVO.Simulator.Instance.setAgentDefaults(neighborDist, 30, 30f, 10f, radius, m_movingSpeed, RVO.Vector2.Zero);
			m_rvoId = RVO.Simulator.Instance.addAgent(transform.localPosition, RVO_MASK);
			RVO.Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		}
		m_age = GameContext.Instance.MasterDataModel.GetRandomAedesAge();
		m_infectedType = 0;
	}

	protected override void UpdateIdle()
	{
		if (m_desiredTarget != null && m_desiredTarget.Life <= 0)
		{
			m_desiredTarget = null;
		}
		// While the timeout is positive it loses the frame's milliseconds and the mosquito only
		// wanders; once it reaches zero, a random villager becomes the target.
		if (m_attackTimeOut > 0)
		{
			m_attackTimeOut -= (int)(Time.deltaTime * 1000f);
		}
		if (m_attackTimeOut > 0)
		{
			m_desiredTarget = null;
		}
		if (m_attackTimeOut <= 0 && m_desiredTarget == null)
		{
			m_desiredTarget = GameContext.Instance.GamePlayModel.Villagers[UnityEngine.Random.Range(0, GameContext.Instance.GamePlayModel.Villagers.Count)];
		}
		if (m_desiredTarget != null)
		{
			m_desiredLocation = m_desiredTarget.transform.localPosition;
		}
		if (HasReachDestination())
		{
			m_desiredLocation = GameContext.Instance.GamePlayModel.TileMap.GetRandomPosition();
		}
		else
		{
			Vector3 direction = m_desiredLocation - transform.localPosition;
			direction.y = 0f;
			// Offsets under about 0.14 units (squared 0.02) give zero velocity, so the agent does
			// not jitter at its goal.
			direction = (direction.sqrMagnitude > 0.02f) ? direction.normalized : Vector3.zero;
			RVO.Simulator.Instance.setAgentPrefVelocity(m_rvoId, direction * m_movingSpeed);
			// The simulated position, forced to fly height, is smoothed into the transform, and
			// facing follows the agent's actual velocity rather than the preferred one.
			Vector3 agentPosition = RVO.Simulator.Instance.getAgentPositionUnity3D(m_rvoId);
			agentPosition.y = GameContext.Instance.MasterDataModel.AedesFlyHeight;
			FaceToDirection(RVO.Simulator.Instance.getAgentVelocityUnity3D(m_rvoId), Utils.TimeLinearScale(5f));
			transform.localPosition = Vector3.Lerp(transform.localPosition, agentPosition, Utils.TimeLinearScale(2f));
		}
		// Age is remaining life in milliseconds: at 60 fps about 16 are lost per frame, and
		// IsDying turns true at zero.
		m_age -= (int)(Time.deltaTime * 1000f);
	}

	protected override void UpdateAttack()
	{
		if (m_attackTarget != null && m_attackTarget.Life <= 0)
		{
			m_attackTarget = null;
		}
		// The agent is held still while the transform flies on its own; within 0.5 units of the
		// villager's top (SqrSensorRange 0.25) the mosquito lands.
		RVO.Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		if (m_attackTarget != null)
		{
			Vector3 targetPosition = m_attackTarget.transform.localPosition;
			targetPosition.y += m_attackTarget.Height;
			Vector3 direction = targetPosition - transform.localPosition;
			if (direction.sqrMagnitude > SqrSensorRange)
			{
				FaceToDirection(direction, Utils.TimeLinearScale(5f));
				transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, Utils.TimeLinearScale(5f));
			}
			else
			{
				m_landingTimeOut = GameContext.Instance.MasterDataModel.AedesLandingTimeOut;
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
		if (m_attackTarget != null && m_attackTarget.Life <= 0)
		{
			m_attackTarget = null;
		}
		m_landingTimeOut -= (int)(Time.deltaTime * 1000f);
		RVO.Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		if (m_attackTarget != null)
		{
			Vector3 targetPosition = m_attackTarget.transform.localPosition;
			targetPosition.y += m_attackTarget.Height * 0.75f;
			Vector3 direction = targetPosition - transform.localPosition;
			FaceToDirection(direction, Utils.TimeLinearScale(5f));
			transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, Utils.TimeLinearScale(10f));
			if (m_landingTimeOut <= 0)
			{
				if (!m_attackTarget.IsInTheHouse)
				{
					GameObject fxRoot = UnityEngine.Object.Instantiate(CommonResources.Instance.VillagerAttackEffect) as GameObject;
					fxRoot.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
					fxRoot.GetComponent<ExpiringObject>().AddChild(AttackFX[UnityEngine.Random.Range(0, AttackFX.Length)]);
					Vector3 effectPosition = m_attackTarget.transform.localPosition;
					effectPosition.y += m_attackTarget.Height * 0.6f;
					fxRoot.transform.localPosition = effectPosition;
				}
				GameContext.Instance.GamePlayModel.PlayerModel.AddLife(GameContext.Instance.MasterDataModel.MinionLifeLeech);
				// An uninfected mosquito picks up the villager's infection type; an infected one
				// passes its own type on instead.
				if (m_infectedType == 0)
				{
					m_infectedType = m_attackTarget.InfectedType;
				}
				else
				{
					m_attackTarget.Sick(m_infectedType);
				}
				m_attackTarget.Hurt();
				// Resyncs the RVO agent with the transform, which moved independently during
				// ATTACK and LANDING.
				RVO.Simulator.Instance.setAgentPositionUnity3D(m_rvoId, transform.localPosition);
				m_state = EState.IDLE;
				m_attackTarget = null;
			}
		}
		else
		{
			m_state = EState.IDLE;
		}
	}

	public override void AttackNearbyVillagers()
	{
		// The timeout restarts whenever it has expired, even if no neighbour turns out to be a
		// living villager.
		if (m_attackTimeOut <= 0)
		{
			m_attackTimeOut = GameContext.Instance.MasterDataModel.AedesAttackTimeOut;
			foreach (RVO.Agent neighbor in RVO.Simulator.Instance.getAgentEnemyNeighbors(m_rvoId))
			{
				foreach (Villager villager in GameContext.Instance.GamePlayModel.Villagers)
				{
					if (villager.Life > 0 && villager.RVOId == neighbor.id_)
					{
						m_desiredLocation = GameContext.Instance.GamePlayModel.TileMap.GetRandomPosition();
						m_desiredTarget = null;
						m_state = EState.ATTACK;
						m_attackTarget = villager;
						// The break leaves only the villager loop, so a later matching neighbour
						// replaces the chosen target.
						break;
					}
				}
			}
		}
	}

	protected override void UpdateDying()
	{
		Vector3 localPosition = transform.localPosition;
		// Height eases toward -2: y = 1 with a frame factor of 0.1 becomes 1 + (-3 × 0.1) = 0.7.
		// Falling below 0 destroys the object, so the effect spawns once, while y is between 0 and
		// 0.3.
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
			// A bounty item goes on the terrain below only if a scientist exists and fewer than
			// the maximum bounty items are in the scene. A complete NavMesh path must also reach
			// it from the player scientist, or from the other scientist when there is no player
			// scientist.
			if (GameContext.Instance.GamePlayModel.Scientist != null || GameContext.Instance.GamePlayModel.PlayerScientist != null)
			{
				localPosition = transform.localPosition;
				localPosition.y = GameContext.Instance.GamePlayModel.TileMap.SampleTerrainHeight(localPosition);
				AedesBountyItem[] bountyItems = (AedesBountyItem[])UnityEngine.Object.FindObjectsOfType(typeof(AedesBountyItem));
				if (bountyItems.Length < GameContext.Instance.MasterDataModel.MaxAedesBountyItems)
				{
					NavMeshPath path = new NavMeshPath();
					NavMesh.CalculatePath((GameContext.Instance.GamePlayModel.PlayerScientist == null) ? GameContext.Instance.GamePlayModel.Scientist.transform.localPosition : GameContext.Instance.GamePlayModel.PlayerScientist.transform.localPosition, localPosition, -1, path);
					if (path.status == NavMeshPathStatus.PathComplete)
					{
						GameObject bountyItem = UnityEngine.Object.Instantiate(CommonResources.Instance.AedesBountyItem) as GameObject;
						bountyItem.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
						bountyItem.transform.localPosition = localPosition;
						GameContext.Instance.GamePlayModel.AedesBountyItems.Add(bountyItem.GetComponent<AedesBountyItem>());
					}
				}
			}
		}
	}
}
