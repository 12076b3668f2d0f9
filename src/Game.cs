/*
 * Keeps save progress and player settings as a static facade over PlayerPrefs. Two nested classes,
 * each created lazily on first use, map every property straight to a fixed PlayerPrefs key, so
 * values are never cached in memory and each read hits storage. The public Get and Set methods all
 * go through GetSavedGame or GetGameSettings. The only rules beyond plain storage are that the
 * opened scene can only grow, the language is chosen from the system on first read, and a reset
 * clears progress but keeps settings.
 */
using UnityEngine;

public static class Game {
    #region part saved game
    /// <summary>
    /// Each property reads or writes its own key, and an absent key reads as 0.
    /// </summary>
    class SavedGame {
        public int OpenedScene
        {
            get { return PlayerPrefs.GetInt(openedSceneName, 0); }
            set { PlayerPrefs.SetInt(openedSceneName, value); }
        }
        public int CurrentScene
        {
            get { return PlayerPrefs.GetInt(currentSceneName, 0); }
            set { PlayerPrefs.SetInt(currentSceneName, value); }
        }
        public int CurrentAct
        {
            get { return PlayerPrefs.GetInt(currentActName, 0); }
            set { PlayerPrefs.SetInt(currentActName, value); }
        }
        public int GlowingJarStatus
        {
            get { return PlayerPrefs.GetInt(glowingJarStatusName, 0); }
            set { PlayerPrefs.SetInt(glowingJarStatusName, value); }
        }

        private readonly string openedSceneName = "Opened Scene";
        private readonly string currentSceneName = "Current Scene";
        private readonly string currentActName = "Current Act";
        private readonly string glowingJarStatusName = "Glowing Jar Status";
    }

    private static SavedGame savedGame;
    #endregion

    #region part game settings
    /// <summary>
    /// Settings store language, volumes and two one-way flags. The volumes default to 0.5 when no
    /// value has been stored yet.
    /// </summary>
    class GameSettings {
        public string Language
        {
            get {
                // On the first read with no stored key, the code is picked from the system
                // language, and any language not listed falls to "en". The result is written back,
                // so later reads return the stored code even if the system language changes.
                if(PlayerPrefs.HasKey(languageName))
                    return PlayerPrefs.GetString(languageName);
                else {
                    var save = "";
                    switch (Application.systemLanguage) {
                        case SystemLanguage.Russian:
                            save = "ru";
                            break;
                        case SystemLanguage.Spanish:
                            save = "es";
                            break;
                        case SystemLanguage.French:
                            save = "fr";
                            break;
                        case SystemLanguage.Ukrainian:
                            save = "ua";
                            break;
                        case SystemLanguage.Dutch:
                            save = "ne";
                            break;
                        case SystemLanguage.German:
                            save = "de";
                            break;
                        default:
                            save = "en";
                            break;
                    }
                    PlayerPrefs.SetString(languageName, save);
                    return save;
                }
            }
            set {
                PlayerPrefs.SetString(languageName, value);
            }
        }
        public float VolumeSound
        {
            get {
                return PlayerPrefs.GetFloat(volumeSoundName, 0.5f);
            }
            set {
                PlayerPrefs.SetFloat(volumeSoundName, value);
            }
        }
        public float VolumeMusic
        {
            get {
                return PlayerPrefs.GetFloat(volumeMusicName, 0.5f);
            }
            set {
                PlayerPrefs.SetFloat(volumeMusicName, value);
            }
        }
        /// <summary>
        /// Reads as true while the stored int is 0, which is also the default when the key is
        /// absent. Setting false stores int.MaxValue and setting true stores 0.
        /// </summary>
        public bool IsFirstRunning {
            get {
                return 0 == PlayerPrefs.GetInt(isFirstRunning, 0);
            }
            set {
                PlayerPrefs.SetInt(isFirstRunning, value ? 0 : int.MaxValue);
            }
        }
        /// <summary>
        /// Only a stored value of exactly 1 counts as true.
        /// </summary>
        public bool IsAlreadyRate {
            get {
                return 1 == PlayerPrefs.GetInt(isAlreadyRate, 0);
            }
            set {
                PlayerPrefs.SetInt(isAlreadyRate, value ? 1: 0);
            }
        }

        private readonly string languageName = "Language";
        private readonly string volumeSoundName = "Volume Sound";
        private readonly string volumeMusicName = "Volume Music";
        private readonly string isFirstRunning = "Is First Running";
        private readonly string isAlreadyRate = "Is Already Rate";
    }

    private static GameSettings gameSettings;
    #endregion


    public static int GetOpenedScene() {
        return GetSavedGame().OpenedScene;
    }
    public static int GetCurrentScene() {
        return GetSavedGame().CurrentScene;
    }
    public static int GetCurrentAct() {
        return GetSavedGame().CurrentAct;
    }
    public static int GetGlowingJarStatus() {
        return GetSavedGame().GlowingJarStatus;
    }


    public static string GetLanguage() {
        return GetGameSettings().Language;
    }
    public static float GetVolumeSound()
    {
        return GetGameSettings().VolumeSound;
    }
    public static float GetVolumeMusic()
    {
        return GetGameSettings().VolumeMusic;
    }
    public static bool IsFirstRunning()
    {
        return GetGameSettings().IsFirstRunning;
    }
    public static bool IsAlreadyRate()
    {
        return GetGameSettings().IsAlreadyRate;
    }
    /// <summary>
    /// True only when the stored opened-scene value equals 17 exactly. Any other value, higher or
    /// lower, returns false.
    /// </summary>
    public static bool IsGameOver() {
        var current = GetOpenedScene();
        return 17 == current;
    }


    public static void SetVolumeMusic(float value) {
        GetGameSettings().VolumeMusic = value;
    }
    public static void SetVolumeSound(float value) {
        GetGameSettings().VolumeSound = value;
    }
    public static void SetLanguage(string value) {
        GetGameSettings().Language = value;
    }
    /// <summary>
    /// One-way: this can only clear the first-run flag, never set it again.
    /// </summary>
    public static void SetIsFirstRunning() {
        GetGameSettings().IsFirstRunning = false;
    }
    /// <summary>
    /// One-way: this can only set the rated flag, never clear it.
    /// </summary>
    public static void SetIsAlreadyRate() {
        GetGameSettings().IsAlreadyRate = true;
    }


    /// <summary>
    /// Lazily creates the shared wrapper. It holds no data of its own, so one instance serves every
    /// caller.
    /// </summary>
    private static SavedGame GetSavedGame() {
        if(null == savedGame) {
            savedGame = new SavedGame();
        }
        return savedGame;
    }
    private static GameSettings GetGameSettings() {
        if(null == gameSettings) {
            gameSettings = new GameSettings();
        }
        return gameSettings;
    }


    /// <summary>
    /// Only raises the stored value, so it records the furthest scene reached. With 5 stored, a
    /// value of 3 leaves 5 in place and a value of 7 stores 7.
    /// </summary>
    public static void SetOpenedScene(int value) {
        var openedSceneIndex = GetOpenedScene();
        if(openedSceneIndex < value) {
            GetSavedGame().OpenedScene = value;
        }
     }
    public static void SetCurrentScene(int value) {
        GetSavedGame().CurrentScene = value;
    }
    public static void SetCurrentAct(int value) {
        GetSavedGame().CurrentAct = value;
    }
    public static void SetGlowingJarStatus(int value) {
        GetSavedGame().GlowingJarStatus = value;
    }
    /// <summary>
    /// Zeroes the opened scene, current scene and act, bypassing SetOpenedScene's raise-only check.
    /// It leaves GlowingJarStatus and all settings unchanged.
    /// </summary>
    public static void ResetSaveData() {
        GetSavedGame().OpenedScene = 0;
        GetSavedGame().CurrentScene = 0;
        GetSavedGame().CurrentAct = 0;
    }
}
