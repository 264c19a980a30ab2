using UnityEngine;

public class Curtain : MonoBehaviour
{
	public House OccupyingHouse;

	public int TimeOut = 10000;

	private void Update()
	{
		TimeOut -= (int)(Time.deltaTime * 1000f);
		if (TimeOut <= 0)
		{
			UnityEngine.Object.Destroy(gameObject);
			if ((bool)OccupyingHouse)
			{
				OccupyingHouse.HasCurtain = false;
			}
			return;
		}
		foreach (AedesMinion aedesMinion in GameContext.Instance.GamePlayModel.AedesMinions)
		{
			if (aedesMinion.Age > 0)
			{
				Vector3 v = aedesMinion.transform.localPosition - base.transform.localPosition;
				v.y = 0f;
				if (v.sqrMagnitude < GameContext.Instance.MasterDataModel.SqrCurtainRange)
				{
					aedesMinion.Ensnared();
				}
			}
		}
		if ((bool)GameContext.Instance.GamePlayModel.Player)
		{
			Vector3 v2 = GameContext.Instance.GamePlayModel.Player.transform.localPosition - base.transform.localPosition;
			v2.y = 0f;
			if (v2.sqrMagnitude < GameContext.Instance.MasterDataModel.SqrCurtainRange)
			{
				GameContext.Instance.GamePlayModel.Player.Ensnared();
			}
		}
	}
}
