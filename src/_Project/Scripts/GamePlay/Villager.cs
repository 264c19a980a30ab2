 /**
 * 村人
 */
using UnityEngine;
using RVO;

/// <summary>
/// Per-frame state machine for one villager. Update runs disease and body-heat bookkeeping first,
/// then dispatches on m_state, then eases roof transparency and snaps height to the terrain.
/// Movement goes through an RVO agent that is registered once in SetStartingLocation; Update does
/// nothing beyond the dying-effect check until that agent exists. The wander, learning, teaching,
/// healing, spraying and bounty hooks are empty virtual methods that do nothing in this class.
/// </summary>
public class Villager : MonoBehaviour {

    /// <summary>
    /// Passed as the mask argument to addAgent when the villager's RVO agent is created.
    /// </summary>
    public const int RVO_MASK = 1;
	public const float MAX_CLIMBING_HEIGHT = 0.5f;
    //エフェクト
    public GameObject[] AttackFX;
    /// <summary>
    /// Instantiated once while the infection timer runs, as a child 0.2 above the villager's
    /// origin; destroyed once the infected type is back to 0.
    /// </summary>
    public GameObject SickFX;
    /// <summary>
    /// Instantiated once when life reaches zero or below, as a child placed one unit above the
    /// renderer's height.
    /// </summary>
    public GameObject DyingFX;
	
	//状態列挙
	public enum EState
	{
		IDLE = 0,	//IDLE
		WANDER,		//歩き回る
		ATTACK,		//蚊に攻撃中
        ATTACK_GOD, //神様に攻撃中
		DYING,		//死にかけ
		TEACHING,	//教えてる
		LEARNING,	//習ってる
		HEALING,	//治療してる
		CURING,		//治療受けてる
		HURT,		//攻撃受けた
		SPRAYING,	//防護中
		FLYUP,		//上昇中
		FLYING,		//浮遊中
		LANDING,	//着陸中
        COLLECT_BOUNTY, // 賞金集め始め
        GET_BOUNTY,     // 賞金取得動画再生中
        RETURN_BOUNTY,  // 賞金返却動画再生中
	}
	
	//メンバ変数
	protected EState m_state = EState.WANDER;
    protected int m_typeId = 0;
    /// <summary>
    /// Read only when the RVO defaults are set in SetStartingLocation, so changing it after
    /// registration does not change the agent's max speed here.
    /// </summary>
    protected float m_movingSpeed = 1.0f;
    /// <summary>
    /// -1 means no RVO agent yet; Update skips disease and state logic while it is negative.
    /// </summary>
    protected int m_rvoId = -1;

    /// <summary>
    /// Set to null by SetStartingLocation; not read elsewhere in this class.
    /// </summary>
    protected Waypoint m_lastOccupiedWaypoint = null;
    /// <summary>
    /// Must be non-null before Update runs with a material, because UpdateTransparency,
    /// HasReachWaypoint and IsInTheHouse dereference it; SetStartingLocation sets it and registers
    /// the agent together.
    /// </summary>
    protected Waypoint m_occupyingWaypoint = null;

    //攻撃・教育
	protected int m_attackCooldown = 0;
	/// <summary>
	/// Adds VillagerLevelUpHitChance per level to hit chance; drops by one at the end of each
	/// infection but never below zero.
	/// </summary>
	protected int m_educationLevel = 0;

    // life
	protected int m_life = 0;

    // 感染回数と免疫フラグ
	protected int m_infectionsCount = 0;
    /// <summary>
    /// Bitwise OR of every infection type that has run its course; Sick refuses any type sharing a
    /// bit with it.
    /// </summary>
    protected int m_immunityMask = 0;

    //病気
    protected int m_infectedType = 0;
    /// <summary>
    /// Remaining infection time in milliseconds, counted down by deltaTime * 1000 each frame.
    /// </summary>
    protected int m_infectedTimeOut = 0;

    // 体温
    protected float m_bodyHeat = 36.5f;

    //マテリアル
    protected Material m_material = null;
    /// <summary>
    /// Tracks which shader is on the material, so each shader swap happens only once per crossing
    /// of the 0.9 threshold.
    /// </summary>
    protected bool m_isTranslucent = false;
    /// <summary>
    /// Current alpha, eased toward m_targetTranslucentLevel each frame.
    /// </summary>
    protected float m_translucentLevel = 1.0f;
    /// <summary>
    /// 0 while inside a roofed waypoint's area, 1 otherwise.
    /// </summary>
    protected float m_targetTranslucentLevel = 1.0f;

    // Height
    protected float m_height = 1.0f;

    //目標
    protected AedesMinion m_attackTarget = null;
    /// <summary>
    /// Player targeted by ATTACK_GOD; it must be set while HitChanceGod is read.
    /// </summary>
    protected PlayerController m_attackGod = null;

    //病気エフェクト
    protected GameObject m_sickEffect = null;
    /// <summary>
    /// Doubles as a once-only flag: while non-null, Update does not spawn another dying effect.
    /// </summary>
    protected GameObject m_dyingEffect = null;

    //アニメータ
    protected Animator m_animator = null;
    /// <summary>
    /// Hash last passed to CrossFade; SetAnimation compares against it so a state only restarts its
    /// clip when it changes.
    /// </summary>
    protected int m_currentAnimation;
    /// <summary>
    /// Full-path hashes; the update methods compare them with the layer-0
    /// AnimatorStateInfo.nameHash before trusting normalizedTime.
    /// </summary>
    protected static int ANIM_IDLE = Animator.StringToHash("Base Layer.Idle");
    protected static int ANIM_WALK = Animator.StringToHash("Base Layer.Walk");
    protected static int ANIM_ATTACK = Animator.StringToHash("Base Layer.Attack");
    protected static int ANIM_HURT = Animator.StringToHash("Base Layer.Hurt");

    protected static int ANIM_FLYUP = Animator.StringToHash("Base Layer.FlyUp");
    protected static int ANIM_FLYING = Animator.StringToHash("Base Layer.Flying");
    protected static int ANIM_ATTACKHIGH = Animator.StringToHash("Base Layer.AttackHigh");

    void Awake()
    {
        //アニメーター検索
        m_animator = GetComponentInChildren<Animator>();
        // Makes a later SetAnimation(ANIM_WALK) issue no crossfade.
        m_currentAnimation = ANIM_WALK;

        //マテリアル取得
        Renderer renderer = GetComponentInChildren<Renderer>();
        if (renderer != null)
        {
            // Unity's Renderer.material returns a per-instance material, so the shader swaps and
            // _Alpha writes in UpdateTransparency affect only this villager.
            m_material = renderer.material;
        }

        // World-space vertical extent of the renderer; used as the head offset for jump-range
        // tests and for placing the dying effect.
        m_height = renderer.bounds.size.y;

        m_isTranslucent = false;
        m_translucentLevel = 1.0f;
        m_targetTranslucentLevel = 1.0f;

        //バランス調整用パラメータ類
        m_life = GameContext.Instance.MasterDataModel.GetVillagerRandomLife();
        m_educationLevel = 0;
        m_immunityMask = 0;
        m_infectionsCount = 0;
        m_infectedType = 0;
        m_infectedTimeOut = 0;

        // 37 is the resting temperature Update cools back to, replacing the field's initial 36.5.
        m_bodyHeat = 37.0f;
    }

    /// <summary>
    /// Places the villager one unit from the waypoint horizontally and registers the RVO agent if
    /// none exists yet; calling it again moves the villager but keeps the agent.
    /// </summary>
    public virtual void SetStartingLocation(Waypoint waypoint)
    {
        m_lastOccupiedWaypoint = null;
        m_occupyingWaypoint = waypoint;

        //位置をofssetしておく.
        Vector3 offset = new Vector3(Random.Range(-1.0f, 1.0f), 0.0f, Random.Range(-1.0f, 1.0f));
        // A random offset is normalized to length one, e.g. (0.3, 0, -0.4) becomes (0.6, 0, -0.8);
        // the zero vector cannot be normalized, so Vector3.one is used instead.
        if (offset.sqrMagnitude > 0.0f)
        {
            offset = offset.normalized;
        }
        else
        {
            offset = Vector3.one;
        }

        this.transform.localPosition = waypoint.transform.localPosition + offset;

        //RVOにエージェントを登録しておく
        if (m_rvoId < 0)
        {
            float radius = 0.25f;
            float neighborDist = 1.0f;
            Simulator.Instance.setAgentDefaults(neighborDist, 30, 30.0f, 10.0f, radius, m_movingSpeed, RVO.Vector2.Zero);

            m_rvoId = Simulator.Instance.addAgent(this.transform.localPosition, RVO_MASK);
            // A zero preferred velocity keeps the agent standing until a state gives it one.
            Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);
        }
    }

    protected virtual void Update()
    {
        if (m_state == EState.DYING)
            return;

        // Runs before the registration check, so even an unregistered villager gets its dying
        // effect; life at zero does not change m_state.
        if (m_life <= 0 && m_dyingEffect == null)
        {
            m_dyingEffect = Instantiate(DyingFX) as GameObject;
            m_dyingEffect.transform.parent = this.transform;
            m_dyingEffect.transform.localPosition = new Vector3(0.0f, m_height+1.0f, 0.0f);

            m_bodyHeat = 0.0f;
        }

        //RVOへの登録チェック.
        if (m_rvoId < 0)
            return;

        //非感染状態ならばエフェクトを消して体温を戻す
        if (m_infectedType == 0)
        {
            // Forcing the timer to 0 keeps the damage block below from running for an uninfected
            // villager.
            m_infectedTimeOut = 0;
            if (m_sickEffect != null)
            {
                GameObject.Destroy(m_sickEffect);
                m_sickEffect = null;
            }

            // Cools at HeatingSpeed degrees per second with a floor of 37, e.g. 39 with speed 2
            // and a 0.5 s frame gives 38.
            if (m_bodyHeat > 37.0f)
            {
                m_bodyHeat -= Time.deltaTime * GameContext.Instance.MasterDataModel.HeatingSpeed;
                if (m_bodyHeat < 37.0f)
                {
                    m_bodyHeat = 37.0f;
                }
            }
        }

        // Heats at the same rate up to a cap of 40 while infected.
        if (m_infectedTimeOut > 0)
        {
            if (m_bodyHeat < 40.0f)
            {
                m_bodyHeat += Time.deltaTime * GameContext.Instance.MasterDataModel.HeatingSpeed;
                if (m_bodyHeat > 40.0f)
                {
                    m_bodyHeat = 40.0f;
                }
            }

            if(m_sickEffect == null)
            {
                m_sickEffect = Instantiate(SickFX) as GameObject;
                m_sickEffect.transform.parent = this.transform;
                m_sickEffect.transform.localPosition = new Vector3(0.0f, 0.2f, 0.0f);
            }

            //ウィルスによるダメージ
            int timeStep = (int)(Time.deltaTime*1000.0f);
            m_infectedTimeOut -= timeStep;
            m_life -= Random.Range(0, timeStep);
        }
        else if(m_infectedType != 0)
        {
            //感染終了
            m_immunityMask |= m_infectedType;
			// update infection count 
			m_infectionsCount++;
            m_infectedType = 0;

			// too many infections kill the villager
			if (m_infectionsCount >= GameContext.Instance.MasterDataModel.MaxToleratedInfections) {
				// Life 0 makes the next Update spawn the dying effect.
				m_life = 0;
			}

            if (m_educationLevel > 0)
			{
				m_educationLevel--;
			}
        }

        switch (m_state)
        {
            // まったり
            case EState.IDLE:
                UpdateIdle();
                break;

            // 散歩
            case EState.WANDER:
                UpdateWander();
                break;

            // 蚊に攻撃
            case EState.ATTACK:
                UpdateAttack();
                break;

            //神に攻撃
            case EState.ATTACK_GOD:
                UpdateAttackGod();
                break;

            //学習中
            case EState.LEARNING:
                UpdateLearning();
                break;

            //治療受け中
            case EState.CURING:
                UpdateCuring();
                break;

            //啓蒙中
            case EState.TEACHING:
                UpdateTeaching();
                break;

            //医療中.
            case EState.HEALING:
                UpdateHealing();
                break;

            //ダメージ
            case EState.HURT:
                UpdateHurt();
                break;

            //防護中
            case EState.SPRAYING:
                UpdateSpraying();
                break;

            // 賞金集め出発
            case EState.COLLECT_BOUNTY:
                UpdateCollectBounty();
                break;
                               
            // 賞金reveal中
            case EState.GET_BOUNTY:
                UpdateGetBounty();
                break;

            // 賞金返却中
            case EState.RETURN_BOUNTY:
                UpdateReturnBounty();
                break;
        }

        // Runs after the state update so the alpha reflects this frame's position.
        UpdateTransparency();

        //地形との合わせ込み.
        Vector3 pos = this.transform.localPosition;
        // Replaces any height set by the state logic with the terrain height at the final
        // position.
        pos.y = GameContext.Instance.GamePlayModel.TileMap.SampleTerrainHeight(pos);
        this.transform.localPosition = pos;
    }

    // -----------------------------
    // 攻撃状態の更新.
    // -----------------------------
    protected void UpdateAttack()
    {
        SetAnimation(ANIM_ATTACK);
        // The transform is moved directly during the attack, so the RVO agent is held still.
        Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);

        //ターゲットが死んだらキャンセル
        if (m_attackTarget != null && m_attackTarget.IsDying)
        {
            m_attackTarget = null;
        }

        AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
        // Until the animator reports the Attack state, normalizedTime may still belong to the
        // previous clip, so nothing happens.
        if (info.nameHash == ANIM_ATTACK)
        {
            //近寄る
            if (m_attackTarget != null)
            {
                Vector3 pos = this.transform.localPosition;
                Vector3 tpos = m_attackTarget.transform.localPosition;

                Vector3 delta = tpos - pos;
                // Steps toward the target by the gap scaled by Utils.TimeLinearScale(2.0f),
                // keeping the current height.
                pos += delta*Utils.TimeLinearScale(2.0f);
                pos.y = this.transform.localPosition.y;
                this.transform.localPosition = pos;

                //向きをそろえる
                FaceToDirection(delta, Utils.TimeLinearScale(5.0f));
            }

            if (info.normalizedTime >= 1.0f)
            {
                // Copies the transform into the RVO agent so the simulation resumes from where the
                // approach left the villager.
                Simulator.Instance.setAgentPositionUnity3D(m_rvoId, this.transform.localPosition);
                m_attackTarget = null;
                m_state = EState.IDLE;
            }
            else if (info.normalizedTime >= 0.5f && m_attackTarget != null)
            {
                // Reads HitChance while m_attackTarget is still set, as it needs the target's
                // Defend. Example: base 50, 10 per level, level 2, Defend 20 gives 50 (unless the
                // floor is higher), so a roll of 0 to 49 hits.
                if (Random.Range(0, 100) < HitChance)
                {
                    // The effect is parented to the scene root, not the villager, and placed at
                    // the target.
                    GameObject fxRoot = Instantiate (CommonResources.Instance.VillagerAttackEffect) as GameObject;
                    fxRoot.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
                    fxRoot.GetComponent<ExpiringObject>().AddChild(AttackFX[Random.Range(0, AttackFX.Length)]);
                    fxRoot.transform.localPosition = m_attackTarget.transform.localPosition;

                    //ターゲットにダメージ
                    m_attackTarget.TakeHit(this);
                }
                // Cleared whether or not the hit landed, so each attack rolls at most once.
                m_attackTarget = null;
            }
        }
    }

    // ----------------------------------
    // 神への攻撃状態の更新.
    // ----------------------------------
    protected void UpdateAttackGod()
    {
        SetAnimation(ANIM_ATTACK);
        Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);

        AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
        if (info.nameHash == ANIM_ATTACK)
        {
            //近寄る
            if (m_attackGod != null)
            {
                Vector3 pos = this.transform.localPosition;
                Vector3 tpos = m_attackGod.transform.localPosition;

                Vector3 delta = tpos - pos;
                pos += delta * Utils.TimeLinearScale(2.0f);
                pos.y = this.transform.localPosition.y;
                this.transform.localPosition = pos;

                //向きをそろえる
                FaceToDirection(delta, Utils.TimeLinearScale(5.0f));
            }

            if (info.normalizedTime >= 1.0f)
            {
                // Same position sync as the mosquito attack; m_attackGod was already cleared at
                // the half-way roll.
                Simulator.Instance.setAgentPositionUnity3D(m_rvoId, this.transform.localPosition);
                m_state = EState.IDLE;
            }
            else if (info.normalizedTime >= 0.5f && m_attackGod != null)
            {
                //神への命中率はレベルに関わらず3/4に下げる
                if (Random.Range(0, 100) < HitChanceGod*3/4)
                {
                    GameObject fxRoot = Instantiate(CommonResources.Instance.VillagerAttackEffect) as GameObject;
                    fxRoot.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
                    fxRoot.GetComponent<ExpiringObject>().AddChild(AttackFX[Random.Range(0, AttackFX.Length)]);
                    fxRoot.transform.localPosition = m_attackGod.transform.localPosition;

                    //ターゲットにダメージ
                    m_attackGod.TakeHit();
                }
                // Cleared after the single roll, so later frames of the same clip do not roll
                // again.
                m_attackGod = null;
            }
        }
    }

    // ----------------------------------
    // IDLE状態の更新.
    // ----------------------------------
    protected void UpdateIdle()
    {
        SetAnimation(ANIM_IDLE);

        // Standing still while the idle clip plays once.
        Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);

        AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
        if (info.nameHash == ANIM_IDLE)
        {
            if (info.normalizedTime >= 1.0f)
            {
                // The idle clip runs once, then the agent is resynced and the villager goes back
                // to WANDER.
                Simulator.Instance.setAgentPositionUnity3D(m_rvoId, this.transform.localPosition);
                m_state = EState.WANDER;
            }
        }
    }

    // ----------------------------------
    // Hurt状態の更新.
    // ----------------------------------
    protected void UpdateHurt()
    {
        SetAnimation(ANIM_HURT);
        Simulator.Instance.setAgentPrefVelocity(m_rvoId, Vector3.zero);

        AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
        if (info.nameHash == ANIM_HURT)
        {
            if (info.normalizedTime >= 1.0f)
            {
                // The hurt clip also ends in WANDER, not IDLE.
                Simulator.Instance.setAgentPositionUnity3D(m_rvoId, this.transform.localPosition);
                m_state = EState.WANDER;
            }
        }
    }

    // ----------------------------------
    // Wander状態の更新.
    // ----------------------------------
    protected virtual void UpdateWander()
    {
    }

    // ----------------------------------
    // Learning状態の更新.
    // ----------------------------------
    protected virtual void UpdateLearning()
    {
    }

    // ----------------------------------
    // Curing状態の更新.
    // ----------------------------------
    protected virtual void UpdateCuring()
    {
    }

    // ----------------------------------
    // Teaching状態の更新.
    // ----------------------------------
    protected virtual void UpdateTeaching()
    {
    }

    // ----------------------------------
    // Healing状態の更新.
    // ----------------------------------
    protected virtual void UpdateHealing()
    {
    }

	// ----------------------------------
	// 防護中.
	// ----------------------------------
	protected virtual void UpdateSpraying()
	{
	}

    // ----------------------------------
    // 賞金集め出発.
    // ----------------------------------
    protected virtual void UpdateCollectBounty()
    {
    }

    // ----------------------------------
    // 賞金reveal中..
    // ----------------------------------
    protected virtual void UpdateGetBounty()
    {
    }

    // ----------------------------------
    // 賞金返却中.
    // ----------------------------------
    protected virtual void UpdateReturnBounty()
    {
    }

    // ----------------------------------
    // 透明遷移.
    // ----------------------------------
    protected void UpdateTransparency()
    {
        // Without a material nothing is eased or swapped.
        if (m_material != null)
        {
            // Only TypeId 1 waypoints can make the villager translucent, the same test
            // IsInTheHouse uses.
            if (m_occupyingWaypoint.TypeId == 1)
            {
                // Area is tested against the position relative to the waypoint.
                Vector3 localPos = this.transform.localPosition - m_occupyingWaypoint.transform.localPosition;
                m_targetTranslucentLevel = (m_occupyingWaypoint.Area.Contains(localPos)) ? 0.0f : 1.0f;
            }
            else
            {
                m_targetTranslucentLevel = 1.0f;
            }

            // Eases the alpha by a fraction of the remaining gap scaled by
            // Utils.TimeLinearScale(3.0f).
            m_translucentLevel += (m_targetTranslucentLevel - m_translucentLevel) * Utils.TimeLinearScale(3.0f);

            // Below 0.9 the translucent shader is swapped in once and _Alpha is written every
            // frame. Leaving a house, alpha climbs from 0 and the solid shader returns once it
            // passes 0.9.
            if (m_translucentLevel < 0.9f)
            {
                if (m_isTranslucent == false)
                {
                    m_material.shader = GameContext.Instance.GetShader("Shaders/Villager_Translucent");
                    m_isTranslucent = true;
                }

                m_material.SetFloat("_Alpha", m_translucentLevel);
            }
            else if (m_isTranslucent == true)
            {
                m_material.shader = GameContext.Instance.GetShader("Shaders/Villager_Solid");
                m_isTranslucent = false;
            }
        }
    }

    // ----------------------------------
    // 表面に出る.
    // ----------------------------------
    public void SetColliding()
    {
        // Collision is off on a TypeId 1 waypoint and on anywhere else, including when no waypoint
        // is set.
        Simulator.Instance.setAgentColliding(m_rvoId, (m_occupyingWaypoint != null) ? (m_occupyingWaypoint.TypeId != 1) : true);
    }

    // ----------------------------------
    // 目的地に到達したか.
    // ----------------------------------
    public bool HasReachWaypoint()
    {
        Vector3 offset = m_occupyingWaypoint.transform.localPosition - this.transform.localPosition;
        offset.y = 0.0f;

        // Horizontal distance under 0.5, compared squared: an offset of (0.3, 0.4) gives exactly
        // 0.25 and does not count.
        return offset.sqrMagnitude < (0.5f * 0.5f);
    }
	
	// ----------------------------------
	// 現在の向きを指定した角度に向ける
	// ----------------------------------
	protected void FaceTo(float rot, float speed)
	{
		Quaternion rotTemp = transform.localRotation;
		Vector3 anlTemp = rotTemp.eulerAngles;		
		// Only yaw changes; speed is the share of Utils.shortestAngle's result applied this call,
		// so 1 turns fully and 0.5 turns half.
		anlTemp.y += Utils.shortestAngle(anlTemp.y, rot) * speed;
		rotTemp.eulerAngles = anlTemp;
		transform.localRotation = rotTemp;
	}
	
	// ----------------------------------
	// 指定した方向に向く
	// ----------------------------------
	public void FaceToDirection(Vector3 direction, float speed)
	{
		// Atan2(x, z) measures yaw from +z toward +x, e.g. direction (1, 0, 0) gives 90 degrees.
		FaceTo(Mathf.Atan2(direction.x, direction.z)*Mathf.Rad2Deg, speed);
	}
	
	// ----------------------------------
	// 上空のAedesへの攻撃試行.
	// ----------------------------------
	public bool AttackSpecific(AedesMinion minion)
	{
		// Only an idle or wandering villager can start an attack; cooldown is not checked here.
		if(m_state == EState.IDLE || m_state == EState.WANDER)
		{
			Vector3 pos = transform.localPosition;
			pos.y += Height;

			// The minion must lie strictly between head + VillagerJumpHeight and head +
			// MaxVillagerJumpHeight. With height 1.8 on ground 0, jump 0.5 and max 2.5, that is y
			// in (2.3, 4.3).
			if(minion.transform.localPosition.y > pos.y+GameContext.Instance.MasterDataModel.VillagerJumpHeight)
			{
				if(minion.transform.localPosition.y < pos.y+GameContext.Instance.MasterDataModel.MaxVillagerJumpHeight)
				{
					m_attackCooldown = GameContext.Instance.MasterDataModel.VillagerAttackTimeOut;
					m_state = EState.ATTACK;
					m_attackTarget = minion;

					return true;
				}
			}
		}

		return false;
	}
	
      public virtual void AttackNearbyAedesMinions()
	{
		// The cooldown and free-target gates are checked once here rather than in AttackSpecific.
		if ((m_attackCooldown <= 0) && ( null == m_attackTarget ) ) {
			if( (m_state == EState.IDLE) || (m_state == EState.WANDER)) {

				// Neighbors come from the RVO agent; each is matched to a minion by RVO id.
				var neighbors = Simulator.Instance.getAgentEnemyNeighbors(m_rvoId);
				foreach(Agent n in neighbors) {
					foreach(var m in GameContext.Instance.GamePlayModel.AedesMinions) {
						if( m.RVOId == n.id_ ) {
							if(AttackSpecific(m)) {
								// Exits only the inner loop, but once the state is ATTACK every
								// later AttackSpecific call fails, so the first minion in range
								// wins.
								break;
							}
						}
					}
				}
			}
		}
	}
	
    // ----------------------------------
    //　プレイヤーへの攻撃試行
    // ----------------------------------
    public bool AttackGod()
    {
        // 状態異常で無いなら.
        if (m_state == EState.IDLE || m_state == EState.WANDER)
        {
            Vector3 pos = transform.localPosition;
            pos.y += Height;

            PlayerController player = GameContext.Instance.GamePlayModel.Player;

            // プレイヤーが跳躍範囲内の高さにいる時のみ攻撃に移行.
            if (player.transform.localPosition.y > pos.y + GameContext.Instance.MasterDataModel.VillagerJumpHeight)
            {
                if (player.transform.localPosition.y < pos.y + GameContext.Instance.MasterDataModel.MaxVillagerJumpHeight)
                {
                    m_attackCooldown = GameContext.Instance.MasterDataModel.VillagerAttackTimeOut;
                    m_state = EState.ATTACK_GOD;
                    m_attackGod = player;

                    return true;
                }
            }
        }

        return false;
    }

    // ----------------------------------
    // 病気に感染.
    // ----------------------------------
    public void Sick(int infectType)
	{
        // Ignored while already infected or when any bit of the type is immune, e.g. immunity
        // 0b011 refuses 0b010 and accepts 0b100.
        if(m_infectedType == 0 && (m_immunityMask & infectType) == 0)
        {
            m_infectedType = infectType;
            // A fresh infection always starts from BaseDiseaseTime milliseconds.
            m_infectedTimeOut = GameContext.Instance.MasterDataModel.BaseDiseaseTime;
        }
	}
	
		// ----------------------------------
		// 村人の死亡.
		// ----------------------------------
		public void Kill()
		{
			// The RVO agent is deactivated rather than removed, so its id stays allocated.
			Simulator.Instance.setAgentActive(m_rvoId, false);
			
			if (m_dyingEffect != null) {
				GameObject.Destroy (m_dyingEffect);
				m_dyingEffect = null;
			}
			
			GameObject.Destroy(this.gameObject);
		}


        // ~
        // ダメージを受けた.
        // ~
        public void Hurt()
        {
            //待機/散歩/勉強中/教育中/神への攻撃中ならば中断.
            if (m_state == EState.IDLE || m_state == EState.WANDER || m_state == EState.LEARNING || m_state == EState.TEACHING || m_state == EState.ATTACK_GOD)
            {
                // Forcing restarts the hurt clip even if HURT was the last animation played;
                // ATTACK, healing and curing states are not interrupted.
                SetAnimation(ANIM_HURT, true);
                m_state = EState.HURT;
            }
        }

    
    // ~
    // 病気の治療.
    // ~
   
    public void Heal() {
		//治療でLifeはランダムな最大値まで回復する
		m_life = Utils.Max (m_life, GameContext.Instance.MasterDataModel.GetVillagerRandomLife ());
    }

    // ~
    // 啓蒙教育.
    // ~
    public void GainEducation()
    {
        // No upper bound; each level adds VillagerLevelUpHitChance.
        m_educationLevel++;
    }

    // ~
    // 医療による治療を試みる
    // ~
    public virtual void HealNearbyVillagersAsDoctor()
    {
    }

    // ~
    // 啓蒙教育を行う.
    // ~
    public virtual void PreachNearbyVillagersAsTeacher()
    {
    }

    // ~
    // 学習試行.
    // ~
    public virtual bool Learn( Villager teacher)
    {
        return false;
    }

    // ~
    // 治療試行.
    // ~
    public virtual bool Cure(Villager teacher)
    {
        return false;
    }

    // ~
    // 攻撃力.
    // ~
    public int AttackDamage { get { return 600 * 6000; } }

    // ~
    // Hit率.
    // ~
    public int HitChance
    {
        get
        {
            // Dereferences m_attackTarget, so it may only be read while a mosquito target is set.
            int chance = GameContext.Instance.MasterDataModel.VillagerBaseHitChance + GameContext.Instance.MasterDataModel.VillagerLevelUpHitChance * m_educationLevel;
            // Utils.Max applies VillagerLeastHitChance as a floor after subtracting the target's
            // Defend.
            return Utils.Max(chance - m_attackTarget.Defend, GameContext.Instance.MasterDataModel.VillagerLeastHitChance);
        }
    }

    // ~
    // 神の防御で落ちたHit率.
    // ~
    public int HitChanceGod
    {
        get
        {
            int chance = GameContext.Instance.MasterDataModel.VillagerBaseHitChance + GameContext.Instance.MasterDataModel.VillagerLevelUpHitChance * m_educationLevel;
            // Same formula as HitChance, against the player's Defend; m_attackGod must be set.
            return Utils.Max(chance - m_attackGod.Defend, GameContext.Instance.MasterDataModel.VillagerLeastHitChance);
        }
    }

    // ~
    // RVO登録ID.
    // ~
    public int RVOId { get { return m_rvoId; } }

    // ~
    // 身長.
    // ~
    public float Height { get { return m_height; } }

    // ~
    // センサ半径の二乗.
    // ~
    public float SqrSensorRange { get { return 9.0f; } }

    // ~
    // 教育度.
    // ~
	public int EducationLevel { 
		get { return m_educationLevel; }
		set { m_educationLevel = value; }
	}
	
	public int ImmunityMask
	{
		get { return m_immunityMask; }
		set { m_immunityMask = value; }
	}
	
	public int InfectedType
	{
		get { return m_infectedType; }
		set { m_infectedType = value; }
	}
	
	public int InfectedTimeOut
	{
		get { return m_infectedTimeOut; }
		set { m_infectedTimeOut = value; }
	}
	
	/// <summary>
	/// True only in the DYING state, not merely when life is at or below zero.
	/// </summary>
	public bool IsDying { get { return m_state == EState.DYING; } }

	public int Life { 
		get { return m_life; }
		// Writes pass through unchecked; a value at or below zero triggers the dying effect on the
		// next Update.
		set { m_life = value; }
	}

    // -- 屋根の下にいるかどうか.
    public bool IsInTheHouse
    {
        // Throws when no waypoint is set.
        get { return m_occupyingWaypoint.TypeId == 1; }
    }

    public float BodyHeat
    {
        get { return m_bodyHeat; }
        set { m_bodyHeat = value; }
    }

    // -- アニメ再生.
    protected void SetAnimation(int animHash, bool forced = false)
    {
        if (animHash != m_currentAnimation || forced)
        {
            m_currentAnimation = animHash;
            // A zero-length crossfade on layer 0 from normalized time 0 switches immediately and
            // restarts the clip.
            m_animator.CrossFade(m_currentAnimation, 0.0f, 0, 0.0f);
        }
    }

    // -- 攻撃を行えるかどうか.
    public bool CanAttack
    {
        get { return m_attackCooldown <= 0 && m_attackTarget == null; }
    }

    // -- 住人タイプID.
    public int TypeId
    {
        get { return m_typeId; }
        set { m_typeId = value; }
    }

	public EState State {
		get { return m_state; }
		// Bypasses every transition check; setting DYING stops all of Update's work.
		set { m_state = value; }
	}
};
