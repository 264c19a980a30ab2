/*
 * Persists the player's best mosquito and human scores and the on/off settings in PlayerPrefs, and
 * restores them into GameContext's PlayerModel. On first awake it loads the saved values once,
 * guarded by ConfigurationModel.IsDone, so later awakes leave the model untouched. SaveScore first
 * lifts each best score to the current score if the current one is higher, then writes every value
 * and flushes. Settings are stored as ints, and the GUI code reads any value above zero as
 * enabled.
 */
using UnityEngine;
public class ConfigurationController : MonoSingleton<ConfigurationController> {
    protected override void OnAwake() {
        // IsDone lives on the shared GameContext, so the load runs only once even if this
        // singleton awakes again.
        if(GameContext.Instance.ConfigurationModel.IsDone) return;
		// On the WP8 player the thread culture is set to en-US before anything is loaded.
		if(Application.platform == RuntimePlatform.WP8Player) {
			System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
			System.Threading.Thread.CurrentThread.CurrentCulture = culture;
		}
		LoadScore();
		GameContext.Instance.ConfigurationModel.IsDone = true;
    }
	
	public void SaveScore() {
		// Here a best score only rises: a best of 10 with a current of 15 stores 15, while a
		// current of 8 keeps 10.
		if(GameContext.Instance.GamePlayModel.PlayerModel.BestMosquitoScore < GameContext.Instance.GamePlayModel.PlayerModel.MosquitoScore) {
			GameContext.Instance.GamePlayModel.PlayerModel.BestMosquitoScore = GameContext.Instance.GamePlayModel.PlayerModel.MosquitoScore;
		}
		if(GameContext.Instance.GamePlayModel.PlayerModel.BestHumanScore < GameContext.Instance.GamePlayModel.PlayerModel.HumanScore) {
			GameContext.Instance.GamePlayModel.PlayerModel.BestHumanScore = GameContext.Instance.GamePlayModel.PlayerModel.HumanScore;
		}
		
		// The bests are written rather than the current scores, so a weaker round never lowers a
		// saved record.
		PlayerPrefs.SetInt("MosquitoScore",GameContext.Instance.GamePlayModel.PlayerModel.BestMosquitoScore);
		PlayerPrefs.SetInt("HumanScore",GameContext.Instance.GamePlayModel.PlayerModel.BestHumanScore);
		//enable setting
		PlayerPrefs.SetInt("EnableTutorial",GameContext.Instance.GamePlayModel.PlayerModel.EnableTutorial);
		PlayerPrefs.SetInt("EnableScienceFact",GameContext.Instance.GamePlayModel.PlayerModel.EnableScienceFact);
		PlayerPrefs.SetInt("EnableEnemyWarning",GameContext.Instance.GamePlayModel.PlayerModel.EnableEnemyWarning);
		PlayerPrefs.SetInt("EnableSound",GameContext.Instance.GamePlayModel.PlayerModel.EnableSound);
		PlayerPrefs.SetInt("EnableEnglish",GameContext.Instance.GamePlayModel.PlayerModel.EnableEnglish);
		// Save flushes to disk right away. IngameMenuGUI also calls SaveScore after each settings
		// change, so this path runs for toggles as well as scores.
		PlayerPrefs.Save();
	}
	
	public void LoadScore() {
		// Each key is read only if it exists, so on a first run the PlayerModel keeps whatever
		// defaults it already holds.
		if(PlayerPrefs.HasKey("MosquitoScore")) {
			GameContext.Instance.GamePlayModel.PlayerModel.BestMosquitoScore = PlayerPrefs.GetInt("MosquitoScore");
		}
		if(PlayerPrefs.HasKey("HumanScore")) {
			GameContext.Instance.GamePlayModel.PlayerModel.BestHumanScore = PlayerPrefs.GetInt("HumanScore");
		}
		//enable
		if(PlayerPrefs.HasKey("EnableTutorial")) {
			GameContext.Instance.GamePlayModel.PlayerModel.EnableTutorial = PlayerPrefs.GetInt("EnableTutorial");
		}
		if(PlayerPrefs.HasKey("EnableScienceFact")) {
			GameContext.Instance.GamePlayModel.PlayerModel.EnableScienceFact = PlayerPrefs.GetInt("EnableScienceFact");
		}
		if(PlayerPrefs.HasKey("EnableEnemyWarning")) {
			GameContext.Instance.GamePlayModel.PlayerModel.EnableEnemyWarning = PlayerPrefs.GetInt("EnableEnemyWarning");
		}
		if(PlayerPrefs.HasKey("EnableSound")) {
			GameContext.Instance.GamePlayModel.PlayerModel.EnableSound = PlayerPrefs.GetInt("EnableSound");
		}
		if(PlayerPrefs.HasKey("EnableEnglish")) {
			GameContext.Instance.GamePlayModel.PlayerModel.EnableEnglish = PlayerPrefs.GetInt("EnableEnglish");
		}
	}
}
