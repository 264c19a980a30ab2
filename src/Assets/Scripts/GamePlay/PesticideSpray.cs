/*
 * Each frame, casts a 14-unit ray from the spray along its forward axis. It applies the
 * master-data spray damage to every minion with positive Age whose collider the ray hits, and to
 * the player's life if the player is hit. Damage is applied once per Update for as long as the ray
 * stays on a target. LateUpdate can then pin the orientation to stored angles.
 */
using UnityEngine;


public class PesticideSpray : MonoBehaviour
{
	public Villager Sprayer;

	private float m_rotationX;
	private float m_rotationY;
	private bool m_fixedRotation = true;

	public bool FixedRotation
	{
		set
		{
			m_fixedRotation = value;
		}
		
		get
		{
			return m_fixedRotation;
		}
	}

	public float RotationX
	{
		get
		{
			return m_rotationX;
		}
		
		set
		{
			m_rotationX = value;
		}
	}
	
	public float RotationY
	{
		get
		{
			return m_rotationY;
		}

		set
		{
			m_rotationY = value;
		}
	}


	private void	Update()
	{
		UnityEngine.Ray ray = new UnityEngine.Ray(transform.position, transform.forward);
		RaycastHit hit;

		foreach (AedesMinion minion in GameContext.Instance.GamePlayModel.AedesMinions)
		{
			if (minion.Age > 0 && minion.collider.Raycast(ray, out hit, 14.0f) == true)
			{
				minion.TakeHit(GameContext.Instance.MasterDataModel.PesticideSprayDamage);
			}
		}

		if (GameContext.Instance.GamePlayModel.Player != null && GameContext.Instance.GamePlayModel.Player.collider.Raycast(ray, out hit, 14.0f))
		{
			GameContext.Instance.GamePlayModel.PlayerModel.Life -= GameContext.Instance.MasterDataModel.PesticideSprayDamage;
		}
	}

	private void	LateUpdate()
	{
		// LateUpdate runs after every Update, so with fixed rotation on, the pitch and yaw set
		// through RotationX and RotationY replace whatever rotation the transform had this frame,
		// and roll is forced to zero.
		if (m_fixedRotation == true)
		{
			transform.eulerAngles = new UnityEngine.Vector3(m_rotationX, m_rotationY, 0.0f);
		}
	}
}
