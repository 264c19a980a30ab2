/*
 * Runs a doctor villager that walks the waypoint graph. Once its healing cooldown has run out
 * while it is idle or wandering away from type-1 waypoints, it treats a low-life adult that is an
 * RVO neighbour. Walking sets the RVO agent's preferred velocity and copies the simulated position
 * back to the transform. Cooldown, treatment and hire time are millisecond counters reduced by
 * frame time, and when life or hire time is spent the doctor heads for housing and dies there.
 */
using UnityEngine;
using System.Collections.Generic;
using RVO;

public class Doctor : Villager {
	public const int TYPE_ID = 4;
	static protected int ANIM_TEACH = Animator.StringToHash("Base Layer.Teach");
	
	public static Doctor Spawn(Transform root) {
		GameObject obj = (GameObject) Instantiate(CommonResources.Instance.DoctorPrefab);
		obj.transform.parent = root;
		return obj.GetComponent<Doctor>();
	}
	
	private int m_timeOutBeforeHealing;
	private int m_healingTimeOut;
	private Villager m_patient;
	private int m_hiringTimeOut;
	
	/// <summary>
	/// Base setup runs first, so the type id, education level and timers set here replace any it
	/// assigned.
	/// </summary>
	public override void SetStartingLocation(Waypoint waypoint) {
		base.SetStartingLocation(waypoint);
		m_typeId = TYPE_ID;
		m_timeOutBeforeHealing = GameContext.Instance.MasterDataModel.GetRandomTimeOutBeforeHealing();
		m_educationLevel = 10;
		m_hiringTimeOut = GameContext.Instance.MasterDataModel.GetRandomDoctorHireTime();
	}
	
	override protected void UpdateWander() {
		SetAnimation(ANIM_WALK, false);
		if (m_attackCooldown >= 0) {
			m_attackCooldown -= (int)(Time.deltaTime * 1000);
		}

		if(HasReachWaypoint()) {
			// A spent life or hire time at a type-1 waypoint ends the doctor only once
			// translucency is below 0.1; until then it stays and rechecks each frame.
			if (m_occupyingWaypoint.TypeId == 1 && (m_life <= 0 || m_hiringTimeOut <= 0)) {
				if (m_translucentLevel < 0.1f) {
					State = EState.DYING;
				}
			} else {
				// Integer Random.Range excludes 100, so 0 to 19 gives a 20% chance per arrival to
				// idle.
				if(Random.Range(0, 100) < 20) {
					Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
					State = EState.IDLE;
				} else {
					Waypoint next;
					if (m_life <= 0 || m_hiringTimeOut <= 0) {
						next = m_occupyingWaypoint.GetRandomNeighborPrioritizeHousing(m_lastOccupiedWaypoint);
					} else if (GameContext.Instance.GamePlayModel.Player != null && GameContext.Instance.GamePlayModel.Player.IsTargettingVillager(this)) {
						next = m_occupyingWaypoint.GetRandomNeighborNoHouse(m_lastOccupiedWaypoint);
					} else {
						next = m_occupyingWaypoint.GetRandomNeighbor(m_lastOccupiedWaypoint);
					}
					
					// A null neighbour keeps the reached waypoint as target, so the choice is
					// retried next frame.
					if(next != null) {
						m_lastOccupiedWaypoint = m_occupyingWaypoint;
						m_occupyingWaypoint = next;
					}
				}
			}
		} else {
			Vector3 direction = m_occupyingWaypoint.transform.localPosition - transform.localPosition;
			direction.y = 0;
			
			// Non-type-1 waypoints are approached at a point 0.25 units to the side of the
			// heading: heading (1,0,0) gives tangent (0,0,-1) and aim point waypoint+(0,0,-0.25).
			// Within 0.02 squared units the agent stops.
			if(direction.sqrMagnitude > 0.02f) {
				if(m_occupyingWaypoint.TypeId == 1) {
					direction = direction.normalized;
				} else {
					direction = direction.normalized;
					Vector3 tangential = new Vector3(direction.z, 0, -direction.x);
					
					direction = (m_occupyingWaypoint.transform.localPosition + tangential * 0.25f) - transform.localPosition;
					if (direction.sqrMagnitude > 0.02f) {
						direction = direction.normalized;
					} else {
						direction = Vector3.zero;
					}
				}
			} else {
				direction = Vector3.zero;
			}
			
			
			Simulator.Instance.setAgentPrefVelocity(m_rvoId, direction);
			
			Vector3 newPosition = Simulator.Instance.getAgentPositionUnity3D(m_rvoId);
			
			transform.localPosition = newPosition;
						
			FaceToDirection(Simulator.Instance.getAgentVelocityUnity3D(m_rvoId), Utils.TimeLinearScale(5));
		}
		
		
		// Frame time is truncated to whole milliseconds, so a 0.0167 s frame subtracts 16.
		if (m_timeOutBeforeHealing > 0) {
			m_timeOutBeforeHealing -= (int)(Time.deltaTime * 1000);
		}
		
		if (m_hiringTimeOut > 0) {
			m_hiringTimeOut -= (int)(Time.deltaTime * 1000);
		}
	}
	
	override protected void UpdateHealing() {
		if (m_patient != null && m_patient.Life <= 0) {
			m_patient = null;
		}
		if (m_patient == null) {
			m_state = EState.IDLE;
			return;
		}
		
		SetAnimation(ANIM_TEACH, false);
		
		Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
			
		
		Vector3 dirToOpponent = m_patient.transform.localPosition - transform.localPosition;
		FaceToDirection(dirToOpponent, Utils.TimeLinearScale(5));
		
		m_healingTimeOut -= (int)(Time.deltaTime * 1000);
		if (m_healingTimeOut <= 0) {
			GameObject obj = (GameObject) Instantiate(CommonResources.Instance.HealingEffect);
			obj.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
			obj.transform.localPosition =  m_patient.transform.localPosition;
			obj.GetComponent<HealingEffect>().AttachedPosition = m_patient.transform;
			
			m_patient.Heal();		
			
			// The agent was held still during treatment, so its simulated position is reset to the
			// transform before wandering resumes.
			Simulator.Instance.setAgentPositionUnity3D(m_rvoId, transform.localPosition);
			
			m_state = EState.WANDER;
			m_patient = null;
			
			m_timeOutBeforeHealing = GameContext.Instance.MasterDataModel.GetRandomTimeOutBeforeHealing();
		}
	}
	
	/// <summary>
	/// Accepts only a villager whose life is under MinLifeNeedToHeal and whose Cure agrees; success
	/// restarts the treatment timer, but the patient is recorded only when not already healing.
	/// </summary>
	private bool HealSpecific(Villager other) {
		if (other.Life < GameContext.Instance.MasterDataModel.MinLifeNeedToHeal && other.Cure(this)) {
			m_healingTimeOut = GameContext.Instance.MasterDataModel.HealingTime;
			if (m_state != EState.HEALING) {
				m_state = EState.HEALING;
				m_patient = other;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Matches each RVO neighbour to the adult villager with the same RVO id and stops at the first
	/// one HealSpecific accepts.
	/// </summary>
	override public void HealNearbyVillagersAsDoctor() {
		if (m_timeOutBeforeHealing > 0) {
			return;
		}
		if (!(State == EState.IDLE || State == EState.WANDER)) {
			return;
		}
		if (m_occupyingWaypoint.TypeId != 1) {
			
			foreach(KeyValuePair<float, RVO.Agent> pair in Simulator.Instance.getAgentNeighbors(m_rvoId)) {
				foreach(Villager neighbor in GameContext.Instance.GamePlayModel.Villagers) {
					if (neighbor.TypeId == Adult.TYPE_ID) {
						if (neighbor.RVOId == pair.Value.id_ && HealSpecific(neighbor)) {
							return;
						}
					}
				}
			}
		}
	}
}
