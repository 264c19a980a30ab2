/*
 * Drives the flying player as a three-state machine run from Update: overview flight steered by
 * arrow keys and taps, a spell approach toward a chosen villager, and a landing strike timed by
 * the Animator. KamikazeAttack enters the spell state, and UpdateSpell hands over to landing once
 * close. Landing's climb back, a lost target and TakeHit all return to overview. Life, boost and
 * infection timers live in the shared PlayerModel. Infect also places HumanItems on vulnerable
 * villagers, and minigame stars appear under MinigameRoot during an attack and are destroyed when
 * overview resumes.
 */
using UnityEngine;
using System;

public class PlayerController : MonoBehaviour
{
	/// <summary>
	/// Values of m_state; Update dispatches on them every frame.
	/// </summary>
	public const int STATE_OVERVIEW = 0;
	public const int STATE_SPELL = 1;
	public const int STATE_LANDING = 2;

	public GameObject RenderObject;
	public GameObject SmokePrefab;
	public Transform SpellHand;
	public GameObject KamikazeEffectPrefab;

	public AudioClip BuzzSound;
	public AudioClip TakeHitSound;
	public AudioClip AttackHitSound;
	public AudioClip AttackYellSound;
	public AudioClip AttackingSoundLoop;
	public AudioClip TakeItemSound;

	private float m_moveSpeed;
	private int m_state;

	private int m_targetInfectType;
	private Villager m_targetVillager;

	private float m_direction;

	private bool m_touchBegan;

	private Animator m_animator;
	private int m_currentAnimation;
	/// <summary>
	/// Full-path hashes that UpdateLanding compares with the animator's current state nameHash and
	/// that SetAnimation passes to CrossFade.
	/// </summary>
	private static int ANIM_FLY= Animator.StringToHash("Base Layer.Fly");
	private static int ANIM_START_ATTACK = Animator.StringToHash("Base Layer.Start");
	private static int ANIM_ATTACK = Animator.StringToHash("Base Layer.Attack");
	private static int ANIM_END_ATTACK = Animator.StringToHash("Base Layer.End");

	private GameObject m_minigameRoot;
	/// <summary>
	/// Angle in degrees around the minigame root where the next star appears; SpawnMiniGameStar
	/// advances it.
	/// </summary>
	private float m_minigameStarSpawnDirection;
	private MinigameStar m_currentMinigameStar;

	/// <summary>
	/// Counts EnhanceSpell calls since the last KamikazeAttack; it raises the Aedes spawned on a
	/// hit and is exposed as Defend.
	/// </summary>
	private int m_spellEnhancement;

	/// <summary>
	/// Seconds left before the buzz sound may play again.
	/// </summary>
	private float m_buzzTimeOut;

	/// <summary>
	/// Loads the prefab from Resources, parents it under the scene content root and places it at
	/// the given position, but always at GodFlyHeight whatever y was passed.
	/// </summary>
	public static PlayerController Spawn(Vector3 location)
	{
		GameObject prefab = (GameObject)Resources.Load("Player/DengueGod");
		PlayerController player = ((GameObject)(GameObject.Instantiate(prefab))).GetComponent<PlayerController>();
		player.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
		location.y = GameContext.Instance.MasterDataModel.GodFlyHeight;
		player.transform.localPosition = location;

		return player;
	}

	void Start()
	{
		// Stars are later added under this object, so the scene needs an object with this name.
		m_minigameRoot = GameObject.Find("MinigameRoot");
		m_minigameStarSpawnDirection = UnityEngine.Random.Range(0, 360);

		m_animator = GetComponent<Animator>();
		if (m_animator == null)
		{
			m_animator = GetComponentInChildren<Animator>();
		}
		m_currentAnimation = ANIM_FLY;

		m_direction = UnityEngine.Random.Range(0, 360);
		transform.localRotation = Quaternion.Euler(0, m_direction, 0);

		m_moveSpeed = GameContext.Instance.MasterDataModel.GodMinSpeed;

		m_state = STATE_OVERVIEW;
		m_touchBegan = false;
	}

	void Update()
	{
		// Time.deltaTime is scaled, so play time accrues at 0.75 and 0.5 speed while the spell and
		// landing states lower Time.timeScale.
		GameContext.Instance.GamePlayModel.PlayerModel.GamePlayTime += Time.deltaTime;

		switch (m_state)
		{
		case STATE_OVERVIEW:
			UpdateOverview();
			break;
		case STATE_SPELL:
			UpdateSpell();
			break;
		case STATE_LANDING:
			UpdateLanding();
			break;
		}

		UpdateCheat();
	}

	#region update
	private void UpdateOverview()
	{
		// Restores normal speed, stops the attack loop, drops any leftover star and returns to the
		// fly animation, undoing what the spell and landing states set up.
		Time.timeScale = 1f;

		if (audio.isPlaying)
		{
			audio.Stop();
		}

		if (m_currentMinigameStar != null)
		{
			Destroy(m_currentMinigameStar.gameObject);
			m_currentMinigameStar = null;
		}

		SetAnimation(ANIM_FLY);

		if (GameContext.Instance.GamePlayModel.PlayerModel.Life > 0)
		{
			// Life drains at about 1500 per second, so a 0.02 s frame removes 30; the boost and
			// infection timers below count down in milliseconds.
			GameContext.Instance.GamePlayModel.PlayerModel.Life -= (int)(Time.deltaTime * 1500f);
		}

		if (GameContext.Instance.GamePlayModel.PlayerModel.BoostingTime > 0)
		{
			GameContext.Instance.GamePlayModel.PlayerModel.BoostingTime -= (int)(Time.deltaTime * 1000f);
		}
		else
		{
			GameContext.Instance.GamePlayModel.PlayerModel.BoostingPower = 0;
		}

		if (GameContext.Instance.GamePlayModel.PlayerModel.InfectedTime > 0)
		{
			GameContext.Instance.GamePlayModel.PlayerModel.InfectedTime -= (int)(Time.deltaTime * 1000f);
		}
		else
		{
			// Runs on every overview frame once the timer is out, so each such frame also clears
			// AttachedVillager on every HumanItem in the scene.
			Infect(0, 0);
		}

		// Keys are checked in order, so with several held the last one wins, e.g. Up plus Right
		// gives 90.
		if (Input.GetKey(KeyCode.UpArrow))
		{
			m_direction = 0;
			m_moveSpeed = GameContext.Instance.MasterDataModel.GodMaxSpeed;
		}
		if (Input.GetKey(KeyCode.DownArrow))
		{
			m_direction = 180;
			m_moveSpeed = GameContext.Instance.MasterDataModel.GodMaxSpeed;
		}
		if (Input.GetKey(KeyCode.LeftArrow))
		{
			m_direction = 270;
			m_moveSpeed = GameContext.Instance.MasterDataModel.GodMaxSpeed;
		}
		if (Input.GetKey(KeyCode.RightArrow))
		{
			m_direction = 90;
			m_moveSpeed = GameContext.Instance.MasterDataModel.GodMaxSpeed;

		}
		UpdateTouch();

		SetCamera();

		// Heading is in degrees with 0 along +z and 90 along +x, because x takes the sine and z
		// the cosine.
		float radians = m_direction * Mathf.Deg2Rad;
		Vector3 dir = new Vector3(Mathf.Sin(radians), 0f, Mathf.Cos(radians));
		Vector3 pos = transform.localPosition + dir * m_moveSpeed * Time.deltaTime;

		// Climbs back at 6 units per second after a landing, then snaps to the fly height.
		if (pos.y < GameContext.Instance.MasterDataModel.GodFlyHeight)
		{
			pos.y += Time.deltaTime * 6f;
		}
		else
		{
			pos.y = GameContext.Instance.MasterDataModel.GodFlyHeight;
		}
		FaceTo(m_direction, Utils.TimeLinearScale(5f));
		transform.localPosition = pos;

		// Position is already applied, so the bounce only flips the heading used next frame, and
		// only while outside the tile map bounds and still moving outward.
		if ((pos.x < GameContext.Instance.GamePlayModel.TileMap.MinBound.x && dir.x < 0) || (pos.x > GameContext.Instance.GamePlayModel.TileMap.MaxBound.x && dir.x > 0))
		{
			dir.x = -dir.x;
		}

		if ((pos.z < GameContext.Instance.GamePlayModel.TileMap.MinBound.z && dir.z < 0) || (pos.z > GameContext.Instance.GamePlayModel.TileMap.MaxBound.z && dir.z > 0))
		{
			dir.z = -dir.z;
		}
		m_direction = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;

		// Speed decays by 1 unit per second down to GodMinSpeed.
		m_moveSpeed -= Time.deltaTime;
		if (m_moveSpeed < GameContext.Instance.MasterDataModel.GodMinSpeed)
		{
			m_moveSpeed = GameContext.Instance.MasterDataModel.GodMinSpeed;
		}
	}

	private void UpdateSpell()
	{
		Time.timeScale = 0.75f;

		if (!audio.isPlaying)
		{
			audio.clip = AttackingSoundLoop;
			audio.Play();
		}

		if (m_currentMinigameStar == null)
		{
			SpawnMiniGameStar();
		}

		// A target that died mid-approach cancels the spell: overview resumes with speed 0, which
		// the next overview frame raises to GodMinSpeed.
		if (m_targetVillager != null && m_targetVillager.Life <= 0)
		{
			m_targetVillager = null;
		}
		if (m_targetVillager != null)
		{
			// Aims for a point at half the villager's height, 1.5 units from it on the side the
			// player approaches from.
			Vector3 targetPos = m_targetVillager.transform.localPosition;
			targetPos.y += m_targetVillager.Height * 0.5f;

			Vector3 dir = transform.localPosition - targetPos;
			dir.y = 0;
			if (dir.sqrMagnitude > 0)
			{
				dir = dir.normalized;
			}
			targetPos = targetPos + dir * 1.5f;

			Vector3 delta = targetPos - transform.localPosition;
			// These are squared distances. Beyond 1 unit the villager is told to attack the god
			// each frame, and beyond 0.5 units the player keeps closing at 4 units per second.
			// Within 0.5 the attack animation starts and the landing state takes over.
			if (delta.sqrMagnitude > 0.25f)
			{
				if (delta.sqrMagnitude > 1)
				{
					m_targetVillager.AttackGod();
				}
				delta = delta.normalized;
				transform.localPosition += delta * Time.deltaTime * 4;
			}
			else
			{
				SetAnimation(ANIM_START_ATTACK);
				m_state = STATE_LANDING;
			}

			FaceToDirection(-dir, Utils.TimeLinearScale(5f));
		}
		else
		{
			m_moveSpeed = 0;
			m_state = STATE_OVERVIEW;
		}

		SetCamera();
	}

	private void UpdateLanding()
	{
		Time.timeScale = 0.5f;

		if (!audio.isPlaying)
		{
			audio.clip = AttackingSoundLoop;
			audio.Play();
		}

		if (m_targetVillager != null)
		{
			Vector3 targetPos = m_targetVillager.transform.localPosition;
			targetPos.y += m_targetVillager.Height * 0.5f;

			Vector3 dir = transform.localPosition - targetPos;
			dir.y = 0;
			if (dir.sqrMagnitude > 0)
			{
				dir = dir.normalized;
			}
			targetPos = targetPos + dir * 1.5f;

			Vector3 delta = targetPos - transform.localPosition;
			if (delta.sqrMagnitude > 0.25f)
			{
				delta = delta.normalized;
				transform.localPosition += delta * Time.deltaTime * 4;
			}
			FaceToDirection(-dir, Utils.TimeLinearScale(5f));
		}

		AnimatorStateInfo currentAnimState = m_animator.GetCurrentAnimatorStateInfo(0);
		// The hit lands once the Attack animation is 70% through; clearing m_targetVillager
		// afterwards stops it repeating on later frames.
		if (currentAnimState.nameHash == ANIM_ATTACK)
		{
			if (m_currentMinigameStar == null)
			{
				SpawnMiniGameStar();
			}

			float currentProgress = currentAnimState.normalizedTime;
			if (currentProgress >= 0.7f && m_targetVillager != null)
			{
				GameObject attackEffect = (GameObject)GameObject.Instantiate(CommonResources.Instance.VillagerAttackEffect);
				attackEffect.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
				attackEffect.GetComponent<ExpiringObject>().AddChild(KamikazeEffectPrefab);
				Vector3 effectPos = m_targetVillager.transform.localPosition;
				effectPos.y += m_targetVillager.Height * 0.75f;
				attackEffect.transform.localPosition = effectPos;
				m_targetVillager.Sick(GameContext.Instance.GamePlayModel.PlayerModel.InfectedType);
				m_targetVillager.Hurt();
				audio.PlayOneShot(AttackHitSound);
				audio.PlayOneShot(AttackYellSound);

				// One Aedes plus one per two enhancements, by integer division: 3 enhancements
				// give 1 + 1 = 2.
				for (int i = 0; i < 1 + m_spellEnhancement / 2; i++)
				{
					ItemsSpawnerController.Instance.SpawnAedes();
				}
				
				m_targetVillager = null;
			}
		}
		else if (currentAnimState.nameHash == ANIM_END_ATTACK)
		{
			if (m_currentMinigameStar != null)
			{
				Destroy(m_currentMinigameStar.gameObject);
			}

			float currentProgress = currentAnimState.normalizedTime;
			if (currentProgress >= 1f)
			{
				SetAnimation(ANIM_FLY);
			}
		}
		else
		{
			// Any other animator state climbs at 4 units per second; once at fly height, overview
			// resumes with a tiny speed that the next overview frame raises to GodMinSpeed.
			Vector3 tempPos = transform.localPosition;
			if (tempPos.y < GameContext.Instance.MasterDataModel.GodFlyHeight)
			{
				tempPos.y += Time.deltaTime * 4;
			}
			else
			{
				tempPos.y = GameContext.Instance.MasterDataModel.GodFlyHeight;
				m_moveSpeed = 0.01f;
				m_state = STATE_OVERVIEW;
			}
			transform.localPosition = tempPos;
		}

		SetCamera();
	}

	private void SetCamera()
	{
		// Keeps the camera's rotation and places it GodCameraDistance back from the player along
		// the camera's forward axis.
		Vector3 cameraPos = transform.localPosition - Camera.main.transform.forward * GameContext.Instance.MasterDataModel.GodCameraDistance;
		Camera.main.transform.localPosition = cameraPos;
	}

	protected void FaceTo(float rot, float speed)
	{
		Quaternion q = transform.localRotation;	

		Vector3 euler = q.eulerAngles;
		// Turns by a fraction of the shortest signed yaw difference on each call instead of
		// snapping.
		euler.y += Utils.shortestAngle(euler.y, rot) * speed;
		q.eulerAngles = euler;
		
		transform.localRotation = q;
	}

	private void UpdateTouch()
	{
		bool touchDetected = false;
		Vector2 touchPos = Vector2.zero;

		// Detect touch
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);

			// Only the first touch counts; touches over the GUI and touches that have ended or
			// been cancelled are ignored.
			if (!Utils.IsTouchOnGUI(touch.position) && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
			{
				touchPos = touch.position;
				touchDetected = true;
			}
		}

		if (touchDetected)
		{
			// Acts only on the first frame of a touch; holding the finger down does nothing more
			// until it lifts.
			if (!m_touchBegan)
			{
				Vector3 currPos = transform.localPosition;

				//spawn smoke
				Ray r = Camera.main.ScreenPointToRay(touchPos);
				// Projects the touch onto a horizontal plane at the player's height to find where
				// the smoke appears.
				Plane xz = new Plane(Vector3.up, currPos);
				float dist;
				if (xz.Raycast(r, out dist))
				{
					GameObject smokeEffect = (GameObject)GameObject.Instantiate(CommonResources.Instance.GodTouchEffect);
					smokeEffect.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
					smokeEffect.GetComponent<ExpiringObject>().AddChild(SmokePrefab);

					Vector3 pos = r.GetPoint(dist);
					smokeEffect.transform.localPosition = pos;

					//set direction
					float radians = m_direction * Mathf.Deg2Rad;
					Vector3 dir = new Vector3(Mathf.Sin(radians), 0f, Mathf.Cos(radians));
					// Points from the touch toward the player, so a tap steers the player away
					// from where the screen was touched.
					Vector3 pointDir = transform.localPosition - pos;
					float distance = pointDir.magnitude * GameContext.Instance.MasterDataModel.GodSpeedTouchModifier;

					// Close touches give the full boost and distant ones the reciprocal: a scaled
					// distance of 4 adds 0.25 * 0.5 = 0.125 speed, then the total is capped at
					// GodMaxSpeed.
					if (distance < 1f)
					{
						distance = 1f;
					}
					else
					{
						distance = 1f / distance;
					}
					m_moveSpeed += distance * 0.5f;
					if (m_moveSpeed > GameContext.Instance.MasterDataModel.GodMaxSpeed)
					{
						m_moveSpeed = GameContext.Instance.MasterDataModel.GodMaxSpeed;
					}

					// Blends the current heading with the away vector weighted by GodTurnSpeed.
					dir = (dir + pointDir.normalized * GameContext.Instance.MasterDataModel.GodTurnSpeed).normalized;
					m_direction = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;

					// Limits the buzz to once per 0.25 s; the timer keeps counting down on every
					// frame, touched or not.
					if (m_buzzTimeOut <= 0)
					{
						m_buzzTimeOut = 0.25f;
						audio.PlayOneShot(BuzzSound);
					}
				}
			}
			m_touchBegan = true;
		}
		else
		{
			m_touchBegan = false;
		}
		m_buzzTimeOut -= Time.deltaTime;
	}

	private void UpdateCheat()
	{
	}
	#endregion

	public void KamikazeAttack(Villager target)
	{
		// Ignored unless in overview flight with the villager outside, and it only starts when the
		// player carries an infection type above 0.
		if (m_state != STATE_OVERVIEW || target.IsInTheHouse)
		{
			return;
		}

		m_targetInfectType = GameContext.Instance.GamePlayModel.PlayerModel.InfectedType;
		if (m_targetInfectType > 0)
		{
			m_spellEnhancement = 0;
			m_state = STATE_SPELL;
			SetAnimation(ANIM_FLY);
			m_targetVillager = target;
		}
	}

	public void Infect(int infectType, int time)
	{
		// Detaches every HumanItem from its villager before the new infection takes effect.
		HumanItem[] humanItems = FindObjectsOfType<HumanItem>();
		foreach (HumanItem humanItem in humanItems)
		{
			humanItem.AttachedVillager = null;
		}

		GameContext.Instance.GamePlayModel.PlayerModel.InfectedType = infectType;
		GameContext.Instance.GamePlayModel.PlayerModel.InfectedTime = time;

		if (infectType > 0)
		{
			for (int i = GameContext.Instance.GamePlayModel.Villagers.Count - 1; i >= 0; i--)
			{
				Villager villager = GameContext.Instance.GamePlayModel.Villagers[i];
				// Villagers sharing no immunity bit with the infection each get a 50% chance of a
				// HumanItem; SpawnHumanItem skips those inside a house.
				if ((villager.ImmunityMask & infectType) == 0)
				{
					if (UnityEngine.Random.Range(0, 100) < 50)
					{
						SpawnHumanItem(villager);
					}
				}
			}
		}
	}

	private void SpawnHumanItem(Villager villager)
	{
		if (!villager.IsInTheHouse)
		{
			GameObject humanItem = GameObject.Instantiate(CommonResources.Instance.HumanItemPrefab) as GameObject;
			humanItem.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
			humanItem.GetComponent<HumanItem>().AttachedVillager = villager;
		}
	}

	#region utils
	private void SetAnimation(int anim, bool forced=false)
	{
		// Skips restarting the current state unless forced; a zero-length CrossFade on layer 0
		// switches immediately.
		if (m_currentAnimation != anim || forced)
		{
			m_currentAnimation = anim;

			m_animator.CrossFade(anim, 0f, 0);
		}
	}

	public void FaceToDirection(Vector3 direction, float speed)
	{
		FaceTo(Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, speed);
	}

	public void Ensnared()
	{
		// Removes a share of the current speed equal to TimeLinearScale of CurtainEffectiveness.
		m_moveSpeed += -m_moveSpeed * Utils.TimeLinearScale(GameContext.Instance.MasterDataModel.CurtainEffectiveness);
	}

	public void EnhanceSpell()
	{
		m_spellEnhancement ++;
	}

	public void SpawnMiniGameStar()
	{
		GameObject star = NGUITools.AddChild(m_minigameRoot, CommonResources.Instance.MinigameStarPrefab);
		// Places the star at radius 160 at the current angle, then shifts the angle 30 to 59
		// degrees either way for the next star. Wrapping by 360 keeps the value near one turn
		// without moving any position, since sine and cosine repeat.
		Vector2 direction = new Vector2(Mathf.Cos(m_minigameStarSpawnDirection * Mathf.Deg2Rad), Mathf.Sin(m_minigameStarSpawnDirection * Mathf.Deg2Rad));
		m_minigameStarSpawnDirection += (UnityEngine.Random.Range(0, 100) < 50? 1: -1) * UnityEngine.Random.Range(30, 60);

		if (m_minigameStarSpawnDirection > 360)
		{
			m_minigameStarSpawnDirection -= 360;
		}
		else if (m_minigameStarSpawnDirection < -360)
		{
			m_minigameStarSpawnDirection += 360;
		}

		star.transform.localPosition = direction * 160;
		MinigameStar component = star.GetComponent<MinigameStar>();
		component.Player = this;

		m_currentMinigameStar = component;
	}

	public void TakeHit()
	{
		audio.PlayOneShot(TakeHitSound);

		// A hit stops the player, costs VillagerDamageGodValue life and forces overview,
		// abandoning any spell or landing in progress.
		m_moveSpeed = 0;

		GameContext.Instance.GamePlayModel.PlayerModel.Life -= GameContext.Instance.MasterDataModel.VillagerDamageGodValue;

		m_state = STATE_OVERVIEW;
	}

	public int Defend
	{
		get
		{
			return m_spellEnhancement;
		}
	}

	public bool IsTargettingVillager(Villager villager)
	{
		// Compares by reference, so passing null returns true whenever there is no target.
		return m_targetVillager == villager;
	}

	public void SetOverview()
	{
		m_state = STATE_OVERVIEW;
	}
	#endregion

	public void OnTakeItem()
	{
		audio.PlayOneShot(TakeItemSound);
	}
}
