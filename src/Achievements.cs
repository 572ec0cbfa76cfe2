using UnityEngine;

/// <summary>
/// Achievements kept in PlayerPrefs ("achievement_" + name), sent to Play games services; GetAchievements resends them after sign-in.
/// </summary>
public class Achievements {

	public static void GetAchievements() {
		for(int i = 0; i <= (int)GDAchievement.PLAY_250; i++) {
			if(PlayerPrefs.GetInt("achievement_" + (GDAchievement)i) == 1) {
				PlayGameServices.unlockAchievement(((GDAchievement)i).ToString());
			}
		}
	}
	
	/// <summary>
	/// A partial achievement unlocks once its progress reaches 100 percent.
	/// </summary>
	public static void UnlockAchievement(GDAchievement achievement, float percent = 100f) {
		if(percent < 100f || PlayerPrefs.GetInt("achievement_" + achievement) == 1) {
			return;
		}
		PlayerPrefs.SetInt("achievement_" + achievement, 1);
		PlayGameServices.unlockAchievement(achievement.ToString());
	}
	
	/// <summary>
	/// Runs on the finished run before it is added to the totals.
	/// </summary>
	public static void CheckAchievementsRun() {
		SessionData run = ObjectiveData.currentRun;
		PlayerPrefs.SetInt("totalGold", PlayerPrefs.GetInt("totalGold") + run.goldCollected);
		Check(GDAchievement.RUN_3000M, run.distanceReached >= 3000f);
		Check(GDAchievement.RAINBOW_RIDE, run.currentWagon == (short)WagonType.RAINBOW && run.currentDrill == (short)WagonType.RAINBOW);
		Check(GDAchievement.DONT_TOUCH, run.numberOfTimesHit == 0 && run.distanceReached >= 1000f);
		Check(GDAchievement.BLIND_FAITH, run.distanceNotSteering >= 1000f);
		Check(GDAchievement.GOLD_RUSH, run.goldCollected >= 250);
		Check(GDAchievement.RUN_500G, run.goldCollected >= 500);
		Check(GDAchievement.RUN_1000G, run.goldCollected >= 1000);
		Check(GDAchievement.GOLD_BENEFIT, GoldManager.goldDoubler && run.goldCollected > 0);
		Check(GDAchievement.NOT_TASTY, run.wormNearMiss >= 10);
		Check(GDAchievement.MOTHERWORM_BITE, run.motherWormHits > 0);
		Check(GDAchievement.HELL, run.lavaCompleted);
		Check(GDAchievement.ROLLERCOASTER, run.lavaCompleted && run.motherWormCompleted);
		Check(GDAchievement.NUMBER7, run.layersPassed >= 7);
	}
	
	/// <summary>
	/// Runs after the finished run is added to the saved totals.
	/// </summary>
	public static void CheckAchievementsTotals() {
		SessionData totals = ObjectiveData.runningTotals;
		Check(GDAchievement.TOTAL_42KM, totals.distanceReached >= 42000f);
		Check(GDAchievement.TOTAL_200KM, totals.distanceReached >= 200000f);
		Check(GDAchievement.SHOOT_WORMS, totals.wormsHit >= 100);
		Check(GDAchievement.DESTROY_FLAME_PILLARS, totals.flamePillarsKilled >= 100);
		Check(GDAchievement.TOTAL_100K_GOLD, PlayerPrefs.GetInt("totalGold") >= 100000);
		Check(GDAchievement.PLAY_HOUR, PlayerPrefs.GetFloat("timePlayed") >= 3600f);
	}
	
	static void Check(GDAchievement achievement, bool reached) {
		if(reached) {
			UnlockAchievement(achievement);
		}
	}
}
