using UnityEngine;

/// <summary>
/// Pending breed requests. AedesBreedingController.UpdateBreeding spawns from both counts and then
/// resets them to 0, even when the cap cut the request short.
/// </summary>
public class AedesBreedingModel 
{
    /// <summary>
    /// Number of villagers to breed on the next breeding update.
    /// </summary>
    private int m_instantVillagerBreed;

    /// <summary>
    /// Number of mosquitoes to breed on the next breeding update.
    /// </summary>
	private int m_instantMosquitoBreed;

	/// <summary>
	/// Centre for narrow mosquito placement. It is read only when
	/// IsInstantMosquitoBreedPositionRandom is false, and mosquitoes land one unit away from it.
	/// </summary>
	private Vector3 m_instantMosquitoBreedPosition;

	//When true, mosquitoes spawn at a random map position,
	//otherwise narrowly around the breed position
	private bool m_isInstantMosquitoBreedPositionRandom;

	public bool IsInstantMosquitoBreedPositionRandom
	{
		get{ return m_isInstantMosquitoBreedPositionRandom;}
		set{ m_isInstantMosquitoBreedPositionRandom = value;}
	}

    /// <summary>
    /// Gets or sets the instant villager breed.
    /// </summary>
    /// <value>The instant villager breed.</value>
    public int InstantVillagerBreed
    {
        get { return m_instantVillagerBreed; }
        set { m_instantVillagerBreed = value; }
    }

    /// <summary>
    /// Gets or sets the instant mosquito breed.
    /// </summary>
    /// <value>The instant mosquito breed.</value>
    public int InstantMosquitoBreed
    {
        get { return m_instantMosquitoBreed; }
        set { m_instantMosquitoBreed = value; }
    }

	/// <summary>
	/// Gets or sets the instant mosquito breed position.
	/// </summary>
	/// <value>The instant mosquito breed position.</value>
	public Vector3 InstantMosquitoBreedPosition
	{
		get { return m_instantMosquitoBreedPosition; }
		set { m_instantMosquitoBreedPosition = value; }
	}
    
}
