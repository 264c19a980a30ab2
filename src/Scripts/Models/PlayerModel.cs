/*
 * Holds one player's per-session game state (life, boosting, infection, counters, scores and a
 * freeze flag) alongside on/off settings stored as ints. Reset restores the session values, but it
 * leaves the settings and both best scores as they are, so those carry over between rounds.
 * AddLife is the one mutator with logic, capping life at MAX_LIFE. PlayerScientistController adds
 * Time.deltaTime to GamePlayTime every frame, so that value is in seconds.
 */
using UnityEngine;

public class PlayerModel
{
	//settings
	private int m_enableTutorial = 1;
	private int m_enableScienceFact = 1;
	private int m_enableEnemyWarning = 1;
	
	private int m_enableSound = 1;
	private int m_enableEnglish = 1;
	
	
	private int m_life;
	
	//boosting
	private int m_boostingTime;
	private int m_boostingPower;
	
	//infected
	public static int MAX_LIFE = 100000;
	
	private int m_infectedType;
	private int m_infectedTime;
	
	private int m_killedVillagers;
	
	private int m_spawnedMosquitoes;
	
	private float m_gamePlayTime;
	
	private int m_mosquitoScore;
	
	/// <summary>
	/// Reset does not clear this, unlike MosquitoScore, so it keeps the best value across rounds.
	/// </summary>
	private int m_bestMosquitoScore;
	
	private int m_humanScore;
	
	private int m_bestHumanScore;
	
	private bool m_freezeGame;
	
	public PlayerModel()
	{
		
	}
	
	/// <summary>
	/// Must be called before play, because the constructor leaves life at 0. Life refills to
	/// MAX_LIFE, and all per-round counters go back to zero.
	/// </summary>
	public void Reset()
	{
		m_life = MAX_LIFE;
		m_boostingPower = 0;
		m_boostingTime = 0;
		
		m_infectedType = 0;
		m_infectedTime = 0;
		
		m_killedVillagers = 0;
		m_spawnedMosquitoes = 0;
		
		m_gamePlayTime = 0;
		
		m_mosquitoScore = 0;
		m_humanScore = 0;
		
		m_freezeGame = false;
	}
	
	//SETUP
	public int EnableEnglish
	{
		get { return m_enableEnglish; }
		set { m_enableEnglish = value; }
	}
	
	public int EnableSound
	{
		get { return m_enableSound; }
		set { m_enableSound = value; }
	}
	
	public int EnableTutorial
	{
		get { return m_enableTutorial; }
		set { m_enableTutorial = value; }
	}
	
	public int EnableScienceFact
	{
		get { return m_enableScienceFact; }
		set { m_enableScienceFact = value; }
	}
	
	public int EnableEnemyWarning
	{
		get { return m_enableEnemyWarning; }
		set { m_enableEnemyWarning = value; }
	}
	
	public bool FreezeGame
	{
		get { return m_freezeGame; }
		set { m_freezeGame = value; }
	}
	
	public float GamePlayTime
	{
		get { return m_gamePlayTime; }
		set { m_gamePlayTime = value; }
	}
	
	public int InfectedTime
	{
		get { return m_infectedTime; }
		set { m_infectedTime = value; }
	}
	
	public int InfectedType
	{
		get { return m_infectedType; }
		set { m_infectedType = value; }
	}
	
	public int BoostingPower
	{
		get { return m_boostingPower; }
		set { m_boostingPower = value; }
	}
	
	public int BoostingTime
	{
		get { return m_boostingTime; }
		set { m_boostingTime = value; }
	}
	
	public int Life
	{
		get { return m_life; }
		set { m_life = value; }
	}
	
	public int KilledVillagers
	{
		get { return m_killedVillagers; }
		set { m_killedVillagers = value; }
	}
	
	public int SpawnedMosquitoes
	{
		get { return m_spawnedMosquitoes; }
		set { m_spawnedMosquitoes = value; }
	}
	
	public int MosquitoScore
	{
		get { return m_mosquitoScore; }
		set { m_mosquitoScore = value; }
	}
	
	public int HumanScore
	{
		get { return m_humanScore; }
		set { m_humanScore = value; }
	}
	
	public int BestMosquitoScore
	{
		get { return m_bestMosquitoScore; }
		set { m_bestMosquitoScore = value; }
	}
	
	public int BestHumanScore
	{
		get { return m_bestHumanScore; }
		set { m_bestHumanScore = value; }
	}
	
	/// <summary>
	/// Only the upper bound is enforced. For example, 99,990 + 50 clamps to 100,000, while a
	/// negative argument can push life below zero with no floor.
	/// </summary>
	public void AddLife(int life)
	{
		m_life += life;
		if (m_life > MAX_LIFE) {
			m_life = MAX_LIFE;
		}
	}
}
