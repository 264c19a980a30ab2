/*
 * Runs an adult villager's behaviour each frame. It wanders between waypoints through the RVO
 * crowd simulator, collects curtains, pesticide coils and sprays at a university, places or uses
 * them, and stands still while being taught, cured or spraying. UpdateWander counts down
 * millisecond timers, then either follows a NavMesh path to a university or picks neighbouring
 * waypoints, and it can switch to IDLE, DYING or SPRAYING. Other villagers call Learn and Cure,
 * which store a teacher and a timeout; UpdateLearning and UpdateCuring count that timeout down and
 * then return to WANDER. The transform copies the simulator agent m_rvoId's position while moving,
 * and that position is written back to the agent when a stationary state ends.
 */
using RVO;
using UnityEngine;
using Random = UnityEngine.Random;

public class Adult : Villager
{
	public const int TYPE_ID = 1;
	
	protected static int ANIM_LEARN = Animator.StringToHash("Base Layer.Learn");
	protected static int ANIM_CURE = Animator.StringToHash("Base Layer.Learn");
	protected static int ANIM_SPRAY = Animator.StringToHash("Base Layer.Spray");
	
	public GameObject CurtainPrefab;
	public GameObject PesticideCoilPrefab;
	public GameObject PesticideSprayPrefab;
	public Transform SprayHand;
	
	/// <summary>
	/// Villager that started the current learning or curing session; it is cleared when the session
	/// ends.
	/// </summary>
	private Villager m_teacher;
	/// <summary>
	/// Milliseconds until Learn will accept a new lesson; it is refilled after every learning or
	/// curing session.
	/// </summary>
	private int m_timeBeforeLearning = 0;
	/// <summary>
	/// Milliseconds left in the current learning or curing session.
	/// </summary>
	private int m_learningTimeOut = 0;
	
	// items
	private int m_curtainCount = 0;
	private int m_pesticideCoilCount = 0;
	/// <summary>
	/// Item cooldowns are in milliseconds and count down only inside UpdateWander; an item can be
	/// used only once its cooldown is at or below zero.
	/// </summary>
	private int m_pesticideCoilCooldown = 0;
	private int m_curtainCooldown = 0;
	private int m_pesticideSprayCooldown = 0;
	private int m_pesticideSprayCount = 0;
	private PesticideSpray m_pesticideSpray;
	/// <summary>
	/// Milliseconds left in the current spraying session.
	/// </summary>
	private int m_sprayingTimeOut = 0;
	
	/// <summary>
	/// Route to a university; while it is non-null, UpdateWander only walks it and skips all
	/// waypoint logic.
	/// </summary>
	private NavMeshPath m_navigationPath = null;
	/// <summary>
	/// Index into the path's corners of the next corner to walk to.
	/// </summary>
	private int m_navigationPathIndex = 0;
	
	/// <summary>
	/// Instantiates the shared prefab under root; item counts and timers are not set here but in
	/// SetStartingLocation.
	/// </summary>
	public static Adult Spawn(Transform root)
	{
		GameObject obj = (GameObject) Object.Instantiate (CommonResources.Instance.AdultPrefab);
		obj.transform.parent = root;
		return obj.GetComponent<Adult>();
	}


	public override void SetStartingLocation(Waypoint waypoint)
	{
		base.SetStartingLocation(waypoint);
		
		m_typeId = TYPE_ID;
		m_timeBeforeLearning = GameContext.Instance.MasterDataModel.GetRandomTimeOutBeforeLearning();
		m_pesticideCoilCooldown = GameContext.Instance.MasterDataModel.GetRandomPesticideCoilCooldown();
		m_curtainCooldown = GameContext.Instance.MasterDataModel.GetRandomCurtainCooldown();
		m_pesticideSprayCooldown = GameContext.Instance.MasterDataModel.GetRandomPesticideSprayCooldown();
		m_curtainCount = 0;
		m_pesticideCoilCount = 0;
		m_pesticideSprayCount = 0;
	}

	protected override void UpdateWander()
	{
		SetAnimation (ANIM_WALK, false);
		
		// Frame time in whole milliseconds, truncated, so a 0.0167 s frame counts as 16.
		int deltaTimeMS = (int) (Time.deltaTime * 1000f);
		// Each timer is decremented only while positive, so it stops at or just below zero instead
		// of running further negative.
		if (m_attackCooldown > 0) {
			m_attackCooldown -= deltaTimeMS;
		}
		
		if (m_timeBeforeLearning > 0) {
			m_timeBeforeLearning -= deltaTimeMS;
		}
		
		if (m_pesticideCoilCooldown > 0) {
			m_pesticideCoilCooldown -= deltaTimeMS;
		}
		
		if (m_curtainCooldown > 0) {
			m_curtainCooldown -= deltaTimeMS;
		}
		
		if (m_pesticideSprayCooldown > 0) {
			m_pesticideSprayCooldown -= deltaTimeMS;
		}
		
		if (m_navigationPath != null)
		{
			// Reaching the current waypoint ends path following and stops the agent.
			if (HasReachWaypoint()) {
				m_navigationPath = null;
				Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
				return;
			}
			
			// All corners have been consumed, so the path is dropped and the appointment slot
			// booked when the trip was chosen is given back.
			if (m_navigationPathIndex >= m_navigationPath.corners.Length)
			{
				m_navigationPath = null;
				
				if (m_occupyingWaypoint is University) {
					University university = (University) m_occupyingWaypoint;
					university.AppointmentCount--;
				}
			}
			else
			{
				Vector3 targetPos = m_navigationPath.corners[m_navigationPathIndex];
				Vector3 direction = targetPos - transform.localPosition;
				
				// Within 1 unit of a corner (squared distance under 1), the index moves to the
				// next corner; the agent keeps its previous preferred velocity this frame.
				if (direction.sqrMagnitude < 1f) {
					m_navigationPathIndex++;
				} else {
					direction = direction.normalized;
					// The simulator resolves crowding from the preferred velocity; the transform
					// then takes the agent's resulting position and turns toward its actual
					// velocity.
					Simulator.Instance.setAgentPrefVelocity(m_rvoId, direction * m_movingSpeed);
					Vector3 pos = Simulator.Instance.getAgentPositionUnity3D(m_rvoId);
					transform.localPosition = pos;
					FaceToDirection(Simulator.Instance.getAgentVelocityUnity3D(m_rvoId), Utils.TimeLinearScale(5f));
				}
			}
			return;
		}


		if (HasReachWaypoint())
		{
			// At a house (type 1) with no life left, the adult stays put until translucency drops
			// below 0.1, then switches to DYING.
			if (m_occupyingWaypoint.TypeId == 1 && m_life <= 0) {
				// croaking
				if (m_translucentLevel < 0.1f) {
					State = EState.DYING;
				}
				return;
			}
			
			// At a university (type 2), the adult takes one of each item in stock that its
			// education allows; that item's cooldown becomes three times a fresh draw, delaying
			// its first use.
			if (m_occupyingWaypoint.TypeId == 2)
			{
				University university = (University) m_occupyingWaypoint;
				if (university.PesticideCoilsReserve > 0 && m_educationLevel >= GameContext.Instance.MasterDataModel.RequiredEducationForPesticideCoil) {
					university.PesticideCoilsReserve--;
					m_pesticideCoilCount++;
					m_pesticideCoilCooldown = GameContext.Instance.MasterDataModel.GetRandomPesticideCoilCooldown() * 3;
				}
				if (university.PesticideCurtainsReserve > 0 && m_educationLevel >= GameContext.Instance.MasterDataModel.RequiredEducationForCurtain) {
					university.PesticideCurtainsReserve--;
					m_curtainCount++;
					m_curtainCooldown = GameContext.Instance.MasterDataModel.GetRandomCurtainCooldown() * 3;
				}
				if (university.PesticideSpraysReserve > 0 && m_educationLevel >= GameContext.Instance.MasterDataModel.RequiredEducationForPesticideSpray) {
					university.PesticideSpraysReserve--;
					m_pesticideSprayCount++;
					m_pesticideSprayCooldown = GameContext.Instance.MasterDataModel.GetRandomPesticideSprayCooldown() * 3;
				}
			}
			
			// Random.Range over ints returns 0 to 99, so this is a 20% chance to go idle instead
			// of choosing a next waypoint.
			if (Random.Range(0, 100) < 20)
			{
				Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
				State = EState.IDLE;
			}
			else
			{
				Waypoint newWaypoint;
				// Each picker is given the previous waypoint; the old waypoint is recorded only
				// when a new one is found, and a null result leaves the target unchanged.
				if (m_life <= 0) {
					newWaypoint = m_occupyingWaypoint.GetRandomNeighborPrioritizeHousing(m_lastOccupiedWaypoint);
				} else if (GameContext.Instance.GamePlayModel.Player != null && GameContext.Instance.GamePlayModel.Player.IsTargettingVillager(this) == true) {
					// if player target this NPC, don't go into buildings anymore
					newWaypoint = m_occupyingWaypoint.GetRandomNeighborNoHouse(m_lastOccupiedWaypoint);
				}else {
					newWaypoint = m_occupyingWaypoint.GetRandomNeighbor(m_lastOccupiedWaypoint);
				}
				
				if (newWaypoint != null)
				{
					m_lastOccupiedWaypoint = m_occupyingWaypoint;
					m_occupyingWaypoint = newWaypoint;
				}
			}
			
			// Item use is checked only while alive, and against m_occupyingWaypoint as just
			// reassigned above, before the adult has walked there.
			if (m_life > 0) {
				// Curtains and coils go only on houses (type 1) holding no item yet; the chance is
				// CurtainChance percent, e.g. education 4 gives 20%.
				if (m_curtainCount > 0 && m_curtainCooldown <= 0 && m_occupyingWaypoint.TypeId == 1 && m_educationLevel >= GameContext.Instance.MasterDataModel.RequiredEducationForCurtain && Random.Range(0, 100) < CurtainChance) {
					House house = (House) m_occupyingWaypoint;
					if (house.HasItem == false) {
						m_curtainCount--;
						house.HasCurtain = true;
						m_curtainCooldown = GameContext.Instance.MasterDataModel.GetRandomCurtainCooldown();
						GameObject obj = Object.Instantiate(CurtainPrefab) as GameObject;
						obj.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
						Vector3 pos = m_occupyingWaypoint.transform.localPosition;
						// The curtain is placed 5 units up at the house's position; the coil below
						// uses 2.5.
						pos.y = 5f;
						obj.transform.localPosition = pos;
						obj.GetComponent<Curtain>().OccupyingHouse = house;
					}
				}
				
				if (m_pesticideCoilCount > 0 && m_pesticideCoilCooldown <= 0 && m_occupyingWaypoint.TypeId == 1 && m_educationLevel >= GameContext.Instance.MasterDataModel.RequiredEducationForPesticideCoil && Random.Range(0, 100) < PesticideCoilChance) {
					House house = (House) m_occupyingWaypoint;
					if (house.HasItem == false) {
						m_pesticideCoilCount--;
						house.HasPesticideCoil = true;
						m_pesticideCoilCooldown = GameContext.Instance.MasterDataModel.GetRandomPesticideCoilCooldown();
						GameObject obj = Object.Instantiate(PesticideCoilPrefab) as GameObject;
						obj.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
						Vector3 pos = m_occupyingWaypoint.transform.localPosition;
						pos.y = 2.5f;
						obj.transform.localPosition = pos;
						obj.GetComponent<PesticideCoil>().OccupyingHouse = house;
					}
				}
				
				// Spraying happens only away from houses; it arms the spraying timer and switches
				// to SPRAYING, which UpdateSpraying then runs.
				if (m_pesticideSprayCount > 0 && m_pesticideSprayCooldown <= 0 && m_occupyingWaypoint.TypeId != 1 && m_educationLevel >= GameContext.Instance.MasterDataModel.RequiredEducationForPesticideSpray && Random.Range(0, 100) < PesticideSprayChance) {
					m_pesticideSprayCount--;
					m_pesticideSprayCooldown = GameContext.Instance.MasterDataModel.GetRandomPesticideSprayCooldown();
					m_sprayingTimeOut = GameContext.Instance.MasterDataModel.VillagerSprayingTime;
					m_state = EState.SPRAYING;
				}
				
				// With every item used up, enough education and no university already targeted,
				// the adult tries to book a trip to a random university that has items and a free
				// appointment slot.
				if (m_pesticideCoilCount <= 0 && m_pesticideSprayCount <= 0 && m_curtainCount <= 0 && m_educationLevel >= GameContext.Instance.MasterDataModel.RequiredEducationToGoToUniversity && m_occupyingWaypoint.TypeId != 2) {	// go to university
					Waypoint newWaypoint = GameContext.Instance.GamePlayModel.TileMap.GetRandomUniversity();
					University university = (University) newWaypoint;
					if (university.HasItems && university.AppointmentCount < GameContext.Instance.MasterDataModel.MaxUniversityAppointments) {
						m_navigationPath = new NavMeshPath();
						// Area mask -1 allows every NavMesh area; if the path is incomplete, the
						// trip is cancelled and no slot is booked.
						NavMesh.CalculatePath(transform.localPosition, newWaypoint.transform.localPosition, -1, m_navigationPath);
						
						if (m_navigationPath.status != NavMeshPathStatus.PathComplete) {
							m_navigationPath = null;
						} else {
							m_navigationPathIndex = 0;
							// The university becomes the target waypoint, so HasReachWaypoint ends
							// path following there.
							m_occupyingWaypoint = newWaypoint;
							university.AppointmentCount++;
						}
					}
				}
			}
		}
		else
		{
			// Still travelling, so steering uses the horizontal plane only.
			Vector3 moveDir = m_occupyingWaypoint.transform.localPosition - transform.localPosition;
			moveDir.y = 0;
			if (moveDir.sqrMagnitude > 0.02f)
			{
				// Houses are approached head on; other waypoints are aimed 0.25 units to one side,
				// where c1 is moveDir turned a quarter turn in the xz plane, e.g. (1,0,0) gives
				// (0,0,-1).
				if (m_occupyingWaypoint.TypeId == 1) {
					moveDir = moveDir.normalized;
				} else {
					moveDir = moveDir.normalized;
					Vector3 c1 = new Vector3(moveDir.z, 0, -moveDir.x);
					moveDir = m_occupyingWaypoint.transform.localPosition + c1 * 0.25f - transform.localPosition;
					// If the offset point is itself reached, the adult stops rather than
					// normalising a near-zero vector.
					moveDir = (moveDir.sqrMagnitude > 0.02f) ? moveDir.normalized : Vector3.zero;
				}
			}
			else
			{
				moveDir = Vector3.zero;
			}
			
			Simulator.Instance.setAgentPrefVelocity(m_rvoId, moveDir * m_movingSpeed);
			Vector3 pos = Simulator.Instance.getAgentPositionUnity3D(m_rvoId);
			transform.localPosition = pos;
			FaceToDirection(Simulator.Instance.getAgentVelocityUnity3D(m_rvoId), Utils.TimeLinearScale(5f));
		}
	}
	
	/// <summary>
	/// Holds the adult in place facing the teacher while the TeachingTime countdown runs. The
	/// session ends when the teacher leaves TEACHING or time runs out; the transform is then
	/// written back into the RVO agent, the delay before the next lesson restarts and the state
	/// returns to WANDER. Without a teacher the adult drops straight to IDLE.
	/// </summary>
	protected override void UpdateLearning()
	{
		if (m_teacher == null) {
			// no teacher, just cancel it
			m_state = EState.IDLE;
			return;
		}
		
		m_learningTimeOut -= (int) (Time.deltaTime * 1000f);
		
		SetAnimation(ANIM_LEARN, false);
		
		Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		
		Vector3 direction = m_teacher.transform.localPosition - transform.localPosition;
		FaceToDirection(direction, Utils.TimeLinearScale(5f));
		
		if (m_teacher.State != EState.TEACHING || m_learningTimeOut <= 0) {
			Simulator.Instance.setAgentPositionUnity3D(m_rvoId, transform.localPosition);
			m_state = EState.WANDER;
			m_teacher = null;
			m_timeBeforeLearning = GameContext.Instance.MasterDataModel.GetRandomTimeOutBeforeLearning();
		}
	}


	/// <summary>
	/// Follows the same flow as UpdateLearning, but is tied to the teacher's HEALING state and the
	/// HealingTime countdown; it still restarts the learning delay on exit.
	/// </summary>
	protected override void UpdateCuring()
	{
		if (m_teacher == null) {
			// no teacher, just cancel it
			m_state = EState.IDLE;
			return;
		}
		
		m_learningTimeOut -= (int) (Time.deltaTime * 1000f);
		
		SetAnimation(ANIM_CURE, false);
		
		Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		
		Vector3 direction = m_teacher.transform.localPosition - transform.localPosition;
		FaceToDirection(direction, Utils.TimeLinearScale(5f));
		
		if (m_teacher.State != EState.HEALING || m_learningTimeOut <= 0) {
			Simulator.Instance.setAgentPositionUnity3D(m_rvoId, transform.localPosition);
			m_state = EState.WANDER;
			m_teacher = null;
			m_timeBeforeLearning = GameContext.Instance.MasterDataModel.GetRandomTimeOutBeforeLearning();
		}
	}
	
	/// <summary>
	/// Turns toward a random heading each frame while the spray timer runs. The spray effect is
	/// created only once the animator's base layer is in the spray state; it is attached to
	/// SprayHand, tilted -70 on X and given the adult's current yaw. When the timer ends, the
	/// effect is destroyed and the adult returns to WANDER.
	/// </summary>
	protected override void UpdateSpraying()
	{
		FaceTo(Random.Range(0, 360), Utils.TimeLinearScale(5f));
		SetAnimation(ANIM_SPRAY, false);
		
		m_sprayingTimeOut -= (int) (Time.deltaTime * 1000f);
		
		Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		
		if (m_sprayingTimeOut <= 0) {
			Simulator.Instance.setAgentPositionUnity3D(m_rvoId, transform.localPosition);
			m_state = EState.WANDER;
			if (m_pesticideSpray != null) {
				GameObject.Destroy(m_pesticideSpray.gameObject);
				m_pesticideSpray = null;
			}
			return;
		}
		
		AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
		if (info.nameHash == ANIM_SPRAY && m_pesticideSpray == null) {
			GameObject obj = Object.Instantiate(PesticideSprayPrefab) as GameObject;
			obj.transform.parent = SprayHand;
			obj.transform.localPosition = Vector3.zero;
			m_pesticideSpray = obj.GetComponent<PesticideSpray>();
			m_pesticideSpray.RotationX = -70f;
			m_pesticideSpray.RotationY = transform.localEulerAngles.y;
			m_pesticideSpray.Sprayer = this;
		}
	}
	
	/// <summary>
	/// Accepts a lesson only if the adult is alive, its learning delay has elapsed and it is IDLE
	/// or WANDER; returns whether the lesson started.
	/// </summary>
	public override bool Learn(Villager teacher)
	{
		if (Life > 0 && m_timeBeforeLearning <= 0)
		{
			if (State == EState.IDLE || State == EState.WANDER)
			{
				m_teacher = teacher;
				m_learningTimeOut = GameContext.Instance.MasterDataModel.TeachingTime;
				State = EState.LEARNING;
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Works like Learn, but without the learning-delay check, and the session lasts HealingTime.
	/// </summary>
	public override bool Cure(Villager teacher)
	{
		if (Life > 0)
		{
			if (State == EState.IDLE || State == EState.WANDER)
			{
				m_teacher = teacher;
				m_learningTimeOut = GameContext.Instance.MasterDataModel.HealingTime;
				State = EState.CURING;
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Percent chance per waypoint arrival, education times 10, e.g. level 3 gives 30; level 10 or
	/// more always passes the Random.Range(0, 100) test.
	/// </summary>
	protected int PesticideCoilChance {
		get {
			return m_educationLevel * 10;
		}
	}
	
	/// <summary>
	/// Curtain and spray chances use 5 per level, so level 20 or more always passes.
	/// </summary>
	protected int CurtainChance {
		get {
			return m_educationLevel * 5;
		}
	}
	
	protected int PesticideSprayChance {
		get {
			return m_educationLevel * 5;
		}
	}
	
	/// <summary>
	/// Grants one coil that is ready at once and raises education to at least the level the
	/// placement check needs; the curtain and spray versions below follow the same pattern.
	/// </summary>
	public void InstantPesticideCoil()
	{
		m_pesticideCoilCooldown = 0;
		m_pesticideCoilCount++;
		m_educationLevel = Utils.Max(m_educationLevel, GameContext.Instance.MasterDataModel.RequiredEducationForPesticideCoil);
	}
	
	public void InstantCurtain()
	{
		m_curtainCooldown = 0;
		m_curtainCount++;
		m_educationLevel = Utils.Max(m_educationLevel, GameContext.Instance.MasterDataModel.RequiredEducationForCurtain);
	}
	
	public void InstantPesticideSpray()
	{
		m_pesticideSprayCooldown = 0;
		m_pesticideSprayCount++;
		m_educationLevel = Utils.Max(m_educationLevel, GameContext.Instance.MasterDataModel.RequiredEducationForPesticideSpray);
	}
}
