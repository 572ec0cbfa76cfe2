/*
 * Keeps three objective slots for the player, refills them from three tiers of objectives, and
 * folds each run's counters into running totals, saving all of it through PlayerPrefs. Start
 * restores each tier's seen list, rebuilds the slots from the saved names and loads the XML
 * totals. During play, Update polls the slots every 15th frame through CheckActiveObjectives,
 * which marks objectives completed. Replacements come from GetRandomObjectivePhased, which only
 * moves to a later tier when the earlier one cannot supply an objective whose type differs from
 * the other slots, and which wipes the seen history when no tier can. A newly placed objective is
 * not checked until ActivateNewObjectives clears its flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Only Start and Update use the instance, and every field is static, so all callers share one set
/// of slots, tier lists and totals.
/// </summary>
public class ObjectiveData : MonoBehaviour
{
    /// <summary>
    /// Totals across all finished runs. ClearAndSaveCurrentSession adds to them, and they are saved
    /// as XML under the "runningTotals" key, which Start reads back.
    /// </summary>
    public static SessionData runningTotals;

    /// <summary>
    /// Counters for the run in progress. ClearAndSaveCurrentSession merges them into runningTotals
    /// and then resets them to default.
    /// </summary>
    public static SessionData currentRun;

    /// <summary>
    /// The catalogue that GetObjectiveByName and GetRandomObjective search. Lookup is by name, and
    /// the first match wins.
    /// </summary>
    public static List<Objective> objectiveData;

    /// <summary>
    /// Tier pools in a fixed order. ResetPhases copies them into the Available lists, so every
    /// refill starts from this order.
    /// </summary>
    public static List<Objective> phase1;

    public static List<Objective> phase2;

    public static List<Objective> phase3;

    /// <summary>
    /// Every tier instance sits in exactly one of Available or Seen. ResetPhases puts all of them
    /// in Available, and ParseSeen and ValidObjectivePhase move them to Seen one at a time. Each
    /// Seen list is saved under its "phaseN_seen" key by UpdateSeen.
    /// </summary>
    private static List<Objective> phase1Available;
    private static List<Objective> phase1Seen;

    private static List<Objective> phase2Available;
    private static List<Objective> phase2Seen;

    private static List<Objective> phase3Available;
    private static List<Objective> phase3Seen;

    /// <summary>
    /// Three slots. Index i here matches ObjectiveScreen.Objectives[i] and the i-th comma-separated
    /// name saved under "objectives".
    /// </summary>
    private static Objective[] activeObjectives;

    /// <summary>
    /// Holds the comma-terminated record of names used by GetRandomObjective, mirroring the
    /// "objectives_seen" key.
    /// </summary>
    private static string objectives_seen;

    /// <summary>
    /// Builds the full catalogue and the three tier lists. The tier lists hold their own Objective
    /// instances, separate from the catalogue entries with the same names. GetObjectiveByName always
    /// returns the catalogue instance, never the tier one.
    /// </summary>
    static ObjectiveData()
    {
        // 52 entries with distinct names. The argument arrays go to each subclass unchanged.
        objectiveData = new List<Objective>() 
        {
            new SwitchObjective("switch_lane_5", ObjectiveType.SWITCH, "Switch lanes at least 5 times in one game", new object[]{5}), 
            new WormObjective("miss_worms_8", ObjectiveType.WORM_NEARMISS, "Have a near miss with 8 worms", new object[]{8}), 
            new NoSteerObjective("nosteer_250", ObjectiveType.NOSTEER, "Dig at least 250 m without steering your digger in any direction", new object[]{250}), 
            new WormDestroyObjective("destroy_worms_10", ObjectiveType.WORM_DESTROY, "Destroy 10 worms", new object[]{10, false}), 
            new FlameObjective("destroy_pillars_10", ObjectiveType.FLAME, "Destroy 10 fire pillars", new object[]{10, false}), 
            new FlameObjective("miss_pillars_10", ObjectiveType.FLAME_NEARMISS, "Have a near-miss with 10 fire pillars", new object[]{10, false}), 
            new WormDestroyObjective("destroy_worms_3_onerun", ObjectiveType.WORM_DESTROY, "Destroy 3 worms in one run", new object[]{3, true}), 
            new FlameObjective("destroy_pillars_5_onerun", ObjectiveType.FLAME, "Destroy 5 fire pillars in a single run", new object[]{5, true}), 
            new MotherWormObjective("dodge_motherworm_6", ObjectiveType.MOTHERWORM, "Don't get hit by the Mother worm, using only 6 boosters", new object[]{6}), 
            new LavaObjective("hit_lava_nodeath_20", ObjectiveType.LAVA, "Dig through lava for 20 meters without losing a car", new object[]{20}), 
            new GoldObjective("gold_400", ObjectiveType.GOLD, "Collect 400 gold in a single run", new object[]{400, true}), 
            new ResObjective("magnet", ObjectiveType.RES, "Buy and use a magnet", new object[]{"magnet"}), 
            new FlameObjective("firepillar_zigzag_5", ObjectiveType.FLAME_ZIGZAG, "Zigzag around 5 fire pillars", new object[]{-5, true}), 
            new DistanceObjective("reach_1500", ObjectiveType.DISTANCE, "Reach 1500 meters", new object[]{1500, 999}), 
            new LayerObjective("new_layer_2", ObjectiveType.LAYER, "Blast through new layers at least 2 times in one run", new object[]{2}), 
            new SwitchObjective("switch_lane_10", ObjectiveType.SWITCH, "Switch lanes at least 10 times in one game", new object[]{10}), 
            new DistanceObjective("reach_1500_1", ObjectiveType.DISTANCE, "Reach at least 1500 meters without losing a car", new object[]{1500, 0}), 
            new WormObjective("miss_worms_10", ObjectiveType.WORM_NEARMISS, "Have a near miss with 10 worms", new object[]{10}), 
            new NoSteerObjective("nosteer_500", ObjectiveType.NOSTEER, "Dig at least 500 m without steering your digger in any direction", new object[]{500}), 
            new WormDestroyObjective("destroy_worms_20", ObjectiveType.WORM_DESTROY, "Destroy 20 worms", new object[]{20, false}), 
            new FlameObjective("destroy_pillars_20", ObjectiveType.FLAME, "Destroy 20 fire pillars", new object[]{20, false}), 
            new FlameObjective("miss_pillars_20", ObjectiveType.FLAME_NEARMISS, "Have a near-miss with 20 fire pillars", new object[]{20, false}), 
            new WormDestroyObjective("destroy_worms_7_onerun", ObjectiveType.WORM_DESTROY, "Destroy 7 worms in one run", new object[]{7, true}), 
            new FlameObjective("destroy_pillars_10_onerun", ObjectiveType.FLAME, "Destroy 10 fire pillars in a single run", new object[]{10, true}), 
            new MotherWormObjective("dodge_motherworm_4", ObjectiveType.MOTHERWORM, "Don't get hit by the Mother worm, using only 4 boosters", new object[]{4}), 
            new LavaObjective("hit_lava_nodeath_30", ObjectiveType.LAVA, "Dig through lava for 30 meters without losing a car", new object[]{30}), 
            new MotherWormObjective("motherworm_nearmiss_5", ObjectiveType.MOTHERWORM_NEARMISS, "Have 5 near misses with the Mother worm's bite", new object[]{-5}), 
            new GoldObjective("gold_600", ObjectiveType.GOLD, "Collect 600 gold in a single run", new object[]{600, true}), 
            new FlameObjective("firepillar_zigzag_7", ObjectiveType.FLAME_ZIGZAG, "Zigzag around 7 fire pillars", new object[]{-7, true}), 
            new DistanceObjective("reach_2000", ObjectiveType.DISTANCE, "Reach 2000 meters", new object[]{2000, 999}), 
            new LayerObjective("new_layer_3", ObjectiveType.LAYER, "Blast through new layers at least 3 times in one run", new object[]{3}), 
            new SwitchObjective("switch_lane_20", ObjectiveType.SWITCH, "Switch lanes at least 20 times in one game", new object[]{20}), 
            new DistanceObjective("reach_2000_2", ObjectiveType.DISTANCE, "Reach at least 2000 meters without losing more than one car", new object[]{2000, 1}), 
            new WormObjective("miss_worms_12", ObjectiveType.WORM_NEARMISS, "Have a near miss with 12 worms", new object[]{12}), 
            new NoSteerObjective("nosteer_750", ObjectiveType.NOSTEER, "Dig at least 750 m without steering your digger in any direction", new object[]{750}), 
            new ResObjective("buy_resurrect", ObjectiveType.RES, "Buy and use a resurrection item from the shop", new object[]{"resurrection"}), 
            new CompleteWithoutObjective("no_normal", ObjectiveType.COMPLETE_WITHOUT, "Complete a round without the normal drill and car equipped", new object[]{"normal"}), 
            new WormDestroyObjective("destroy_worms_30", ObjectiveType.WORM_DESTROY, "Destroy 30 worms", new object[]{30, false}), 
            new FlameObjective("destroy_pillars_30", ObjectiveType.FLAME, "Destroy 30 fire pillars", new object[]{30, false}), 
            new FlameObjective("miss_pillars_30", ObjectiveType.FLAME_NEARMISS, "Have a near-miss with 30 fire pillars", new object[]{30, false}), 
            new WormDestroyObjective("destroy_worms_10_onerun", ObjectiveType.WORM_DESTROY, "Destroy 10 worms in one run", new object[]{10, true}), 
            new FlameObjective("destroy_pillars_15_onerun", ObjectiveType.FLAME, "Destroy 15 fire pillars in a single run", new object[]{15, true}), 
            new PilotObjective("new_pilot", ObjectiveType.PILOT, "Drive your digging machine with a new Golddigger pilot", new object[0]), 
            new MotherWormObjective("dodge_motherworm_2", ObjectiveType.MOTHERWORM, "Don't get hit by the Mother worm, using only 2 boosters", new object[]{2}), 
            new LavaObjective("dodge_lava", ObjectiveType.LAVA, "Run through the lava layer without touching the lava", new object[]{-1}), 
            new LavaObjective("hit_lava_nodeath_50", ObjectiveType.LAVA, "Dig through lava for 50 meters without losing a car", new object[]{50}), 
            new MotherWormObjective("motherworm_nearmiss_10", ObjectiveType.MOTHERWORM_NEARMISS, "Have 10 near misses with the Mother worm's bite", new object[]{-10}), 
            new GoldObjective("gold_800", ObjectiveType.GOLD, "Collect 800 gold in a single run", new object[]{800, true}), 
            new DrillObjective("matching_set", ObjectiveType.DRILL, "Buy a matching drill and wagon, equip them and complete a run", new object[0]), 
            new FlameObjective("firepillar_zigzag_9", ObjectiveType.FLAME_ZIGZAG, "Zigzag around 9 fire pillars", new object[]{-9, true}), 
            new DistanceObjective("reach_3000", ObjectiveType.DISTANCE, "Reach 3000 meters", new object[]{3000, 999}), 
            new LayerObjective("new_layer_4", ObjectiveType.LAYER, "Blast through new layers at least 4 times in one run", new object[]{4})
        };

        // Together the three tiers hold 15, 16 and 21 entries, and their names cover each
        // catalogue name once. The worm-destroy texts here read "Shoot" where the catalogue reads
        // "Destroy", so the wording a slot shows depends on which instance fills it.
        phase1 = new List<Objective>() { new SwitchObjective("switch_lane_5", ObjectiveType.SWITCH, "Switch lanes at least 5 times in one game", new object[]{5}), new WormObjective("miss_worms_8", ObjectiveType.WORM_NEARMISS, "Have a near miss with 8 worms", new object[]{8}), new NoSteerObjective("nosteer_250", ObjectiveType.NOSTEER, "Dig at least 250 m without steering your digger in any direction", new object[]{250}), new WormDestroyObjective("destroy_worms_10", ObjectiveType.WORM_DESTROY, "Shoot 10 worms", new object[]{10, false}), new FlameObjective("destroy_pillars_10", ObjectiveType.FLAME, "Destroy 10 fire pillars", new object[]{10, false}), new FlameObjective("miss_pillars_10", ObjectiveType.FLAME_NEARMISS, "Have a near-miss with 10 fire pillars", new object[]{10, false}), new WormDestroyObjective("destroy_worms_3_onerun", ObjectiveType.WORM_DESTROY, "Shoot 3 worms in one run", new object[]{3, true}), new FlameObjective("destroy_pillars_5_onerun", ObjectiveType.FLAME, "Destroy 5 fire pillars in a single run", new object[]{5, true}), new MotherWormObjective("dodge_motherworm_6", ObjectiveType.MOTHERWORM, "Don't get hit by the Mother worm, using only 6 boosters", new object[]{6}), new LavaObjective("hit_lava_nodeath_20", ObjectiveType.LAVA, "Dig through lava for 20 meters without losing a car", new object[]{20}), new GoldObjective("gold_400", ObjectiveType.GOLD, "Collect 400 gold in a single run", new object[]{400, true}), new ResObjective("magnet", ObjectiveType.RES, "Buy and use a magnet", new object[]{"magnet"}), new FlameObjective("firepillar_zigzag_5", ObjectiveType.FLAME_ZIGZAG, "Zigzag around 5 fire pillars", new object[]{-5, true}), new DistanceObjective("reach_1500", ObjectiveType.DISTANCE, "Reach 1500 meters", new object[]{1500, 999}), new LayerObjective("new_layer_2", ObjectiveType.LAYER, "Blast through new layers at least 2 times in one run", new object[]{2}) };
        phase2 = new List<Objective>() { new SwitchObjective("switch_lane_10", ObjectiveType.SWITCH, "Switch lanes at least 10 times in one game", new object[]{10}), new DistanceObjective("reach_1500_1", ObjectiveType.DISTANCE, "Reach at least 1500 meters without losing a car", new object[]{1500, 0}), new WormObjective("miss_worms_10", ObjectiveType.WORM_NEARMISS, "Have a near miss with 10 worms", new object[]{10}), new NoSteerObjective("nosteer_500", ObjectiveType.NOSTEER, "Dig at least 500 m without steering your digger in any direction", new object[]{500}), new WormDestroyObjective("destroy_worms_20", ObjectiveType.WORM_DESTROY, "Shoot 20 worms", new object[]{20, false}), new FlameObjective("destroy_pillars_20", ObjectiveType.FLAME, "Destroy 20 fire pillars", new object[]{20, false}), new FlameObjective("miss_pillars_20", ObjectiveType.FLAME_NEARMISS, "Have a near-miss with 20 fire pillars", new object[]{20, false}), new WormDestroyObjective("destroy_worms_7_onerun", ObjectiveType.WORM_DESTROY, "Shoot 7 worms in one run", new object[]{7, true}), new FlameObjective("destroy_pillars_10_onerun", ObjectiveType.FLAME, "Destroy 10 fire pillars in a single run", new object[]{10, true}), new MotherWormObjective("dodge_motherworm_4", ObjectiveType.MOTHERWORM, "Don't get hit by the Mother worm, using only 4 boosters", new object[]{4}), new LavaObjective("hit_lava_nodeath_30", ObjectiveType.LAVA, "Dig through lava for 30 meters without losing a car", new object[]{30}), new MotherWormObjective("motherworm_nearmiss_5", ObjectiveType.MOTHERWORM_NEARMISS, "Have 5 near misses with the Mother worm's bite", new object[]{-5}), new GoldObjective("gold_600", ObjectiveType.GOLD, "Collect 600 gold in a single run", new object[]{600, true}), new FlameObjective("firepillar_zigzag_7", ObjectiveType.FLAME_ZIGZAG, "Zigzag around 7 fire pillars", new object[]{-7, true}), new DistanceObjective("reach_2000", ObjectiveType.DISTANCE, "Reach 2000 meters", new object[]{2000, 999}), new LayerObjective("new_layer_3", ObjectiveType.LAYER, "Blast through new layers at least 3 times in one run", new object[]{3}) };
        phase3 = new List<Objective>() { new SwitchObjective("switch_lane_20", ObjectiveType.SWITCH, "Switch lanes at least 20 times in one game", new object[]{20}), new DistanceObjective("reach_2000_2", ObjectiveType.DISTANCE, "Reach at least 2000 meters without losing more than one car", new object[]{2000, 1}), new WormObjective("miss_worms_12", ObjectiveType.WORM_NEARMISS, "Have a near miss with 12 worms", new object[]{12}), new NoSteerObjective("nosteer_750", ObjectiveType.NOSTEER, "Dig at least 750 m without steering your digger in any direction", new object[]{750}), new ResObjective("buy_resurrect", ObjectiveType.RES, "Buy and use a resurrection item from the shop", new object[]{"resurrection"}), new CompleteWithoutObjective("no_normal", ObjectiveType.COMPLETE_WITHOUT, "Complete a round without the normal drill and car equipped", new object[]{"normal"}), new WormDestroyObjective("destroy_worms_30", ObjectiveType.WORM_DESTROY, "Shoot 30 worms", new object[]{30, false}), new FlameObjective("destroy_pillars_30", ObjectiveType.FLAME, "Destroy 30 fire pillars", new object[]{30, false}), new FlameObjective("miss_pillars_30", ObjectiveType.FLAME_NEARMISS, "Have a near-miss with 30 fire pillars", new object[]{30, false}), new WormDestroyObjective("destroy_worms_10_onerun", ObjectiveType.WORM_DESTROY, "Shoot 10 worms in one run", new object[]{10, true}), new FlameObjective("destroy_pillars_15_onerun", ObjectiveType.FLAME, "Destroy 15 fire pillars in a single run", new object[]{15, true}), new PilotObjective("new_pilot", ObjectiveType.PILOT, "Drive your digging machine with a new Golddigger pilot", new object[0]), new MotherWormObjective("dodge_motherworm_2", ObjectiveType.MOTHERWORM, "Don't get hit by the Mother worm, using only 2 boosters", new object[]{2}), new LavaObjective("dodge_lava", ObjectiveType.LAVA, "Run through the lava layer without touching the lava", new object[]{-1}), new LavaObjective("hit_lava_nodeath_50", ObjectiveType.LAVA, "Dig through lava for 50 meters without losing a car", new object[]{50}), new MotherWormObjective("motherworm_nearmiss_10", ObjectiveType.MOTHERWORM_NEARMISS, "Have 10 near misses with the Mother worm's bite", new object[]{-10}), new GoldObjective("gold_800", ObjectiveType.GOLD, "Collect 800 gold in a single run", new object[]{800, true}), new DrillObjective("matching_set", ObjectiveType.DRILL, "Buy a matching drill and wagon, equip them and complete a run", new object[0]), new FlameObjective("firepillar_zigzag_9", ObjectiveType.FLAME_ZIGZAG, "Zigzag around 9 fire pillars", new object[]{-9, true}), new DistanceObjective("reach_3000", ObjectiveType.DISTANCE, "Reach 3000 meters", new object[]{3000, 999}), new LayerObjective("new_layer_4", ObjectiveType.LAYER, "Blast through new layers at least 4 times in one run", new object[]{4}) };
        // These stay empty until LoadPhases fills them in Start. If GetRandomObjectivePhased runs
        // before then, every tier fails, so ResetPhases(true) runs and deletes the saved seen
        // lists.
        phase1Available = new List<Objective>();
        phase1Seen = new List<Objective>();
        phase2Available = new List<Objective>();
        phase2Seen = new List<Objective>();
        phase3Available = new List<Objective>();
        phase3Seen = new List<Objective>();
        objectives_seen = string.Empty;
    }

    /// <summary>
    /// Pays 150 gold for each completed slot and refills that slot. For example, two completed
    /// slots add 300. Replacements come back flagged newlyAdded, so they are not checked until
    /// ActivateNewObjectives runs.
    /// </summary>
    public static void RewardCompletedObjectives()
    {
        for (int i = 0; i < ObjectiveData.activeObjectives.Length; i++)
        {
            if (ObjectiveData.activeObjectives[i].completed)
            {
                GoldManager.Gold += 150;
                // The pick happens while the completed objective still sits in slot i.
                // ValidObjectivePhase therefore moves it to its tier's seen list by name, and
                // passing i lets the new pick share its type.
                ObjectiveData.activeObjectives[i] = ObjectiveData.GetRandomObjectivePhased(i);
            }
        }
        // Writes the slot names to PlayerPrefs without calling PlayerPrefs.Save.
        StoreObjectives();
    }

    public static void ClearAndSaveCurrentSession()
    {
        // Runs that end at or below 100 meters skip the end-of-run analytics call.
        if (currentRun.distanceReached > 100f)
        {
            ObjectiveScreen.EndOfRunAnalytics();
        }
        // Called while currentRun still holds this run's counters, before they are merged and
        // reset below.
        Achievements.CheckAchievementsRun();
        if (PlayGameServices.isSignedIn())
        {
            // The distance is truncated to a long. For example, 1523.8 meters submits 1523.
            PlayGameServices.submitScore("LEADERBOARD_ID_PLACEHOLDER", (long)currentRun.distanceReached);
        }
        // The short counters are added as int and cast back to short. In C#'s default unchecked
        // context, a total above 32767 wraps to a negative value.
        ObjectiveData.runningTotals.boostsUsed = (short)(ObjectiveData.runningTotals.boostsUsed + currentRun.boostsUsed);
        // The equipment fields, like upgradesEquipped further down, are replaced with this run's
        // values rather than summed.
        ObjectiveData.runningTotals.currentDrill = currentRun.currentDrill;
        ObjectiveData.runningTotals.currentPilot = currentRun.currentPilot;
        ObjectiveData.runningTotals.currentWagon = currentRun.currentWagon;
        // Float distances add without a cast.
        ObjectiveData.runningTotals.distanceNotSteering = ObjectiveData.runningTotals.distanceNotSteering + currentRun.distanceNotSteering;
        ObjectiveData.runningTotals.distanceReached = ObjectiveData.runningTotals.distanceReached + currentRun.distanceReached;
        ObjectiveData.runningTotals.distanceThroughLava = ObjectiveData.runningTotals.distanceThroughLava + currentRun.distanceThroughLava;
        ObjectiveData.runningTotals.flamePillarsKilled = (short)(ObjectiveData.runningTotals.flamePillarsKilled + currentRun.flamePillarsKilled);
        ObjectiveData.runningTotals.flamePillarsNearMiss = (short)(ObjectiveData.runningTotals.flamePillarsNearMiss + currentRun.flamePillarsNearMiss);
        ObjectiveData.runningTotals.laneSwitches = (short)(ObjectiveData.runningTotals.laneSwitches + currentRun.laneSwitches);
        ObjectiveData.runningTotals.layersPassed = (short)(ObjectiveData.runningTotals.layersPassed + currentRun.layersPassed);
        ObjectiveData.runningTotals.motherWormHits = (short)(ObjectiveData.runningTotals.motherWormHits + currentRun.motherWormHits);
        ObjectiveData.runningTotals.motherWormNearMiss = (short)(ObjectiveData.runningTotals.motherWormNearMiss + currentRun.motherWormNearMiss);
        ObjectiveData.runningTotals.numberOfTimesHit = (short)(ObjectiveData.runningTotals.numberOfTimesHit + currentRun.numberOfTimesHit);
        ObjectiveData.runningTotals.pillarsZigZagged = (short)(ObjectiveData.runningTotals.pillarsZigZagged + currentRun.pillarsZigZagged);
        ObjectiveData.runningTotals.secondsCollected = (short)(ObjectiveData.runningTotals.secondsCollected + currentRun.secondsCollected);
        ObjectiveData.runningTotals.upgradesEquipped = currentRun.upgradesEquipped;
        ObjectiveData.runningTotals.wormNearMiss = (short)(ObjectiveData.runningTotals.wormNearMiss + currentRun.wormNearMiss);
        ObjectiveData.runningTotals.wormsHit = (short)(ObjectiveData.runningTotals.wormsHit + currentRun.wormsHit);
        ObjectiveData.runningTotals.goldCollected = (short)(ObjectiveData.runningTotals.goldCollected + currentRun.goldCollected);
        // Must stay after every merge line, because each one reads currentRun.
        ObjectiveData.currentRun = default(SessionData);
        // The serializer takes runningTotals' runtime type, and Start uses the same type to read
        // the XML back.
        XmlSerializer xmlSerializer = new XmlSerializer(ObjectiveData.runningTotals.GetType());
        StringWriter stringWriter = new StringWriter();
        xmlSerializer.Serialize(stringWriter, ObjectiveData.runningTotals);
        PlayerPrefs.SetString("runningTotals", stringWriter.ToString());
        // Flushes all pending PlayerPrefs writes, including slot names and seen lists set
        // elsewhere without a save.
        PlayerPrefs.Save();
        // Runs after the merge, so it sees totals that include this run.
        Achievements.CheckAchievementsTotals();
    }

    /// <summary>
    /// Makes every slot checkable by clearing newlyAdded, then replaces completed slots without
    /// paying gold. The flag is cleared on the outgoing instance, so a replacement still arrives
    /// with newlyAdded set. Slot names are not stored here.
    /// </summary>
    public static void ActivateNewObjectives()
    {
        for (int i = 0; i < ObjectiveData.activeObjectives.Length; i++)
        {
            ObjectiveData.activeObjectives[i].newlyAdded = false;
            if (ObjectiveData.activeObjectives[i].completed)
            {
                ObjectiveData.activeObjectives[i] = ObjectiveData.GetRandomObjectivePhased(i);
            }
        }
    }

    public static void CheckActiveObjectives(bool updateDisplay = false)
    {
        for (int i = 0; i < ObjectiveData.activeObjectives.Length; i++)
        {
            Objective objective = ObjectiveData.activeObjectives[i];
            string addendum = string.Empty;
            // Because of short-circuit evaluation, Check runs only for objectives that are open
            // and activated. For every other slot, addendum stays empty.
            if (!objective.completed && !objective.newlyAdded && objective.Check(ref addendum, updateDisplay))
            {
                objective.completed = true;
                // The completion is recorded in every case. Only the notification depends on live
                // play.
                if (Player.Started && !Player.Singleton.Dead)
                {
                    Notification.DisplayNotification("Completed - " + objective.description);
                }
            }
            // Assumes ObjectiveScreen.Objectives has an entry for each slot index.
            if (updateDisplay)
            {
                if (string.IsNullOrEmpty(addendum))
                {
                    ObjectiveScreen.Objectives[i].SetObjective(objective);
                }
                else
                {
                    // SetDescription comes after SetObjective, so the appended text is the last
                    // description written for that entry.
                    ObjectiveScreen.Objectives[i].SetObjective(objective);
                    ObjectiveScreen.Objectives[i].SetDescription(objective.description + " " + addendum);
                }
            }
        }
    }

    /// <summary>
    /// Refills each tier's Available list from its pool and empties its Seen list. With clearSeen
    /// false, the saved seen keys remain for LoadPhases to apply.
    /// </summary>
    private static void ResetPhases(bool clearSeen)
    {
        ObjectiveData.phase1Available.Clear();
        ObjectiveData.phase1Seen.Clear();
        for (int i = 0; i < ObjectiveData.phase1.Count; i++)
        {
            ObjectiveData.phase1Available.Add(ObjectiveData.phase1[i]);
        }
        ObjectiveData.phase2Available.Clear();
        ObjectiveData.phase2Seen.Clear();
        for (int j = 0; j < ObjectiveData.phase2.Count; j++)
        {
            ObjectiveData.phase2Available.Add(ObjectiveData.phase2[j]);
        }
        ObjectiveData.phase3Available.Clear();
        ObjectiveData.phase3Seen.Clear();
        for (int k = 0; k < ObjectiveData.phase3.Count; k++)
        {
            ObjectiveData.phase3Available.Add(ObjectiveData.phase3[k]);
        }
        if (clearSeen)
        {
            PlayerPrefs.DeleteKey("phase1_seen");
            PlayerPrefs.DeleteKey("phase2_seen");
            PlayerPrefs.DeleteKey("phase3_seen");
        }
    }

    /// <summary>
    /// Loads the slots on first access if Start has not built them. Start later replaces this array
    /// in any case.
    /// </summary>
    public static Objective[] ActiveObjectives
    {
        get
        {
            if (ObjectiveData.activeObjectives == null)
            {
                ObjectiveData.activeObjectives = new Objective[3];
                if (PlayerPrefs.HasKey("objectives"))
                {
                    // Expects at least three comma-separated entries. An empty entry, such as the
                    // middle one in "A,,C", resolves to null and is refilled with a phased pick.
                    string[] savedNames = PlayerPrefs.GetString("objectives").Split(new char[]
                    {
                        ','
                    });
                    for (int i = 0; i < ObjectiveData.activeObjectives.Length; i++)
                    {
                        // Restored slots hold catalogue instances, not tier instances. Unlike
                        // Start, this path leaves their completed and newlyAdded flags as they
                        // are.
                        ObjectiveData.activeObjectives[i] = ObjectiveData.GetObjectiveByName(savedNames[i]);
                        if (ObjectiveData.activeObjectives[i] == null)
                        {
                            ObjectiveData.activeObjectives[i] = ObjectiveData.GetRandomObjectivePhased(i);
                        }
                    }
                }
                else
                {
                    ObjectiveData.activeObjectives[0] = ObjectiveData.GetRandomObjectivePhased(0);
                    ObjectiveData.activeObjectives[1] = ObjectiveData.GetRandomObjectivePhased(1);
                    ObjectiveData.activeObjectives[2] = ObjectiveData.GetRandomObjectivePhased(2);
                }
            }
            return ObjectiveData.activeObjectives;
        }
        // A null slot is saved as an empty segment. For example, [A, null, C] becomes "A,,C".
        set
        {
            ObjectiveData.activeObjectives = value;
            string names = string.Empty;
            for (int i = 0; i < ObjectiveData.activeObjectives.Length; i++)
            {
                if (ObjectiveData.activeObjectives[i] != null)
                {
                    names += ObjectiveData.activeObjectives[i].name;
                }
                if (i < ObjectiveData.activeObjectives.Length - 1)
                {
                    names += ",";
                }
            }
            PlayerPrefs.SetString("objectives", names);
        }
    }

    /// <summary>
    /// Reads through the property, so it may trigger the lazy load. A slot of the given type counts
    /// only while it is not completed, even if it is still flagged newlyAdded.
    /// </summary>
    public static bool ObjectiveActive(ObjectiveType type)
    {
        Objective[] objectives = ObjectiveData.ActiveObjectives;
        for (int i = 0; i < objectives.Length; i++)
        {
            Objective objective = objectives[i];
            if (objective.type == type && !objective.completed)
            {
                return true;
            }
        }
        return false;
    }

    private void Start()
    {
        // Must come before any GetRandomObjectivePhased call below, so picks skip what earlier
        // sessions already showed.
        this.LoadPhases();
        // Always builds a fresh array, discarding one the property getter may have created.
        ObjectiveData.activeObjectives = new Objective[3];
        if (PlayerPrefs.HasKey("objectives"))
        {
            string[] savedNames = PlayerPrefs.GetString("objectives").Split(new char[]
            {
                ','
            });
            for (int i = 0; i < ObjectiveData.activeObjectives.Length; i++)
            {
                ObjectiveData.activeObjectives[i] = ObjectiveData.GetObjectiveByName(savedNames[i]);
                if (ObjectiveData.activeObjectives[i] == null)
                {
                    ObjectiveData.activeObjectives[i] = ObjectiveData.GetRandomObjectivePhased(i);
                }
                // Progress flags are not saved, so restored objectives restart open and unchecked
                // until ActivateNewObjectives. Fallback picks already carry these values.
                ObjectiveData.activeObjectives[i].newlyAdded = true;
                ObjectiveData.activeObjectives[i].completed = false;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("Getting random objectives");
            ObjectiveData.activeObjectives[0] = ObjectiveData.GetRandomObjectivePhased(0);
            ObjectiveData.activeObjectives[1] = ObjectiveData.GetRandomObjectivePhased(1);
            ObjectiveData.activeObjectives[2] = ObjectiveData.GetRandomObjectivePhased(2);
        }
        // Saves the slot names again, so names that failed to resolve are replaced by the fallback
        // picks.
        ObjectiveData.StoreObjectives();
        if (PlayerPrefs.HasKey("runningTotals"))
        {
            // Without a saved key, runningTotals keeps whatever value it already holds.
            XmlSerializer xmlSerializer = new XmlSerializer(ObjectiveData.runningTotals.GetType());
            StringReader textReader = new StringReader(PlayerPrefs.GetString("runningTotals"));
            ObjectiveData.runningTotals = (SessionData)xmlSerializer.Deserialize(textReader);
        }
        // Keeps this component, and with it the Update polling, alive across scene loads.
        UnityEngine.Object.DontDestroyOnLoad(this);
    }

    private void LoadPhases()
    {
        // Refills the lists first, so ParseSeen has full tiers to take saved names out of. The
        // saved keys are kept.
        ObjectiveData.ResetPhases(false);
        if (PlayerPrefs.HasKey("phase1_seen"))
        {
            this.ParseSeen("phase1_seen", ref ObjectiveData.phase1Available, ref ObjectiveData.phase1Seen);
        }
        if (PlayerPrefs.HasKey("phase2_seen"))
        {
            this.ParseSeen("phase2_seen", ref ObjectiveData.phase2Available, ref ObjectiveData.phase2Seen);
        }
        if (PlayerPrefs.HasKey("phase1_seen"))
        {
            this.ParseSeen("phase3_seen", ref ObjectiveData.phase3Available, ref ObjectiveData.phase3Seen);
        }
    }

    /// <summary>
    /// The list is semicolon-separated, as written by UpdateSeen. Names are looked up in the tier's
    /// own pool, whose instances are separate from the catalogue's; names missing from it are
    /// skipped.
    /// </summary>
    private void ParseSeen(string key, ref List<Objective> phaseList, ref List<Objective> seenList)
    {
        string seenText = PlayerPrefs.GetString(key);
        string[] seenNames = seenText.Split(new char[]
        {
            ';'
        });
        for (int i = 0; i < seenNames.Length; i++)
        {
            // A name that appears twice is found only once, because the first match is removed
            // from phaseList. An empty saved string splits into one empty name, which matches
            // nothing.
            Objective seen = phaseList.Find(o => o.name == seenNames[i]);
            if (seen != null)
            {
                seenList.Add(seen);
                phaseList.Remove(seen);
            }
        }
    }

    private void Update()
    {
        // Checks on every 15th frame, for example four times a second at 60 frames per second. It
        // skips frames when the objective screen is the open overlay.
        if (Player.Started && !Player.Singleton.Dead && Time.frameCount % 15 == 0 && !(HudManager.GetActiveOverlay() is ObjectiveScreen))
        {
            ObjectiveData.CheckActiveObjectives(false);
        }
    }

    /// <summary>
    /// Same comma format as the property setter, but reads .name directly, so all three slots must
    /// be filled.
    /// </summary>
    private static void StoreObjectives()
    {
        string names = string.Empty;
        for (int i = 0; i < ObjectiveData.activeObjectives.Length; i++)
        {
            names += ObjectiveData.activeObjectives[i].name;
            if (i < ObjectiveData.activeObjectives.Length - 1)
            {
                names += ",";
            }
        }
        PlayerPrefs.SetString("objectives", names);
    }

    /// <summary>
    /// Linear search that returns the first catalogue entry with the name, or null. Callers treat
    /// null as a cue to pick a new objective.
    /// </summary>
    private static Objective GetObjectiveByName(string name)
    {
        for (int i = 0; i < ObjectiveData.objectiveData.Count; i++)
        {
            Objective objective = ObjectiveData.objectiveData[i];
            if (objective.name == name)
            {
                return objective;
            }
        }
        return null;
    }

    /// <summary>
    /// The index must be 0 to 2. The slot is refilled without gold, and the names are stored.
    /// </summary>
    public static void NewObjectiveForIndex(int index)
    {
        ObjectiveData.activeObjectives[index] = ObjectiveData.GetRandomObjectivePhased(index);
        StoreObjectives();
    }

    /// <summary>
    /// Draws from the catalogue using the "objectives_seen" record rather than the tiers. It
    /// returns a catalogue instance and, unlike GetRandomObjectivePhased, does not reset completed
    /// or newlyAdded.
    /// </summary>
    public static Objective GetRandomObjective(int forIndex)
    {
        Objective result = null;
        if (PlayerPrefs.HasKey("objectives_seen"))
        {
            // Reloads the record on each call, so the static field matches the saved key before it
            // is appended to.
            ObjectiveData.objectives_seen = PlayerPrefs.GetString("objectives_seen");
            string[] seenNames = ObjectiveData.objectives_seen.Split(new char[]
            {
                ','
            });
            // Each saved name is followed by a comma, so the split also yields one trailing empty
            // entry, and seenNames.Length is compared with that entry included.
            if (seenNames.Length == ObjectiveData.objectiveData.Count)
            {
                // With 52 catalogue entries, this fires once 51 names are recorded. The record is
                // dropped, and the recursive call takes the uniform branch because the key no
                // longer exists.
                PlayerPrefs.DeleteKey("objectives_seen");
                return ObjectiveData.GetRandomObjective(forIndex);
            }
            // Collects catalogue positions whose names are absent from the record.
            List<int> unseenIndices = new List<int>();
            for (int i = 0; i < ObjectiveData.objectiveData.Count; i++)
            {
                bool unseen = true;
                for (int j = 0; j < seenNames.Length; j++)
                {
                    if (ObjectiveData.objectiveData[i].name == seenNames[j])
                    {
                        unseen = false;
                        break;
                    }
                }
                if (unseen)
                {
                    unseenIndices.Add(i);
                }
            }
            // Returns -1 when every unseen candidate has a type another slot already holds. The
            // record is then dropped, and one uniform pick is made instead.
            int catalogueIndex = ObjectiveData.SelectFromPossibleObjectives(ref unseenIndices, forIndex);
            if (catalogueIndex == -1)
            {
                PlayerPrefs.DeleteKey("objectives_seen");
                return ObjectiveData.GetRandomObjective(forIndex);
            }
            result = ObjectiveData.objectiveData[catalogueIndex];
        }
        else
        {
            // With no record yet, the pick is uniform over the catalogue and ignores the types in
            // the other slots. The record starts again from this pick.
            ObjectiveData.objectives_seen = string.Empty;
            int index = UnityEngine.Random.Range(0, ObjectiveData.objectiveData.Count);
            result = ObjectiveData.objectiveData[index];
        }
        if (result != null)
        {
            // Each pick adds its name and a comma. For example, an empty record becomes "magnet,".
            ObjectiveData.objectives_seen = ObjectiveData.objectives_seen + result.name + ",";
            PlayerPrefs.SetString("objectives_seen", ObjectiveData.objectives_seen);
        }
        return result;
    }

    /// <summary>
    /// Tries tier 1, then tier 2, then tier 3, taking the first tier that yields a pick and saving
    /// only that tier's seen list. When all three fail, every tier is reset, the saved lists are
    /// deleted, and the search restarts from tier 1.
    /// </summary>
    private static Objective GetRandomObjectivePhased(int forIndex)
    {
        Objective result;
        if (ObjectiveData.ValidObjectivePhase(out result, ref ObjectiveData.phase1Available, ref ObjectiveData.phase1Seen, forIndex))
        {
            ObjectiveData.UpdateSeen("phase1_seen", ref ObjectiveData.phase1Seen);
            // Tier instances are reused after a reset and may still be marked completed from an
            // earlier turn in a slot, so both flags are set here.
            result.completed = false;
            result.newlyAdded = true;
            return result;
        }
        if (ObjectiveData.ValidObjectivePhase(out result, ref ObjectiveData.phase2Available, ref ObjectiveData.phase2Seen, forIndex))
        {
            ObjectiveData.UpdateSeen("phase2_seen", ref ObjectiveData.phase2Seen);
            result.completed = false;
            result.newlyAdded = true;
            return result;
        }
        if (ObjectiveData.ValidObjectivePhase(out result, ref ObjectiveData.phase3Available, ref ObjectiveData.phase3Seen, forIndex))
        {
            ObjectiveData.UpdateSeen("phase3_seen", ref ObjectiveData.phase3Seen);
            result.completed = false;
            result.newlyAdded = true;
            return result;
        }
        ObjectiveData.ResetPhases(true);
        return ObjectiveData.GetRandomObjectivePhased(forIndex);
    }

    /// <summary>
    /// Joins the names with ';' and no trailing separator. For example, [A, B] gives "A;B", and an
    /// empty list gives an empty string. PlayerPrefs.Save is not called here.
    /// </summary>
    private static void UpdateSeen(string key, ref List<Objective> seenList)
    {
        StringBuilder stringBuilder = new StringBuilder(string.Empty);
        for (int i = 0; i < seenList.Count; i++)
        {
            stringBuilder.Append(seenList[i].name);
            if (i < seenList.Count - 1)
            {
                stringBuilder.Append(';');
            }
        }
        PlayerPrefs.SetString(key, stringBuilder.ToString());
    }

    private static bool ValidObjectivePhase(out Objective o, ref List<Objective> phaseAvailable, ref List<Objective> phaseSeen, int forIndex)
    {
        o = null;
        // Moves to the seen list every available entry whose name matches a slot, including the
        // outgoing objective in slot forIndex. Matching is by name because a slot may hold a
        // catalogue instance.
        for (int i = 0; i < phaseAvailable.Count; i++)
        {
            for (int j = 0; j < ObjectiveData.activeObjectives.Length; j++)
            {
                if (ObjectiveData.activeObjectives[j] != null)
                {
                    if (phaseAvailable[i].name == ObjectiveData.activeObjectives[j].name)
                    {
                        phaseSeen.Add(phaseAvailable[i]);
                        // Stepping i back keeps the scan on the element that moved into position
                        // i. For example, with [A, B, C] and B active, B is removed at i = 1, and
                        // the next pass reads C.
                        phaseAvailable.RemoveAt(i--);
                        break;
                    }
                }
            }
        }
        if (phaseAvailable.Count > 0)
        {
            int pick = ObjectiveData.SelectFromPossibleObjectivesPhased(ref phaseAvailable, forIndex);
            // Candidates remain but all clash in type, so the caller tries the next tier. Entries
            // moved above stay in seen in memory, but this tier's key is not rewritten.
            if (pick == -1)
            {
                return false;
            }
            o = phaseAvailable[pick];
            // pick is a position in the list as it stands after the shuffle, and both removal and
            // lookup use that same list.
            phaseAvailable.RemoveAt(pick);
            phaseSeen.Add(o);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Passes the list to MathUtils.Shuffle by ref, then returns the position of the first entry
    /// whose type no other slot holds, or -1. For example, when slot 1 is being replaced and slots
    /// 0 and 2 hold SWITCH and GOLD, entries of those two types are skipped.
    /// </summary>
    public static int SelectFromPossibleObjectivesPhased(ref List<Objective> list, int excludeIndex)
    {
        MathUtils.Shuffle<Objective>(ref list);
        for (int i = 0; i < list.Count; i++)
        {
            bool typeFree = true;
            for (int j = 0; j < ObjectiveData.activeObjectives.Length; j++)
            {
                // The slot being replaced is ignored, so its outgoing type does not block a
                // candidate.
                if (j != excludeIndex && ObjectiveData.activeObjectives[j] != null && ObjectiveData.activeObjectives[j].type == list[i].type)
                {
                    typeFree = false;
                }
            }
            if (typeFree)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The list holds catalogue indices. The method returns the chosen index value itself, not its
    /// position in the list, and it resolves types through objectiveData.
    /// </summary>
    public static int SelectFromPossibleObjectives(ref List<int> list, int excludeIndex)
    {
        MathUtils.Shuffle<int>(ref list);
        for (int i = 0; i < list.Count; i++)
        {
            bool typeFree = true;
            for (int j = 0; j < ObjectiveData.activeObjectives.Length; j++)
            {
                if (j != excludeIndex && ObjectiveData.activeObjectives[j] != null && ObjectiveData.activeObjectives[j].type == ObjectiveData.objectiveData[list[i]].type)
                {
                    typeFree = false;
                }
            }
            if (typeFree)
            {
                return list[i];
            }
        }
        return -1;
    }
}
