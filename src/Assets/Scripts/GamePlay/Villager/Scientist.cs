/*
 * A villager that wanders the waypoint graph and, after reaching a waypoint, may path over the nav
 * mesh to a random bounty item (COLLECT_BOUNTY). A call to Collect switches it to GET_BOUNTY.
 * UpdateGetBounty waits for the collect animation, then destroys the item and paths to a random
 * university (RETURN_BOUNTY). There, UpdateReturnBounty hands over the item and goes back to
 * WANDER. Both trips share FollowNavigationPath, which uses m_navigationPathIndex and m_prevPos to
 * advance through the path corners.
 */
using UnityEngine;

public class Scientist : Villager
{
	public		const int		TYPE_ID = 5;
	
	protected	static	int		ANIM_TEACH = Animator.StringToHash("Base Layer.Teach");
	protected	static	int		ANIM_GET_BOUNTY = Animator.StringToHash("Base Layer.Collect");
	
	private		NavMeshPath		m_navigationPath;
	private		int				m_navigationPathIndex;
	private		Vector3			m_prevPos;
	
	private		AedesBountyItem	m_bountyItem;
	
	public static Scientist Spawn(Transform root)
	{
		GameObject go = (GameObject)Instantiate(CommonResources.Instance.ScientistPrefab);
		go.transform.parent = root;

		return go.GetComponent<Scientist>();
	}

	public override void	SetStartingLocation(Waypoint waypoint)
	{
		base.SetStartingLocation(waypoint);
		
		m_typeId = TYPE_ID;
		m_educationLevel = 10;
		m_bountyItem = null;
		m_movingSpeed = 5.0f;
		
		m_prevPos = transform.localPosition;
	}

	protected override void UpdateWander()
	{
		SetAnimation(ANIM_WALK);

		if (m_attackCooldown >= 0)
		{
			// Cooldown is kept in whole milliseconds; a 0.0167 s frame subtracts 16.
			m_attackCooldown -= (int)(Time.deltaTime * 1000.0f);
		}
		
		if (HasReachWaypoint() == true)
		{
			if (m_occupyingWaypoint.TypeId == 1 && m_life <= 0)
			{
				if (m_translucentLevel < 0.1f)
				{
					State = EState.DYING;
				}
			}
			else 
			{
				if (UnityEngine.Random.Range(0, 100) < 20)
				{
					RVO.Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
					State = EState.IDLE;
				}
				else 
				{
					Waypoint nextWaypoint;

					if (m_life <= 0)
					{
						nextWaypoint = m_occupyingWaypoint.GetRandomNeighborPrioritizeHousing(m_lastOccupiedWaypoint);
					}
					else 
					{
						nextWaypoint = m_occupyingWaypoint.GetRandomNeighborNoHouse(m_lastOccupiedWaypoint);
					}

					if (nextWaypoint != null)
					{
						m_lastOccupiedWaypoint = m_occupyingWaypoint;
						m_occupyingWaypoint = nextWaypoint;
					}
				}

				// This runs after the 20% idle roll, and m_state is written directly. A complete
				// path here therefore overrides an IDLE just chosen with COLLECT_BOUNTY. An
				// incomplete path leaves the state unchanged.
				if (GameContext.Instance.GamePlayModel.AedesBountyItems.Count > 0)
				{
					AedesBountyItem bountyItem = GameContext.Instance.GamePlayModel.AedesBountyItems[Random.Range(0, GameContext.Instance.GamePlayModel.AedesBountyItems.Count)];
					m_navigationPathIndex = 0;
					m_prevPos = Vector3.one * float.MaxValue; // no step on this path yet
					m_navigationPath = new NavMeshPath();
					NavMesh.CalculatePath(transform.localPosition, bountyItem.transform.localPosition, -1, m_navigationPath);
					if (m_navigationPath.status != NavMeshPathStatus.PathComplete)
					{
						m_navigationPath = null;
					}
					else 
					{
						m_state = EState.COLLECT_BOUNTY;
					}
				}
			}
		}
		else 
		{
			Vector3 v = m_occupyingWaypoint.transform.localPosition - transform.localPosition;
			v.y = 0.0f;
			
			// 0.02 squared is a radius of about 0.14 units. Inside it, the agent gets no preferred
			// velocity.
			if (v.sqrMagnitude > 0.02f)
			{
				if (m_occupyingWaypoint.TypeId == 1)
				{
					v = v.normalized;
				}
				else 
				{
					v = v.normalized;
					// Perpendicular to the approach on the ground plane. Approaching along +z,
					// v=(0,0,1) gives dir=(1,0,0), so the agent aims 0.25 units along +x from the
					// waypoint rather than at its centre.
					Vector3 dir = new Vector3(v.z, 0.0f, -v.x);
					v = m_occupyingWaypoint.transform.localPosition + dir * 0.25f - transform.localPosition;
					v = (v.sqrMagnitude > 0.02f) ? v.normalized : Vector3.zero;
				}
			}
			else 
			{
				v = Vector3.zero;
			}

			RVO.Simulator.Instance.setAgentPrefVelocity(m_rvoId, v);
			Vector3 pos = RVO.Simulator.Instance.getAgentPositionUnity3D(m_rvoId);
			transform.localPosition = pos;

			FaceToDirection(RVO.Simulator.Instance.getAgentVelocityUnity3D(m_rvoId), Utils.TimeLinearScale(5.0f));
		}
	}

	protected override void UpdateCollectBounty()
	{
		SetAnimation(ANIM_WALK);
		// Preferred velocity is zeroed first. FollowNavigationPath sets it again only on frames
		// where it steers toward a corner, so frames that just advance the index or clear the path
		// give no push.
		RVO.Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		if (m_navigationPath == null)
		{
			m_state = EState.WANDER;
		}
		else 
		{
			FollowNavigationPath();
		}
	}

	protected override void UpdateReturnBounty()
	{
		SetAnimation(ANIM_WALK);

		RVO.Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		if (m_navigationPath == null)
		{
			// The path is null both after every corner was reached and when the route to the
			// university was not complete. In either case, delivery happens from the current
			// position, after the RVO agent is moved to match the transform.
			RVO.Simulator.Instance.setAgentPositionUnity3D(m_rvoId, transform.localPosition);
			// This explicit cast throws if the waypoint is not a University. ReturnToUniversity
			// set it from GetRandomUniversity.
			University	university = (University)m_occupyingWaypoint;
			university.CollectAedesBountyItem(6);
			m_state = EState.WANDER;
		}
		else 
		{
			FollowNavigationPath();
		}
	}

	protected void FollowNavigationPath()
	{
		// Requires a non-null path; both callers check this. Running past the last corner nulls
		// the path, which the calling state treats as arrival.
		if (m_navigationPathIndex >= m_navigationPath.corners.Length)
		{
			m_navigationPath = null;
		}
		else 
		{
			Vector3 dir = m_navigationPath.corners[m_navigationPathIndex];
			Vector3 vDir = dir - transform.localPosition;

			// A corner counts as reached within about 0.16 units. Height is not zeroed here, so a
			// vertical gap counts too.
			if (vDir.sqrMagnitude < 0.025f)
			{
				m_navigationPathIndex++;
			}
			else 
			{
				vDir = vDir.normalized;
				RVO.Simulator.Instance.setAgentPrefVelocity(m_rvoId, vDir * m_movingSpeed);
				
				Vector3 v = RVO.Simulator.Instance.getAgentPositionUnity3D(m_rvoId);

				// m_prevPos starts at float.MaxValue for each new path, so the first step never
				// matches. After that, an RVO position exactly equal to the previous frame's is
				// treated as stuck. The index jumps to the end, and the next call clears the path.
				if (v != m_prevPos)
				{
					transform.localPosition = v;
					
					FaceToDirection(RVO.Simulator.Instance.getAgentVelocityUnity3D(m_rvoId), Utils.TimeLinearScale(5.0f));
				}
				else 
				{
					m_navigationPathIndex = m_navigationPath.corners.Length;
				}
				
				m_prevPos = v;
			}
		}
	}

	public void		Collect(AedesBountyItem item)
	{
		// A second item is ignored while one is held or while returning to a university.
		if (m_bountyItem == null && m_state != EState.RETURN_BOUNTY)
		{
			m_bountyItem = item;
			m_bountyItem.TimeOut = GameContext.Instance.MasterDataModel.AedesBountyItemTime;
			m_state = EState.GET_BOUNTY;
		}
	}

	protected override void UpdateGetBounty()
	{
		SetAnimation(ANIM_GET_BOUNTY);
		
		// Reset to the full master-data time on every frame the collect animation plays.
		m_bountyItem.TimeOut = GameContext.Instance.MasterDataModel.AedesBountyItemTime;

		AnimatorStateInfo animInfo = m_animator.GetCurrentAnimatorStateInfo(0);
		
		// nameHash is compared with the full-path hash of "Base Layer.Collect". A normalizedTime
		// of 1 or more means one full play has finished.
		if (animInfo.nameHash == ANIM_GET_BOUNTY && animInfo.normalizedTime >= 1.0f)
		{
			GameContext.Instance.GamePlayModel.AedesBountyItems.Remove(m_bountyItem);
			Destroy(m_bountyItem.gameObject);
			m_bountyItem = null;
			
			ReturnToUniversity();
		}
	}
	
	protected void ReturnToUniversity()
	{
		RVO.Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		RVO.Simulator.Instance.setAgentPositionUnity3D(m_rvoId, transform.localPosition);

		m_occupyingWaypoint = GameContext.Instance.GamePlayModel.TileMap.GetRandomUniversity();
		m_navigationPathIndex = 0;
		m_prevPos = Vector3.one * float.MaxValue; // no step on this path yet
		m_navigationPath = new NavMeshPath();
		NavMesh.CalculatePath(transform.localPosition, m_occupyingWaypoint.transform.localPosition, -1, m_navigationPath);
		if (m_navigationPath.status != NavMeshPathStatus.PathComplete)
		{
			m_navigationPath = null;
		}

		// Set even when no complete path was found. The null path then makes UpdateReturnBounty
		// deliver on its next call.
		m_state = EState.RETURN_BOUNTY;
	}
}
