/*
 * A touched star enhances the spell of each player reference that is set, the god's, the
 * scientist's or both, then destroys itself.
 */
using UnityEngine;

public class MinigameStar : MonoBehaviour
{
	public PlayerController Player;
	public PlayerScientistController PlayerScientist;

	public void OnClick()
	{
		if (Player != null)
		{
			Player.EnhanceSpell();
		}
		if (PlayerScientist != null)
		{
			PlayerScientist.EnhanceSpell();
		}
		Destroy(gameObject);
	}
}
