/*
 * Connects the game to Steam through the native SteamworksWrapper library, offering
 * authentication, achievement, leaderboard and overlay calls with callback signatures shaped like
 * Unity's Social API. A single persistent instance initializes Steam in Awake, requests the user's
 * stats, and shuts Steam down in OnDestroy. Asynchronous results arrive only when Update pumps
 * RunCallbacks each frame, which invokes the delegates registered through KeepAlive. Each native
 * call is wrapped to catch DllNotFoundException, so a missing library is logged instead of
 * stopping the game.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class DalreDor : MonoBehaviour
{
    #region DLLImports
    /// <summary>
    /// These bind to exported C functions of the wrapper library with the Cdecl convention. The
    /// library is resolved when a method is first called, which is where DllNotFoundException can
    /// surface.
    /// </summary>
    [DllImport("SteamworksWrapper", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool InitSteamAPI();

    [DllImport("SteamworksWrapper", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ShutdownSteamAPI();

    [DllImport("SteamworksWrapper", CallingConvention = CallingConvention.Cdecl)]
    private static extern ulong GetSteamID();

    [DllImport("SteamworksWrapper", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool ActivateGameOverlay(string dialog);

    [DllImport("SteamworksWrapper", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool ActivateGameOverlayToWebPage(string url);

    [DllImport("SteamworksWrapper", CallingConvention = CallingConvention.Cdecl)]
    private static extern void RunCallbacks();

    [DllImport("SteamworksWrapper", CallingConvention = CallingConvention.Cdecl)]
    private static extern void RequestCurrentStats(RequestStatsCallback callback);

    [DllImport("SteamworksWrapper", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool GetAchievement(string achievementName);

    [DllImport("SteamworksWrapper", CallingConvention = CallingConvention.Cdecl)]
    private static extern void SetAchievement(string achievementName);

    [DllImport("SteamworksWrapper", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ClearAchievement(string achievementName);

    [DllImport("SteamworksWrapper", CallingConvention = CallingConvention.Cdecl)]
    private static extern void StoreStats(StoreStatsCallback callback);

    [DllImport("SteamworksWrapper", CallingConvention = CallingConvention.Cdecl)]
    private static extern void FindLeaderboard(string leaderboardName, LeaderboardFindResultCallback callback);

    [DllImport("SteamworksWrapper", CallingConvention = CallingConvention.Cdecl)]
    private static extern void UploadLeaderboardScore(UInt64 leaderboardId, int uploadMethod, int newScore, UploadLeaderboardScoreCallback callback);

    #endregion

    /// <summary>
    /// True only when InitSteamAPI succeeded in Awake. Without it, LoadAchievements,
    /// ReportProgress, ReportScore and the overlay methods make no native calls.
    /// </summary>
    bool m_steamInitialized = false;

    #region Callbacks

    /// <summary>
    /// Each delegate type mirrors a native callback signature, and the attribute makes the
    /// marshalled function pointer use Cdecl.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void RequestStatsCallback();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void StoreStatsCallback(bool success);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void LeaderboardFindResultCallback(bool success, UInt64 leaderboardId);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void UploadLeaderboardScoreCallback(bool success);

    #endregion

    #region Leaderboard Definition Stuff

    /// <summary>
    /// Upload methods are passed as the int argument of UploadLeaderboardScore. ReportScore uses
    /// keep-best, so a lower score does not replace a higher one.
    /// </summary>
    private int k_LeaderboardUploadScoreMethodKeepBest = 1;
    private int k_LeaderboardUploadScoreMethodForceUpdate = 2;

    #endregion

    private static DalreDor m_singletonInstance = null;

    /// <summary>
    /// Holds the first instance to awake, and is null until then.
    /// </summary>
    public static DalreDor Instance
    {
        get
        {
            return m_singletonInstance;
        }
    }

    /// <summary>
    /// LoadAchievements checks this together with m_steamInitialized, and the stats request
    /// callback sets it to true.
    /// </summary>
    bool m_steamUserStatsAvailable = true;

    void Awake()
    {
        // Only the first instance sets up Steam (and shuts it down in OnDestroy); later copies
        // skip it but still run Update.
        if(m_singletonInstance == null)
        {
            m_singletonInstance = this;
            // Keeps the object across scene loads, so Steam stays initialized and callbacks keep
            // being pumped.
            DontDestroyOnLoad(gameObject);

            try
            {
                m_steamInitialized = InitSteamAPI();

                if(m_steamInitialized)
                {
                    Debug.Log("Steam successfully initialized");
                }
                else
                {
                    Debug.LogError("Failed to initialize Steam!");
                }

                if(m_steamInitialized)
                {
                    Debug.Log("Current steam stats requested");
                    // The lambda runs only from a later RunCallbacks call in Update, not during
                    // this request.
                    RequestCurrentStats(KeepAlive<RequestStatsCallback>(() =>
                    {
                        Debug.Log("Steam stats are updated!");
                        m_singletonInstance.m_steamUserStatsAvailable = true;
                    }));
                }
            }
            catch(DllNotFoundException e)
            {
                Debug.Log("Couldn't find SteamworksWrapper.dll: " + e.ToString());
            }
        }
    }

    void Update()
    {
        try
        {
            // Must run every frame, because queued native results reach the kept delegates during
            // this call.
            RunCallbacks();
        }
        catch(DllNotFoundException e)
        {
            Debug.Log("Couldn't find SteamworksWrapper.dll: " + e.ToString());
        }
    }

    void OnDestroy()
    {
        // Skipping non-singleton copies stops a duplicate's destruction from shutting Steam down
        // under the surviving instance.
        if(m_singletonInstance != this)
        {
            return;
        }
        try
        {
            Debug.Log("Shutting down Steam API");
            ShutdownSteamAPI();
        }
        catch(DllNotFoundException e)
        {
            Debug.Log("Couldn't find SteamworksWrapper.dll: " + e.ToString());
        }
    }

    public void AuthenticateUser(Action<bool> callback)
    {
        // The callback runs at once with true, and no native call is made.
        Debug.Log("Steam Build: No need to authenticate user, so ignoring call.");
        callback(true);
    }

    public bool IsUserAuthenticated()
    {
        Debug.Log("Steam Build: No need to authenticate user, so ignoring call.");
        return true;
    }

    public void LoadAchievements(Action<IAchievement[]> callback)
    {
        try
        {
            // The callback receives null when Steam is not ready, and otherwise an array built
            // synchronously from GetAchievement queries.
            IAchievement[] achievements = null;

            if(m_steamInitialized && m_steamUserStatsAvailable)
            {
                achievements = CreateUnityAchievements();
            }

            callback(achievements);
        }
        catch(DllNotFoundException e)
        {
            Debug.Log("Couldn't find SteamworksWrapper.dll: " + e.ToString());
        }
    }

    public void ReportProgress(string id, double progress, Action<bool> callback)
    {
        try
        {
            if(m_steamInitialized)
            {
                // The achievement named by id is set outright whatever progress is passed, and
                // StoreStats commits it. The callback fires only after RunCallbacks delivers the
                // store result, and never when Steam is not initialized.
                SetAchievement(id);

                StoreStats(KeepAlive<StoreStatsCallback>((success) =>
                {
                    callback(success);
                }));
            }
        }
        catch(DllNotFoundException e)
        {
            Debug.Log("Couldn't find SteamworksWrapper.dll: " + e.ToString());
        }
    }

    public void ReportScore(int score, string board, Action<bool> callback)
    {
        try
        {
            if(m_steamInitialized)
            {
                // Scores take two asynchronous steps: the board is looked up by name, then its id
                // is used for the upload from inside the first callback. A failed lookup reports
                // false, and a null callback is tolerated at both steps.
                FindLeaderboard(board, KeepAlive<LeaderboardFindResultCallback>((success, leaderboardId) =>
                {
                    if(success)
                    {
                        UploadLeaderboardScore(leaderboardId, k_LeaderboardUploadScoreMethodKeepBest, score, KeepAlive<UploadLeaderboardScoreCallback>((uploadSuccess) =>
                        {
                            if(callback != null)
                            {
                                callback(uploadSuccess);
                            }
                        }));
                    }
                    else
                    {
                        if(callback != null)
                        {
                            callback(false);
                        }
                    }
                }));
            }
        }
        catch(DllNotFoundException e)
        {
            Debug.Log("Couldn't find SteamworksWrapper.dll: " + e.ToString());
        }
    }

    public void ShowLeaderboardUI()
    {
        try
        {
            if(m_steamInitialized)
            {
                UInt64 steamId = GetSteamID();

                // A zero ID is treated as no signed-in user, and no overlay is attempted.
                if(steamId == 0)
                {
                    Debug.Log("Could not get user's Steam ID");
                    return;
                }

                // The user's numeric Steam ID fills the format placeholder of the leaderboard URL
                // template.
                string leaderboardUrl = string.Format(DHLeaderboards.DH_LEADERBOARD_URL, steamId);

                Debug.Log(string.Format("Formatted Leaderboard URL: {0}", leaderboardUrl));

                bool overlayShown = ActivateGameOverlayToWebPage(leaderboardUrl);

                if(overlayShown)
                {
                    Debug.Log("Leaderboards overlay displayed!");
                }
                else
                {
                    Debug.Log("Could not show Leaderboards overlay");
                }
            }
        }
        catch(DllNotFoundException e)
        {
            Debug.Log("Couldn't find SteamworksWrapper.dll: " + e.ToString());
        }
    }

    public void ShowAchievementsUI()
    {
        try
        {
            if(m_steamInitialized)
            {
                // Opens the overlay dialog by its name, and the return value only says whether the
                // overlay was shown.
                bool overlayShown = ActivateGameOverlay("Achievements");

                if(overlayShown)
                {
                    Debug.Log("Achievements overlay displayed!");
                }
                else
                {
                    Debug.Log("Could not show Achievements overlay");
                }
            }
        }
        catch(DllNotFoundException e)
        {
            Debug.Log("Couldn't find SteamworksWrapper.dll: " + e.ToString());
        }
    }

    public void ShowDefaultAchievementCompletionBanner(bool arg)
    {
        //Not used in Steam version
    }

    public void ResetAllAchievements(Action<bool> callback)
    {
        try
        {
            // Clears each listed achievement, then a single StoreStats call commits all the clears
            // together.
            foreach (string achievementName in DHAchievements.AllAchievements)
            {
                ClearAchievement(achievementName);
            }

            StoreStats(KeepAlive<StoreStatsCallback>((success) =>
            {
                if(callback != null)
                {
                    callback(success);
                }
            }));
        }
        catch(DllNotFoundException e)
        {
            Debug.Log("Couldn't find SteamworksWrapper.dll: " + e.ToString());
        }
    }

    #region Private Helper Methods

    // Native code holds only a function pointer, so a delegate the managed side dropped could be
    // collected before RunCallbacks calls it; each one is kept here for the life of the game.
    private static List<Delegate> m_nativeCallbacks = new List<Delegate>();

    /// <summary>
    /// Returns the same delegate it stores, so call sites can register it and pass it inline. The
    /// list only grows.
    /// </summary>
    private static T KeepAlive<T>(T callback) where T : Delegate
    {
        m_nativeCallbacks.Add(callback);
        return callback;
    }

    private IAchievement[] CreateUnityAchievements()
    {
        // Capacity is preset to the full list, though only unlocked achievements are added.
        List<IAchievement> unityAchievements = new List<IAchievement>(DHAchievements.AllAchievements.Length);

        foreach(string achievementName in DHAchievements.AllAchievements)
        {
            bool isUnlocked = GetAchievement(achievementName);

            if(isUnlocked)
            {
                IAchievement achive = Social.CreateAchievement();
                achive.id = achievementName;
                // Only unlocked names get here, so this is always 100.
                achive.percentCompleted = isUnlocked ? 100.0 : 0.0;
                unityAchievements.Add(achive);
            }
        }

        return unityAchievements.ToArray();
    }

    #endregion
}
