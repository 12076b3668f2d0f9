/*
 * Maps each in-game achievement to its platform achievement ID and reports unlocks through Unity's
 * Social API. The static constructor fills AchievementNames once before first use. DoAchievement
 * looks the requested achievement up there and reports it as fully complete only when a non-empty
 * ID exists and the local user is signed in; each failed check is logged instead. Reporting is
 * asynchronous, so the outcome arrives later in a callback that logs success or failure.
 */
using UnityEngine;
using System.Collections.Generic;

/// Менеджер ачивок
public static class AchievementsManager
{
    //Перечень ачивок, соответствие между промахом и ачивкой совпадают
    public enum Achievement
    {
        /// <summary>
        /// Numbering starts at 1, so WorldsRemnants continues at 16 after the blank line and
        /// DontTouchGlowBottle ends at 18.
        /// </summary>
        ResponsibilityStool = 1,
        FirstPrincess,
        CallToAdventure,
        SecondPrincess,
        InterworldRoad,
        MotherLeh,
        KissingMagic,
        UnknownStory,
        KingOfBards,
        Laziness,
        MadlensSong,
        FallOfAvarange,
        Delivering,
        Farewell,
        NeitherSnowNorRain,

        WorldsRemnants,
        PoorYorick,
        DontTouchGlowBottle
    }

    /// <summary>
    /// Each enum value gets exactly one ID here; Dictionary.Add throws on a duplicate key, so a
    /// repeated entry would fail the static constructor.
    /// </summary>
    public static Dictionary<Achievement, string> AchievementNames;

    static AchievementsManager()
    {
        AchievementNames = new Dictionary<Achievement, string>();
        AchievementNames.Add(Achievement.ResponsibilityStool, "ACHIEVEMENT_ID_01");
        AchievementNames.Add(Achievement.FirstPrincess, "ACHIEVEMENT_ID_02");
        AchievementNames.Add(Achievement.CallToAdventure, "ACHIEVEMENT_ID_03");
        AchievementNames.Add(Achievement.SecondPrincess, "ACHIEVEMENT_ID_04");
        AchievementNames.Add(Achievement.InterworldRoad, "ACHIEVEMENT_ID_05");
        AchievementNames.Add(Achievement.MotherLeh, "ACHIEVEMENT_ID_06");
        AchievementNames.Add(Achievement.KissingMagic, "ACHIEVEMENT_ID_07");
        AchievementNames.Add(Achievement.UnknownStory, "ACHIEVEMENT_ID_08");
        AchievementNames.Add(Achievement.KingOfBards, "ACHIEVEMENT_ID_09");
        AchievementNames.Add(Achievement.Laziness, "ACHIEVEMENT_ID_10");
        AchievementNames.Add(Achievement.MadlensSong, "ACHIEVEMENT_ID_11");
        AchievementNames.Add(Achievement.FallOfAvarange, "ACHIEVEMENT_ID_12");
        AchievementNames.Add(Achievement.Delivering, "ACHIEVEMENT_ID_13");
        AchievementNames.Add(Achievement.Farewell, "ACHIEVEMENT_ID_14");
        AchievementNames.Add(Achievement.NeitherSnowNorRain, "ACHIEVEMENT_ID_15");
        AchievementNames.Add(Achievement.WorldsRemnants, "ACHIEVEMENT_ID_16");
        AchievementNames.Add(Achievement.PoorYorick, "ACHIEVEMENT_ID_17");
        AchievementNames.Add(Achievement.DontTouchGlowBottle, "ACHIEVEMENT_ID_18");
    }

    /// Выполнить ачивку с проверкой на авторизацию
	public static void DoAchievement(Achievement achievement)
    {
        Debug.Log("Achievement unlocked: " + achievement);

        // An achievement missing from the map, or mapped to an empty string, is only logged and
        // never reported.
        if (AchievementNames.ContainsKey(achievement))
        {
            string achievementName = AchievementNames[achievement];
            if (!string.IsNullOrEmpty(achievementName))
            {
                if (Social.localUser.authenticated)
                {
                    // 100 is the progress percentage and marks the achievement as fully unlocked;
                    // the lambda runs later, when the platform answers.
                    Social.ReportProgress(achievementName, 100, (success) =>
                    {
                        if (success)
                            Debug.Log("Achievement reported : " + achievementName);
                        else
                            Debug.LogError("Achievement NOT reported : " + achievementName);
                    });
                }
                else Debug.LogWarning("localUser is not authenticated");
            }
            else Debug.LogWarningFormat("Achievement '{0}' name IsNullOrEmpty", achievement);
        }
        else Debug.LogWarningFormat("Achievement '{0}' not found", achievement);
    }

}
