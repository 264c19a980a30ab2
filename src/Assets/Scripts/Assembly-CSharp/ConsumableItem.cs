/*
 * Pickup state machine: APPEAR grows or animates in, IDLE waits for the player and counts down the
 * vanish timeout, then VANISH or EATEN removes the object. Each state works either with an
 * Animator, found on this object or a child, or without one by scaling the transform. Player
 * contact is checked only in IDLE, where subclasses react through OnCollision.
 */
using System;
using UnityEngine;

public class ConsumableItem : MonoBehaviour
{
	public const int STATE_APPEAR = 0;

	public const int STATE_IDLE = 1;

	public const int STATE_VANISH = 2;

	public const int STATE_EATEN = 3;

	public GameObject HitPrefab;

	protected int m_state;

	/// <summary>
	/// Milliseconds until the item vanishes. Start leaves it at 0, so a subclass sets it after
	/// base.Start, as BoosterItem does; otherwise the item vanishes on its first idle frame.
	/// </summary>
	protected int m_vanishTimeOut;

	/// <summary>
	/// Phase of the scale-based vanish: 0 swells, 1 shrinks.
	/// </summary>
	protected int m_vanishStep;

	protected Animator m_animator;

	protected int m_currentAnimation;

	protected static int ANIM_APPEAR = Animator.StringToHash("Base Layer.Appear");

	protected static int ANIM_DISAPPEAR = Animator.StringToHash("Base Layer.Disappear");

	protected static int ANIM_IDLE = Animator.StringToHash("Base Layer.Idle");

	protected static int ANIM_EAT = Animator.StringToHash("Base Layer.Eat");

	protected virtual void Start()
	{
		m_animator = GetComponent<Animator>();
		if (m_animator == null)
		{
			m_animator = GetComponentInChildren<Animator>();
		}
		m_currentAnimation = ANIM_APPEAR;
		m_state = STATE_APPEAR;
		if (m_animator == null)
		{
			transform.localScale = Vector3.zero;
		}
		m_vanishStep = 0;
	}

	protected virtual void Update()
	{
		switch (m_state)
		{
		case STATE_APPEAR:
			UpdateAppear();
			break;
		case STATE_IDLE:
			UpdateIdle();
			break;
		case STATE_VANISH:
			UpdateVanish();
			break;
		case STATE_EATEN:
			UpdateEaten();
			break;
		}
	}

	protected virtual void UpdateAppear()
	{
		if (m_animator == null)
		{
			transform.localScale += (Vector3.one - transform.localScale) * Utils.TimeLinearScale(10f);
			// For a uniform scale s, sqrMagnitude is 3s², so 0.81 is passed at s ≈ 0.52.
			if (transform.localScale.sqrMagnitude > 0.81f)
			{
				m_state = STATE_IDLE;
			}
		}
		else
		{
			SetAnimation(ANIM_APPEAR);
			// normalizedTime reaches 1 when the clip has played once; checking the hash first
			// skips frames before the crossfade takes effect.
			if (IsCurrentAnimationPlaying() && GetCurrentAnimationTime() >= 1f)
			{
				m_state = STATE_IDLE;
			}
		}
	}

	protected virtual void UpdateIdle()
	{
		if (m_animator == null)
		{
			transform.localScale += (Vector3.one - transform.localScale) * Utils.TimeLinearScale(10f);
		}
		else
		{
			SetAnimation(ANIM_IDLE);
		}
		m_vanishTimeOut -= (int)(Time.deltaTime * 1000f);
		if (m_vanishTimeOut <= 0)
		{
			m_state = STATE_VANISH;
		}
		UpdateCollision();
	}

	protected virtual void UpdateVanish()
	{
		if (m_animator == null)
		{
			if (m_vanishStep == 0)
			{
				transform.localScale += (Vector3.one * 1.5f - transform.localScale) * Utils.TimeLinearScale(10f);
				// Swells toward 1.5 until 3s² > 6 (s ≈ 1.41), then shrinks until s ≈ 0.06 and
				// destroys itself.
				if (transform.localScale.sqrMagnitude > 6f)
				{
					m_vanishStep++;
				}
				return;
			}
			transform.localScale += (Vector3.zero - transform.localScale) * Utils.TimeLinearScale(10f);
			if (transform.localScale.sqrMagnitude < 0.01f)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		else
		{
			SetAnimation(ANIM_DISAPPEAR);
			if (IsCurrentAnimationPlaying() && GetCurrentAnimationTime() >= 1f)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}

	protected virtual void UpdateEaten()
	{
		if (m_animator == null)
		{
			// Without an Animator, being eaten reuses the swell-and-shrink vanish.
			UpdateVanish();
		}
		else
		{
			SetAnimation(ANIM_EAT);
			if (IsCurrentAnimationPlaying() && GetCurrentAnimationTime() >= 1f)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}

	protected virtual void UpdateCollision()
	{
		if (GameContext.Instance.GamePlayModel.Player == null)
		{
			return;
		}
		Vector3 localPosition = GameContext.Instance.GamePlayModel.Player.transform.localPosition;
		Vector3 distance = localPosition - transform.localPosition;
		distance.y = 0f;
		if (distance.sqrMagnitude < GameContext.Instance.MasterDataModel.SqrConsumeableItemCollisionSize)
		{
			if (GameContext.Instance.GamePlayModel.Player != null)
			{
				// Player.OnTakeItem runs before the subclass's OnCollision, and the consume effect
				// follows the player's transform.
				GameContext.Instance.GamePlayModel.Player.OnTakeItem();
			}
			OnCollision();
			GameObject effect = UnityEngine.Object.Instantiate(CommonResources.Instance.ItemConsumeEffect) as GameObject;
			effect.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
			effect.transform.localPosition = localPosition;
			effect.GetComponent<ExpiringFollowingObject>().AddChild(HitPrefab, GameContext.Instance.GamePlayModel.Player.transform);
			m_state = STATE_EATEN;
		}
	}

	protected virtual void OnCollision()
	{
	}

	protected float GetCurrentAnimationTime()
	{
		return m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
	}

	protected bool IsCurrentAnimationPlaying()
	{
		return m_animator.GetCurrentAnimatorStateInfo(0).nameHash == m_currentAnimation;
	}

	protected void SetAnimation(int hash, bool forced = false)
	{
		// Restarts the state with a zero-length crossfade only when the hash changes or forced is
		// set, so per-frame calls do not restart it.
		if (hash != m_currentAnimation || forced)
		{
			m_currentAnimation = hash;
			m_animator.CrossFade(hash, 0f, 0, 0f);
		}
	}
}
