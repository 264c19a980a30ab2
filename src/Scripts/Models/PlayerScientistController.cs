/*
 * Drives the player-controlled scientist. A touch on the ground picks a target, a NavMesh path is
 * computed, and its corners are followed by setting the preferred velocity of an RVO avoidance
 * agent. Each frame, the agent's position is read back and snapped to the terrain. A state machine
 * (idle, walk, collect, research) runs the gameplay loop. Collected bounty items are carried to
 * the university marker. Research then counts down while minigame stars are shown, and
 * enhancements earned by then raise the university's education level. That education level is what
 * the Summon methods spend to spawn helper villagers.
 */
using UnityEngine;
using System;
using Simulator = RVO.Simulator;

public class PlayerScientistController : MonoBehaviour
{
	public GameObject ClickEffectPrefab;
	
	public GameObject UniversityEffectPrefab;
	public GameObject UniversityEnhancePrefab;
	
	/// <summary>
	/// Passed to addAgent when this scientist's avoidance agent is registered.
	/// </summary>
	public const int RVO_MASK = 1;
	 
	/// <summary>
	/// Update dispatches on m_state using these values.
	/// </summary>
	public const int STATE_IDLE = 0;
	public const int STATE_WALK = 1;
	public const int STATE_COLLECT = 2;
	public const int STATE_RESEARCH = 3;
	
	private int m_state;
	
	/// <summary>
	/// Used for edge detection, so only the first frame of a touch sets a new target; holding or
	/// dragging does nothing more.
	/// </summary>
	private bool m_touchBegan;
	
	//Graphics
	private Animator m_animator;
	private int m_currentAnimation;
	/// <summary>
	/// These hashes are compared with AnimatorStateInfo.nameHash, so they must use the full "Base
	/// Layer." path.
	/// </summary>
	private static int ANIM_IDLE = Animator.StringToHash("Base Layer.Idle");
	private static int ANIM_WALK = Animator.StringToHash("Base Layer.Walk");
	private static int ANIM_COLLECT = Animator.StringToHash("Base Layer.Collect");
	private static int ANIM_TEACH = Animator.StringToHash("Base Layer.Teach");
	
	private GameObject m_minigameRoot;
	/// <summary>
	/// Measured in degrees. It starts at a random whole number from 0 to 359 and drifts with each
	/// star spawned.
	/// </summary>
	private float m_minigameStarSpawnDirection;
	
	//Data
	private MinigameStar m_currentMinigameStar;
	
	/// <summary>
	/// Counts EnhanceSpell calls. It is zeroed when the scientist arrives at the university and
	/// applied when research ends.
	/// </summary>
	private int m_spellEnhancement;
	
	//CollectionData
	private AedesBountyItem m_bountyItem;
	
	//Navigation
    private Vector3 m_targetPosition;
    private NavMeshPath m_navigationPath;
    /// <summary>
    /// The index of the next corner in m_navigationPath.
    /// </summary>
    private int m_navigationPathIndex;
	
	//Research
	private int m_researchTimeOut;
	/// <summary>
	/// Measured in milliseconds, counted down by UpdateResearch.
	/// </summary>
	private int m_itemsCount;
	
	//University
	private GameObject m_universityEffect;
	
	//Avoidance
	protected int m_rvoId = -1;
	
	public int ItemsCount
	{
		get { return m_itemsCount; }
		set { m_itemsCount = value; }
	}
	
	/// <summary>
	/// The spawn location is set before Start runs, so the RVO agent added there begins at this
	/// position.
	/// </summary>
	public static PlayerScientistController Spawn(Vector3 location)
	{
		GameObject prefab = (GameObject) Resources.Load("Player/PlayerScientist");
		GameObject instance = (GameObject) MonoBehaviour.Instantiate(prefab);
		PlayerScientistController controller = instance.GetComponent<PlayerScientistController>();
		controller.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
		controller.transform.localPosition = location;
		controller.m_targetPosition = location;
		
		return controller;
	}
	
	private void Start()
	{
		m_minigameRoot = GameObject.Find("MinigameRoot");
		m_minigameStarSpawnDirection = UnityEngine.Random.Range(0, 360);
		
		m_animator = GetComponent<Animator>();
		if (m_animator == null) {
			m_animator = GetComponentInChildren<Animator>();	
		}
		m_currentAnimation = 0;
		
		m_state = STATE_IDLE;
		
		
		// The agent defaults are set first because addAgent uses the current defaults for the new
		// agent. The guard registers the agent only once.
		if (m_rvoId < 0)
        {
			float charRadius = 0.25f;
			float mosquitoRadius = 1.0f;
			Simulator.Instance.setAgentDefaults(mosquitoRadius, 30, 30.0f, 10.0f, charRadius, GameContext.Instance.MasterDataModel.ScientistMoveSpeed, RVO.Vector2.Zero);
			m_rvoId = Simulator.Instance.addAgent(transform.localPosition, RVO_MASK);
			Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		}
		
		m_touchBegan = false;
		
		m_itemsCount = 0;
	}
	
	/// <summary>
	/// Touch is handled first, so a new path can switch the state in the same frame. The
	/// simulator's agent position, not the transform, is the source of truth. Its height is
	/// replaced by the terrain height.
	/// </summary>
	private void Update()
	{
		UpdateTouch();
		
		GameContext.Instance.GamePlayModel.PlayerModel.GamePlayTime += Time.deltaTime;
		
		switch (m_state) {
		case STATE_IDLE:
			UpdateIdle();
			break;	
		case STATE_WALK:
			UpdateWalk();
			break;
		case STATE_COLLECT:
			UpdateCollect();
			break;
		case STATE_RESEARCH:
			UpdateResearch();
			break;
		}
		
		Vector3 position = Simulator.Instance.getAgentPositionUnity3D(m_rvoId);
		position.y = GameContext.Instance.GamePlayModel.TileMap.SampleTerrainHeight(position);
		
		transform.localPosition = position;
		
		Vector3 velocity = Simulator.Instance.getAgentVelocityUnity3D(m_rvoId);
		velocity.y = 0;
		// Turning happens only while moving, so a stopped scientist keeps its last heading.
		if (velocity.sqrMagnitude > 0) {
			FaceToDirection(velocity, Utils.TimeLinearScale(5.0f));	
		}
		
		//refresh the camera
		SetCamera();
		
		UpdateCheat();
	}
	
	/// <summary>
	/// Zeroing the preferred velocity stops the agent. It also removes any star left over from
	/// research. A path that is already waiting switches the state to walk.
	/// </summary>
	private void UpdateIdle()
	{
		Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		
		if (m_currentMinigameStar != null) {
			GameObject.Destroy(m_currentMinigameStar.gameObject);
			m_currentMinigameStar = null;
		}
		
		if (m_navigationPath != null) 
		{
			m_state = STATE_WALK;
		} 
		else 
		{
			SetAnimation(ANIM_IDLE);
		}
		
		CheckUniversityReturn();
	}
	
	private void UpdateWalk()
	{
		if (m_currentMinigameStar != null) {
			GameObject.Destroy(m_currentMinigameStar.gameObject);
			m_currentMinigameStar = null;
		}
		
		SetAnimation(ANIM_WALK);
		
		if (m_navigationPath != null) 
		{
			FollowNavigationPath();
		} 
		else 
		{
			m_state = STATE_IDLE;
		}
		
		CheckUniversityReturn();
	}
	
	/// <summary>
	/// With items carried, a marker is created once at the university position returned when it is
	/// made. Arrival is tested against the university returned on this call, using horizontal
	/// distance under 1 unit. Research time grows by 500 ms per item: for example, 3 items add 1500
	/// ms to ScientistResearchTime.
	/// </summary>
	private void CheckUniversityReturn()
	{
		if (m_itemsCount <= 0) {
			if (m_universityEffect != null) {
				GameObject.Destroy(m_universityEffect.gameObject);
				m_universityEffect = null;
			}
			return;
		}
		
		Waypoint university = GameContext.Instance.GamePlayModel.TileMap.GetRandomUniversity();
		Vector3 universityLocation = university.transform.localPosition;
		
		if (m_universityEffect == null) {
			m_universityEffect = MonoBehaviour.Instantiate(UniversityEffectPrefab) as GameObject;
			m_universityEffect.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
			
			universityLocation.y = GameContext.Instance.GamePlayModel.TileMap.SampleTerrainHeight(universityLocation) + 0.5f;
			m_universityEffect.transform.localPosition = universityLocation;
		}
		
		//arrived at the university
		Vector3 distance = transform.localPosition - universityLocation;
		distance.y = 0;
		if (distance.sqrMagnitude < 1) {
			m_researchTimeOut = GameContext.Instance.MasterDataModel.ScientistResearchTime + (m_itemsCount * 500);
			m_itemsCount = 0;
			m_spellEnhancement = 0;
			m_state = STATE_RESEARCH;
		}
	}
	
	/// <summary>
	/// Exactly one star is kept alive while the timer runs. The frame time is truncated to whole
	/// milliseconds, so a 16.7 ms frame subtracts 16. When research ends, the university receives
	/// the enhancement count, and its education level rises by twice that count: 4 enhancements
	/// give +8.
	/// </summary>
	private void UpdateResearch()
	{
		SetAnimation(ANIM_TEACH);
		
		if (m_currentMinigameStar == null) {
			SpawnMiniGameStar();
		}
		
		Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		
		m_researchTimeOut -= (int) (Time.deltaTime * 1000);
		
		if (m_researchTimeOut <= 0) {
			University university = (University) GameContext.Instance.GamePlayModel.TileMap.GetRandomUniversity();
			university.CollectAedesBountyItem(m_spellEnhancement);
			university.EducationLevel += m_spellEnhancement * 2;
			
			GameObject enhanceEffect = MonoBehaviour.Instantiate(UniversityEnhancePrefab) as GameObject;
			enhanceEffect.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
			Vector3 universityLocation = university.transform.localPosition;
			universityLocation.y = GameContext.Instance.GamePlayModel.TileMap.SampleTerrainHeight(universityLocation) + 0.5f;
			enhanceEffect.transform.localPosition = universityLocation;
			
			m_state = STATE_IDLE;
		}
	}
	
	/// <summary>
	/// Waits until the collect clip has played through once (normalizedTime &gt;= 1). The nameHash
	/// check ignores frames before the crossfade takes effect. Only then is the item destroyed and
	/// counted.
	/// </summary>
	private void UpdateCollect()
	{
		SetAnimation(ANIM_COLLECT);
		
		Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
		
		AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
		if (info.nameHash == ANIM_COLLECT && info.normalizedTime >= 1.0f) {
			if (m_bountyItem != null) {
				GameObject.Destroy(m_bountyItem.gameObject);
				m_bountyItem = null;
			}
			
			m_itemsCount += 1;
			m_state = STATE_IDLE;
		}
	}
	
	/// <summary>
	/// Only the first touch is read. Touches on GUI and touches that have ended or been cancelled
	/// count as no touch, which re-arms m_touchBegan.
	/// </summary>
	private void UpdateTouch()
	{
		bool touchOn = false;
		Vector2 touchPosition = Vector2.zero;
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			if (!Utils.IsTouchOnGUI(touch.position) && touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended) {
				touchPosition = touch.position;
				touchOn = true;
			}
		}
		
		if (touchOn)
		{
			if (!m_touchBegan) {
				//just began
				Vector3 currentPosition = transform.localPosition;
				Ray ray = Camera.main.ScreenPointToRay(touchPosition);
				// The ray hits a horizontal plane at the scientist's height. The target's y is
				// then set to the terrain height plus 0.5, and the path is built to that point.
				Plane TileMapPlane = new Plane(Vector3.up, currentPosition);
				
				float distance;
				if (TileMapPlane.Raycast(ray, out distance))
				{
					m_targetPosition = ray.GetPoint(distance);
					
					GameObject clickEffectObject = MonoBehaviour.Instantiate(ClickEffectPrefab) as GameObject;
					clickEffectObject.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;

					m_targetPosition.y = GameContext.Instance.GamePlayModel.TileMap.SampleTerrainHeight(m_targetPosition) + 0.5f;	
					clickEffectObject.transform.localPosition = m_targetPosition;
					
					CalculatePath();
				}
			}
			
			m_touchBegan = true;
		}
		
		else {
			m_touchBegan = false;
		}
	}
	
	/// <summary>
	/// A duration of 0 makes the switch instant. Repeated calls with the same animation do nothing
	/// unless forced.
	/// </summary>
	private void SetAnimation(int anim, bool forced = false)
	{
		if (m_currentAnimation != anim || forced){
	        m_currentAnimation = anim;
	        m_animator.CrossFade(anim, 0.0f);
	    }
	}
	
	public void FaceToDirection(Vector3 direction, float speed)
	{
		// Atan2(x, z) gives the yaw in degrees, where 0 means facing +z.
		FaceTo(Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, speed);
	}
	
	/// <summary>
	/// Each call turns by speed times the shortest angle to rot. A speed of 1 snaps straight to
	/// rot, and smaller values ease toward it.
	/// </summary>
	protected void FaceTo(float rot, float speed)
	{
		Quaternion rotation = transform.localRotation;
		Vector3 eulers = rotation.eulerAngles;
		eulers.y += Utils.shortestAngle(eulers.y, rot) * speed;
		rotation.eulerAngles = eulers;
		transform.localRotation = rotation;
	}
	
	private void SetCamera()
	{
		// Keeps the camera's orientation and moves it back along its forward axis by the
		// configured distance.
		Vector3 position = transform.localPosition - Camera.main.transform.forward * GameContext.Instance.MasterDataModel.ScientistCameraDistance; 
		Camera.main.transform.localPosition = position;
	}
	
	private void UpdateCheat()
	{
	}
	
	/// <summary>
	/// A corner counts as reached within about 0.158 units horizontally (0.025 squared distance).
	/// On that frame, the previous preferred velocity stays in place. Once past the last corner,
	/// the path is cleared, and UpdateWalk switches to idle.
	/// </summary>
	protected void FollowNavigationPath()
	{
        if (m_navigationPathIndex >= m_navigationPath.corners.Length)
        {
            //task finished
            m_navigationPath = null;
        }
        else
        {
            //calculate the desired speed to next waypoint
			Vector3 wayPoint = m_navigationPath.corners[m_navigationPathIndex];
			Vector3 distance = wayPoint - transform.localPosition;
			distance.y = 0;
			if (distance.sqrMagnitude < 0.025f) {
				m_navigationPathIndex += 1;
			} else {
				distance = distance.normalized;
				Simulator.Instance.setAgentPrefVelocity(m_rvoId, distance * GameContext.Instance.MasterDataModel.ScientistMoveSpeed);
			}
        }
    
    }
	
	/// <summary>
	/// Targets closer than about 0.158 units are ignored. An area mask of -1 allows all NavMesh
	/// areas. An invalid result clears any existing path, but partial paths are kept.
	/// </summary>
	private void CalculatePath()
	{
		if ((m_targetPosition - transform.localPosition).sqrMagnitude > 0.025f)
        {
            m_navigationPath = new NavMeshPath();
            NavMesh.CalculatePath(transform.localPosition, m_targetPosition, -1, m_navigationPath);
            if (m_navigationPath.status == NavMeshPathStatus.PathInvalid)
            {
                m_navigationPath = null;
            }
            else
            {
                m_navigationPathIndex = 0;
                // During collect or research, the path is stored without changing state.
                // UpdateIdle picks it up after those states return to idle.
                if (m_state == STATE_IDLE || m_state == STATE_WALK) {
                    m_state = STATE_WALK;
                }
            }
        }
	}
	
	/// <summary>
	/// Ignored while an item is already held or a collect is under way. Otherwise the item's
	/// TimeOut is reset to the configured value.
	/// </summary>
	public void Collect(AedesBountyItem item)
	{
		if (m_bountyItem == null && m_state != STATE_COLLECT) {
			m_state = STATE_COLLECT;
			m_bountyItem = item;
			
			m_bountyItem.TimeOut = GameContext.Instance.MasterDataModel.AedesBountyItemTime;
		}
	}
	
	/// <summary>
	/// The star is placed at radius 160 in the minigame root's local space, in the current
	/// direction. The direction is then stepped by 30 to 59 degrees, either way at random, for the
	/// next star. Wrapping keeps the direction between -360 and 360.
	/// </summary>
	public void SpawnMiniGameStar()
	{
		GameObject star = NGUITools.AddChild(m_minigameRoot, 
			CommonResources.Instance.MinigameStarPrefab);
		
		Vector2 source = new Vector2(
			Mathf.Cos(m_minigameStarSpawnDirection * Mathf.Deg2Rad),
				Mathf.Sin(m_minigameStarSpawnDirection * Mathf.Deg2Rad));
		
		m_minigameStarSpawnDirection += (UnityEngine.Random.Range(0, 100) < 50 ? 1 : -1) * UnityEngine.Random.Range(30, 60);
		if (m_minigameStarSpawnDirection > 360) {
			m_minigameStarSpawnDirection -= 360;
		} else if (m_minigameStarSpawnDirection < -360) {
			m_minigameStarSpawnDirection += 360;
		}
		
		star.transform.localPosition = source * 160.0f;
		
		MinigameStar s = star.GetComponent<MinigameStar>();
		s.PlayerScientist = this;
		m_currentMinigameStar = s;
	}
	
	
	/// <summary>
	/// Each call adds one. The total is applied when research ends.
	/// </summary>
	public void EnhanceSpell()
	{
		m_spellEnhancement += 1; 
	}
	
	/// <summary>
	/// The threshold is strictly greater than 50, so a level of exactly 50 returns false. It also
	/// returns false if any villager already has the teacher type id.
	/// </summary>
	public bool CanSummonTeacher()
	{
		University university = (University) GameContext.Instance.GamePlayModel.TileMap.GetRandomUniversity();
		
		if (university.EducationLevel > 50) {
			//Check no teacher on the map
			bool teacherOnMap = false;
			foreach (Villager villager in GameContext.Instance.GamePlayModel.Villagers) {
				if (villager.TypeId == Teacher.TYPE_ID) {
					teacherOnMap = true;
					break;
				}
			}
			
			if (!teacherOnMap) {
				return true;
			}
		}
	
		return false;	
	}
	
	/// <summary>
	/// Spends 50 education points. A spawned teacher is added to Villagers, so later checks find
	/// it.
	/// </summary>
	public void SummonTeacher()
	{
		University university = (University) GameContext.Instance.GamePlayModel.TileMap.GetRandomUniversity();
		
		if (university.EducationLevel > 50) {
			university.EducationLevel -= 50;
			
			bool teacherOnMap = false;
			foreach (Villager villager in GameContext.Instance.GamePlayModel.Villagers) {
				if (villager.TypeId == Teacher.TYPE_ID) {
					teacherOnMap = true;
					break;
				}
			}
			
			if (!teacherOnMap) {
				Teacher teacher = Teacher.Spawn(GameContext.Instance.GamePlayModel.SceneContentRoot);
				teacher.SetStartingLocation(university);
				GameContext.Instance.GamePlayModel.Villagers.Add(teacher);
			}
		}
	}
	
	/// <summary>
	/// Same as CanSummonTeacher, but for the doctor type id.
	/// </summary>
	public bool CanSummonDoctor()
	{
		University university = (University) GameContext.Instance.GamePlayModel.TileMap.GetRandomUniversity();
		
		if (university.EducationLevel > 50) {
			//Check no doctor on the map
			bool doctorOnMap = false;
			foreach (Villager villager in GameContext.Instance.GamePlayModel.Villagers) {
				if (villager.TypeId == Doctor.TYPE_ID) {
					doctorOnMap = true;
					break;
				}
			}
			
			if (!doctorOnMap) {
				return true;
			}
		}
	
		return false;	
	}
	
	/// <summary>
	/// Spends 50 education points and spawns a doctor at the university when none is on the map.
	/// </summary>
	public void SummonDoctor()
	{
		University university = (University) GameContext.Instance.GamePlayModel.TileMap.GetRandomUniversity();
		
		if (university.EducationLevel > 50) {
			university.EducationLevel -= 50;
			
			bool doctorOnMap = false;
			foreach (Villager villager in GameContext.Instance.GamePlayModel.Villagers) {
				if (villager.TypeId == Doctor.TYPE_ID) {
					doctorOnMap = true;
					break;
				}
			}
			
			if (!doctorOnMap) {
				Doctor doctor = Doctor.Spawn(GameContext.Instance.GamePlayModel.SceneContentRoot);
				doctor.SetStartingLocation(university);
				GameContext.Instance.GamePlayModel.Villagers.Add(doctor);
			}
		}
	}
	
	/// <summary>
	/// This one needs an education level above 75, not 50.
	/// </summary>
	public bool CanSummonExterminator()
	{
		University university = (University) GameContext.Instance.GamePlayModel.TileMap.GetRandomUniversity();
		
		if (university.EducationLevel > 75) {
			//Check no exterminator on the map
			bool exterminatorOnMap = false;
			foreach (Villager villager in GameContext.Instance.GamePlayModel.Villagers) {
				if (villager.TypeId == Exterminator.TYPE_ID) {
					exterminatorOnMap = true;
					break;
				}
			}
			
			if (!exterminatorOnMap) {
				return true;
			}
		}
	
		return false;	
	}
	
	/// <summary>
	/// Spends 75 education points and spawns an exterminator at the university when none is on the
	/// map.
	/// </summary>
	public void SummonExterminator()
	{
		University university = (University) GameContext.Instance.GamePlayModel.TileMap.GetRandomUniversity();
		
		if (university.EducationLevel > 75) {
			university.EducationLevel -= 75;
			
			bool exterminatorOnMap = false;
			foreach (Villager villager in GameContext.Instance.GamePlayModel.Villagers) {
				if (villager.TypeId == Exterminator.TYPE_ID) {
					exterminatorOnMap = true;
					break;
				}
			}
			
			if (!exterminatorOnMap) {
				Exterminator exterminator = Exterminator.Spawn(GameContext.Instance.GamePlayModel.SceneContentRoot);
				exterminator.SetStartingLocation(university);
				GameContext.Instance.GamePlayModel.Villagers.Add(exterminator);
			}
		}
	}
}
