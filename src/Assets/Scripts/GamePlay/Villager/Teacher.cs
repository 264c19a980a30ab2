/*
 * A villager that wanders the waypoint graph and, while wandering, counts down a random delay
 * before it may teach. Once the delay is spent, each call to PreachNearbyVillagersAsTeacher offers
 * a lesson to Adult villagers that are RVO neighbors. The first adult whose Learn succeeds becomes
 * the student and switches the teacher to TEACHING. UpdateTeaching then faces the student until
 * the teaching timer runs out. It calls GainEducation, draws a new random delay and returns to
 * WANDER.
 */
using UnityEngine;
using System.Collections.Generic;

public class Teacher : Villager
{
	public		const int		TYPE_ID = 2;

	protected	static	int		ANIM_TEACH = Animator.StringToHash("Base Layer.Teach");

	private		int				m_timeOutBeforeTeaching;
	private		int				m_teachingTimeOut;
	private		Villager		m_student;

	public static Teacher Spawn(Transform root)
	{
		GameObject go = (GameObject)Instantiate(CommonResources.Instance.TeacherPrefab);
		go.transform.parent = root;
		return go.GetComponent<Teacher>();
	}

	public override void	SetStartingLocation(Waypoint waypoint)
	{
		base.SetStartingLocation(waypoint);
		
		m_typeId = TYPE_ID;
		m_timeOutBeforeTeaching = GameContext.Instance.MasterDataModel.GetRandomTimeOutBeforeTeaching();
		m_educationLevel = 10;
	}

	protected override void UpdateWander()
	{
		SetAnimation(ANIM_WALK);

		if (m_attackCooldown >= 0)
		{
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
			else if (UnityEngine.Random.Range(0, 100) < 20)
			{
				RVO.Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
				State = EState.IDLE;
			}
			else 
			{
				Waypoint nextWaypoint;

				// Dead teachers head toward housing. One the player is targeting avoids houses.
				// Otherwise, any neighbor except the last waypoint may be chosen.
				if (m_life <= 0)
				{
					nextWaypoint = m_occupyingWaypoint.GetRandomNeighborPrioritizeHousing(m_lastOccupiedWaypoint);
				}
				else if (GameContext.Instance.GamePlayModel.Player != null && GameContext.Instance.GamePlayModel.Player.IsTargettingVillager(this))
				{
					nextWaypoint = m_occupyingWaypoint.GetRandomNeighborNoHouse(m_lastOccupiedWaypoint);
				}
				else
				{
					nextWaypoint = m_occupyingWaypoint.GetRandomNeighbor(m_lastOccupiedWaypoint);
				}
				if (nextWaypoint != null)
				{
					m_lastOccupiedWaypoint = m_occupyingWaypoint;
					m_occupyingWaypoint = nextWaypoint;
				}
			}
		}
		else 
		{
			Vector3 v = m_occupyingWaypoint.transform.localPosition - transform.localPosition;
			v.y = 0.0f;
			
			if (v.sqrMagnitude > 0.02f)
			{
				if (m_occupyingWaypoint.TypeId == 1)
				{
					v = v.normalized;
				}
				else 
				{
					v = v.normalized;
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
		
		// The delay only counts down inside UpdateWander, in milliseconds, and stops at or just
		// below zero.
		if (m_timeOutBeforeTeaching > 0)
		{
			m_timeOutBeforeTeaching -= (int)(Time.deltaTime * 1000.0f);
		}
	}
	
	protected override void UpdateTeaching()
	{
		// A student whose life has reached zero ends the lesson without education, and the teacher
		// goes back to IDLE.
		if (m_student != null && m_student.Life <= 0)
		{
			m_student = null;
		}

		if (m_student == null)
		{
			m_state = EState.IDLE;
		}
		else 
		{
			SetAnimation(ANIM_TEACH);
			RVO.Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
			
			Vector3	vToTarget = m_student.transform.localPosition - transform.localPosition;
			
			FaceToDirection(vToTarget, Utils.TimeLinearScale(5.0f));

			// With a TeachingTime of 3000 and 16 ms subtracted per frame, the lesson lasts 188
			// frames.
			m_teachingTimeOut -= (int)(UnityEngine.Time.deltaTime * 1000.0f);
			if (m_teachingTimeOut <= 0)
			{
				m_student.GainEducation();
				RVO.Simulator.Instance.setAgentPositionUnity3D(m_rvoId, transform.localPosition);
				m_state = EState.WANDER;
				m_student = null;
				m_timeOutBeforeTeaching = GameContext.Instance.MasterDataModel.GetRandomTimeOutBeforeTeaching();
			}
		}
	}
	
	private bool PreachSpecific(Villager other)
	{
		if (other.Learn(this) == true)
		{
			// Each successful Learn restarts the teaching timer. While already TEACHING, another
			// adult who learns lengthens the lesson, but m_student stays the first one.
			m_teachingTimeOut = GameContext.Instance.MasterDataModel.TeachingTime;
			if (m_state != EState.TEACHING)
			{
				m_state = EState.TEACHING;
				m_student = other;
			}
			
			return true;
		}
		
		return false;
	}
	
	public override void	PreachNearbyVillagersAsTeacher()
	{
		// The delay stays at or below zero until a lesson ends. During TEACHING, further neighbors
		// can therefore keep being preached.
		if (m_timeOutBeforeTeaching <= 0)
		{
			if (State == EState.IDLE || State == EState.WANDER || State == EState.TEACHING)
			{
				// Teaching is skipped while the current waypoint is of type 1.
				if (m_occupyingWaypoint.TypeId != 1)
				{
					// For every RVO neighbor, every villager is scanned to find the one with that
					// agent id. Several adults can be preached in a single call.
					foreach (KeyValuePair<float, RVO.Agent> item in RVO.Simulator.Instance.getAgentNeighbors(m_rvoId))
					{
						foreach (Villager villager in GameContext.Instance.GamePlayModel.Villagers)
						{
							if (villager.TypeId == Adult.TYPE_ID && villager.RVOId == item.Value.id_)
							{
								PreachSpecific(villager);
							}
						}
					}
				}
			}
		}
	}
}
