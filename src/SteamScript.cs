/*
 * Connects to Steam user stats through Steamworks when SteamManager is initialized. OnEnable
 * registers four callbacks, and Start requests the current stats. Each handler has an empty body,
 * so received results are not acted on. The static Reset wipes the stored stats.
 */
using UnityEngine;
using Steamworks;

public class SteamScript : MonoBehaviour 
{

    /// <summary>
    /// These fields keep the Callback objects referenced so that Steamworks.NET does not
    /// garbage-collect their registrations.
    /// </summary>
    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    public void PrintDebugLog()
    {
    }
    public static void Reset()
    {
        if(SteamManager.Initialized)
        SteamUserStats.ResetAllStats(true);
    }

    protected void Start()
    {
        if(SteamManager.Initialized)
        {
            SteamUserStats.RequestCurrentStats();
            PrintDebugLog();
        }
    }
    protected void OnEnable()
    {
        // When Steam is not initialized, no callbacks are registered and the handlers never run.
        if(SteamManager.Initialized)
        {
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
            m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
            m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnUserAchievementStored);
        }
    }

    protected void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
    }

    protected void OnUserStatsReceived(UserStatsReceived_t pCallback) 
    {
    }

    protected void OnUserStatsStored(UserStatsStored_t pCallback) 
    {
    }

    protected void OnUserAchievementStored(UserAchievementStored_t pCallback) 
    {
    }

}
