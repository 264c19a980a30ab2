/*
 * Drives an exterminator villager that alternates between walking the waypoint graph and flying.
 * While walking, a player within the aware range makes it stop and turn toward the player;
 * otherwise it steers through the RVO simulator. A take-off countdown, running only while hire
 * time remains, switches it to FLYUP, which rises to cruising height. FLYING then roams random map
 * positions for a random time, and LANDING flies back over its waypoint and descends before
 * wandering again. LateUpdate aims the spraying hand and keeps the pesticide spray in step with
 * state and waypoint, while the Update override handles infection, state dispatch and terrain
 * snapping.
 */
using UnityEngine;
using RVO;

public class Exterminator : Villager {
	public const int TYPE_ID = 3;
	
	public static Exterminator Spawn(Transform root) {
		GameObject obj = (GameObject) Instantiate(CommonResources.Instance.ExterminatorPrefab);
		obj.transform.parent = root;
		return obj.GetComponent<Exterminator>();
	}
	
	public GameObject SprayPrefab;
	public Transform SprayingHand;
	public Transform Shadow;
	public GameObject FireBurstPrefab;
	public GameObject FireBurst1;
	public GameObject FireBurst2;
	
	
	private int m_hiringTimeOut;
	private PesticideSpray m_pesticideSpray;
	private bool m_isFacingPlayer;
	private int m_timeToFlying;
	private int m_flyingTimeOut;
	/// <summary>
	/// Only x and z matter, because its height is overwritten with the current height each flying
	/// frame.
	/// </summary>
	private Vector3 m_randomFlyDestination;
	
	/// <summary>
	/// Base setup runs first so the values set here win. Both burst holders start hidden, and each
	/// gets its own FireBurstPrefab instance 0.2 units below it; they are shown only while
	/// airborne.
	/// </summary>
	public override void SetStartingLocation(Waypoint waypoint) {
		base.SetStartingLocation(waypoint);
		m_typeId = TYPE_ID;
		m_hiringTimeOut = GameContext.Instance.MasterDataModel.GetRandomExterminatorHireTime();
		m_educationLevel = 1;
		m_isFacingPlayer = false;
		m_timeToFlying = GameContext.Instance.MasterDataModel.GetRandomExterminatorTimeBeforeFlying();
		FireBurst1.SetActive(false);
		FireBurst2.SetActive(false);
		GameObject burst = (GameObject) Instantiate(FireBurstPrefab);
		burst.transform.parent = FireBurst1.transform;
		burst.transform.localPosition = new Vector3(0, -.2f, 0);
		burst = (GameObject) Instantiate(FireBurstPrefab);
		burst.transform.parent= FireBurst2.transform;
		burst.transform.localPosition = new Vector3(0, -.2f, 0);
	}
	
	override protected void UpdateWander() {
		m_isFacingPlayer = false;
		SetAnimation(ANIM_WALK, false);
		int timeDelta = (int) (Time.deltaTime * 1000);
		if (m_attackCooldown > 0) {
			m_attackCooldown -= timeDelta;
		}
		if(HasReachWaypoint()) {
			// A spent life or hire time at a type-1 waypoint ends the exterminator once
			// translucency is below 0.1, removing its spray at once.
			if (m_occupyingWaypoint.TypeId == 1 && (m_life <= 0 || m_hiringTimeOut <= 0)) {
				if (m_translucentLevel < 0.1f) {
					State = EState.DYING;
					if (m_pesticideSpray != null) {
						Destroy(m_pesticideSpray.gameObject);
						m_pesticideSpray = null;
					}
				}
			} else {
				if(Random.Range(0, 100) < 20) {
					Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
					State = EState.IDLE;
					if (m_pesticideSpray != null) {
						Destroy(m_pesticideSpray.gameObject);
						m_pesticideSpray = null;
					}
				} else {
					Waypoint next;
					if (m_life <= 0 || m_hiringTimeOut <= 0) {
						next = m_occupyingWaypoint.GetRandomNeighborPrioritizeHousing(m_lastOccupiedWaypoint);
					} else {
						next = m_occupyingWaypoint.GetRandomNeighborNoHouse(m_lastOccupiedWaypoint);
					}

					if(next != null) {
						m_lastOccupiedWaypoint = m_occupyingWaypoint;
						m_occupyingWaypoint = next;
					}
				}
			}
		} else {
			bool handled = false;
			//Search for aggro target
			if (GameContext.Instance.GamePlayModel.Player != null) {
				Vector3 direction = GameContext.Instance.GamePlayModel.Player.transform.localPosition - transform.localPosition;
				direction.y = 0;
				float sqrMagnitude = direction.sqrMagnitude;
				// A player strictly inside the squared aware range, and not at the exact same
				// spot, halts the agent, resyncs its simulated position and turns it toward the
				// player at rate 2; m_isFacingPlayer lets LateUpdate aim the hand.
				if (sqrMagnitude > 0 && sqrMagnitude < GameContext.Instance.MasterDataModel.SqrExterminatorAwareRange) {
					Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
					Simulator.Instance.setAgentPositionUnity3D(m_rvoId, transform.localPosition);
					FaceToDirection(direction.normalized, Utils.TimeLinearScale(2));
					m_isFacingPlayer = true;
					handled = true;
				}
			}
			if (!handled) {
				Vector3 direction = m_occupyingWaypoint.transform.localPosition - transform.localPosition;
				direction.y = 0;
				
				// Non-type-1 waypoints are approached 0.25 units to the side of the heading, and
				// steering stops within 0.02 squared units.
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
		}
		
		// The take-off countdown only runs while hire time remains, so an exterminator whose hire
		// has expired never takes off again. At zero the bursts are shown and the state becomes
		// FLYUP.
		if (m_hiringTimeOut > 0) {
			m_hiringTimeOut -= timeDelta;
			if (m_timeToFlying > 0) {
				m_timeToFlying -= timeDelta;
			} else {
				FireBurst1.SetActive(true);
				FireBurst2.SetActive(true);
				m_state = EState.FLYUP;
			}
		}
	}
	
	/// <summary>
	/// Rises 10 units per second with the agent held still. It switches to FLYING when the fly-up
	/// animation has played once or the height reaches AedesFlyHeight minus 0.75, whichever comes
	/// first.
	/// </summary>
	protected void UpdateFlyUp() {
		SetAnimation(ANIM_FLYUP, false);
		Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		
		AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
		if (info.nameHash == ANIM_FLYUP && info.normalizedTime >= 1f) {
			m_randomFlyDestination = GameContext.Instance.GamePlayModel.TileMap.GetRandomPosition();
			m_state = EState.FLYING;
		}
		
		Vector3 position = transform.localPosition;
		position.y += Time.deltaTime * 10f;
		if (position.y >= GameContext.Instance.MasterDataModel.AedesFlyHeight - 0.75f) {
			m_randomFlyDestination = GameContext.Instance.GamePlayModel.TileMap.GetRandomPosition();
			m_state = EState.FLYING;
		}
		transform.localPosition = position;
		// The flight duration is rolled here so that either exit above starts a timed flight.
		if (m_state == EState.FLYING) {
			m_flyingTimeOut = GameContext.Instance.MasterDataModel.GetRandomExterminatorFlyingTime();
		}
	}
	
	protected void UpdateFlying() {
		m_isFacingPlayer = false;
		SetAnimation(ANIM_ATTACKHIGH, false);
		Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		Vector3 position = transform.localPosition;
		// Keeps climbing if FLYUP ended by animation before reaching cruising height.
		if (position.y < GameContext.Instance.MasterDataModel.AedesFlyHeight - 0.75f) {
			position.y += Time.deltaTime * 10;
		}
		
		bool handled = false;
		//Search for aggro target
		if (GameContext.Instance.GamePlayModel.Player != null) {
			Vector3 direction = GameContext.Instance.GamePlayModel.Player.transform.localPosition - transform.localPosition;
			direction.y = 0;
			float sqrMagnitude = direction.sqrMagnitude;
			if (sqrMagnitude > 0 && sqrMagnitude < GameContext.Instance.MasterDataModel.SqrExterminatorAwareRange) {
				Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
				Simulator.Instance.setAgentPositionUnity3D(m_rvoId, transform.localPosition);
				FaceToDirection(direction.normalized, Utils.TimeLinearScale(2));
				m_isFacingPlayer = true;
				handled = true;
			}
		}
		
		if (!handled) {
			// Matching heights makes the distance horizontal. Within 2 units (4 squared) a new
			// random position is chosen, but this frame still moves 2 units per second toward the
			// old one.
			m_randomFlyDestination.y = position.y;
			Vector3 direction = m_randomFlyDestination - position;
			float distance = direction.sqrMagnitude;
			if (distance < (2*2)) {
				m_randomFlyDestination = GameContext.Instance.GamePlayModel.TileMap.GetRandomPosition();
			}
			if (direction.sqrMagnitude > 0)
				direction = direction.normalized;
			position += direction * 2 * Time.deltaTime;
			FaceToDirection(direction, Utils.TimeLinearScale(5));
		}
		
		transform.localPosition = position;
		
		int timeDelta = (int) (Time.deltaTime * 1000);
		// With hire time spent the flight timer is forced to 0, so the decrement below starts
		// LANDING in this same frame.
		if (m_hiringTimeOut > 0) {
			m_hiringTimeOut -= timeDelta;
		} else {
			m_flyingTimeOut = 0;
		}
		
		m_flyingTimeOut -= timeDelta;
		if (m_flyingTimeOut <= 0) {
			// Landing needs a waypoint, so a random one is taken when none is held.
			if (m_occupyingWaypoint == null) {
				m_occupyingWaypoint = GameContext.Instance.GamePlayModel.TileMap.GetRandomWaypoint();
			}
			m_state = EState.LANDING;
		}
	}
	
	/// <summary>
	/// Flies horizontally at 2 units per second until within 2 units of the waypoint, then sinks 10
	/// units per second to the sampled terrain height. There it moves the RVO agent to the
	/// transform, rerolls the take-off countdown, hides the bursts and returns to WANDER.
	/// </summary>
	protected void UpdateLanding() {
		SetAnimation(ANIM_ATTACKHIGH, false);
		Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		Vector3 position = transform.localPosition;
		Vector3 destination = m_occupyingWaypoint.transform.localPosition;
		destination.y = position.y;
		Vector3 direction = destination - position;
		float sqrMagnitude = direction.sqrMagnitude;
		if (sqrMagnitude < (2*2)) {
			if (position.y > GameContext.Instance.GamePlayModel.TileMap.SampleTerrainHeight(position)) {
				position.y -= Time.deltaTime*10;
			} else {
				Simulator.Instance.setAgentPositionUnity3D(m_rvoId, transform.localPosition);
				m_timeToFlying = GameContext.Instance.MasterDataModel.GetRandomExterminatorTimeBeforeFlying();
				m_state = EState.WANDER;
				FireBurst1.SetActive(false);
				FireBurst2.SetActive(false);
			}
		} else {
			if (sqrMagnitude > 0)
				direction = direction.normalized;
			position += direction * 2 * Time.deltaTime;
			FaceToDirection(direction, Utils.TimeLinearScale(5));
		}
		transform.localPosition = position;
	}
	
	/// <summary>
	/// LateUpdate runs after animation is applied, so these rotations override the animated hand
	/// pose. Facing a player, the hand pitches toward the player with integer jitter of -5 to 4
	/// degrees and keeps its current yaw; otherwise it eases to a rest pose that is level while
	/// flying.
	/// </summary>
	void LateUpdate() {
		if ((m_state == EState.WANDER || m_state == EState.FLYING) && m_isFacingPlayer && GameContext.Instance.GamePlayModel.Player != null) {
			Vector3 direction = GameContext.Instance.GamePlayModel.Player.transform.position - SprayingHand.transform.position;
			Vector3 rotation = Quaternion.LookRotation(direction).eulerAngles;
			Quaternion current = SprayingHand.transform.rotation;
			Vector3 currentRotation = current.eulerAngles;
			Quaternion target = Quaternion.Euler(rotation.x + Random.Range(-5, 5), 
			                                     currentRotation.y + Random.Range(-5, 5), 0);
			
			SprayingHand.transform.rotation = Quaternion.Slerp(current, target, Utils.TimeLinearScale(5));
			
		} else {
			Quaternion current = SprayingHand.transform.localRotation;
			Quaternion target;
			if (m_state != EState.FLYING) {
				target = Quaternion.Euler(-30 + Random.Range(-5, 5), -90 + Random.Range(-5, 5), 0);
			} else {
				target = Quaternion.Euler(0, -90 + Random.Range(-5, 5), 0);
			}
			SprayingHand.transform.localRotation = Quaternion.Slerp(current, target, Utils.TimeLinearScale(5));
		}
		
		// The spray exists only in WANDER or FLYING away from type-1 waypoints. It is created
		// under the hand with FixedRotation off and this exterminator as Sprayer, and destroyed as
		// soon as either condition fails.
		if (m_pesticideSpray == null) {
			if (m_occupyingWaypoint.TypeId != 1) {
				if (m_state == EState.WANDER || m_state == EState.FLYING) {
					GameObject obj = (GameObject) Instantiate(SprayPrefab);
					obj.transform.parent = SprayingHand;
					obj.transform.localPosition = Vector3.zero;
					obj.transform.localRotation = Quaternion.identity;
					m_pesticideSpray = obj.GetComponent<PesticideSpray>();
					m_pesticideSpray.FixedRotation = false;
					m_pesticideSpray.Sprayer = this;
				}
			}
		} else {
			if (m_occupyingWaypoint.TypeId == 1 || (m_state != EState.WANDER && m_state != EState.FLYING)) {
				Destroy(m_pesticideSpray.gameObject);
				m_pesticideSpray = null;
			}
		}
	}
	
	override protected void Update() {
		if (m_state == EState.DYING || GameContext.Instance.GamePlayModel.PlayerModel.FreezeGame) {
			return;
		}
		
		// The dying effect is created once, when life first reaches zero, and body heat is zeroed
		// with it.
		if (m_life <= 0 && m_dyingEffect == null) {	
			m_dyingEffect = (GameObject) Instantiate(DyingFX);
			m_dyingEffect.transform.parent = transform;
			m_dyingEffect.transform.localPosition = new Vector3(0, m_height+1f, 0);
			m_bodyHeat = 0.0f;
		}
		
		// A negative RVO id means there is no agent, so the rest of the update is skipped.
		if (m_rvoId < 0) {
			return;
		}
		
		// Without an infection, body heat cools toward 37 at HeatingSpeed per second and the
		// sickness effect is removed.
		if (m_infectedType == InfectedType.NONE) {
			m_infectedTimeOut = 0;
			if (m_sickEffect != null) {	
				Destroy(m_sickEffect);
				m_sickEffect = null;
			}
			
			if (m_bodyHeat > 37f) {
				m_bodyHeat -= Time.deltaTime*GameContext.Instance.MasterDataModel.HeatingSpeed;
				if (m_bodyHeat < 37f) {
					m_bodyHeat = 37f;
				}
			}
		}
		
		// While the infection timer runs, heat climbs to at most 40 and each frame removes a
		// random 0 to ms-1 life; a 16 ms frame costs 0 to 15.
		if (m_infectedTimeOut > 0) {
			if (m_bodyHeat < 40f) {
				m_bodyHeat += Time.deltaTime*GameContext.Instance.MasterDataModel.HeatingSpeed;
				if (m_bodyHeat > 40f) {
					m_bodyHeat = 40f;
				}
			}
			
			if (m_sickEffect == null) {
				m_sickEffect = (GameObject) Instantiate(SickFX);
				m_sickEffect.transform.parent = transform;
				m_sickEffect.transform.localPosition = new Vector3(0, .2f, 0);
			}
			
			int ms = (int) (Time.deltaTime * 1000);
			m_infectedTimeOut -= ms;
			m_life -= Random.Range(0, ms);
		} else if (m_infectedType != InfectedType.NONE) {
			m_immunityMask |= m_infectedType;
			m_infectionsCount ++;
			
			m_infectedType = InfectedType.NONE;
			if (m_infectionsCount >= GameContext.Instance.MasterDataModel.MaxToleratedInfections) {
				m_life = 0;
			}
			if (m_educationLevel > 0) {
				m_educationLevel--;
			}
		}
		
		switch(m_state) {
		case EState.IDLE:
			UpdateIdle();
			break;
		case EState.WANDER:
			UpdateWander();
			break;
		case EState.ATTACK:
			UpdateAttack();
			break;
		case EState.LEARNING:
			UpdateLearning();
			break;
		case EState.CURING:
			UpdateCuring();
			break;
		case EState.TEACHING:
			UpdateTeaching();
			break;
		case EState.HEALING:
			UpdateHealing();
			break;
		case EState.HURT:
			UpdateHurt();
			break;
		case EState.SPRAYING:
			UpdateSpraying();
			break;
		case EState.FLYUP:
			UpdateFlyUp();
			break;
		case EState.FLYING:
			UpdateFlying();
			break;
		case EState.LANDING:
			UpdateLanding();
			break;
		}
		
		UpdateTransparency();
		
		// Airborne states keep their own height and all others are snapped to the terrain. The
		// shadow always goes to the terrain height under the exterminator, so it stays on the
		// ground during flight.
		float height = GameContext.Instance.GamePlayModel.TileMap.SampleTerrainHeight(transform.localPosition);

		if (m_state != EState.FLYUP && m_state != EState.FLYING && m_state != EState.LANDING) {
			Vector3 localpos = transform.localPosition;
			localpos.y = height;
			transform.localPosition = localpos;
		}
		
		Vector3 shadowPos = Shadow.transform.position;
		shadowPos.y = height;
		Shadow.transform.position = shadowPos;
	}
}
