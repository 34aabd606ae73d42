/*
 * Wraps Google Play Games sign-in, cloud saves and achievements behind one persistent singleton,
 * whose inspector flags decide which features Start configures and whether the platform is
 * activated at all. Sign-in state is kept in PlayerPrefs, so SignIn tries only on the first
 * launch, after an earlier success, or when forced. Cloud saves form a queue keyed by file name:
 * each write opens the file, commits UTF-8 bytes and on success moves to the next unfinished
 * entry, so at most one save chain runs at a time. Saves and the single allowed load share one
 * conflict-resolver field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SocialPlatforms;
using RENNOTIA.Debugging;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using Debug = RENNOTIA.Debugging.Debug;


namespace RENNOTIA.Social
{
    public class GooglePlayManager : MonoBehaviour
    {
        /// <summary>
        /// Result of a ResolveCloudSaveConflict callback; OnSavedGameConflict treats any value
        /// other than UseOriginalData as a choice of the unmerged save.
        /// </summary>
        public enum ECloudSaveConflictResolution
        {
            UseOriginalData,
            UseUnmergedData,
        }

        /// <summary>
        /// Called with both conflicting saves decoded as UTF-8; the returned value picks which one
        /// the service keeps.
        /// </summary>
        public delegate ECloudSaveConflictResolution ResolveCloudSaveConflict(string originalData, string unmergedData);

        /// <summary>
        /// Queue entry for one cloud file; a later save to the same file name rewrites GameData and
        /// clears IsDoneSaving instead of adding a second entry.
        /// </summary>
        private class CloudSave
        {
            public string FileName;
            public string GameData;
            public bool IsDoneSaving;

            public CloudSave(string fileName, string gameData)
            {
                FileName = fileName;
                this.GameData = gameData;
            }
        }


        #region Inspector Variables

        /// <summary>
        /// Feature toggles read in Start; the saved-game and achievement methods return early when
        /// their toggle is off.
        /// </summary>
        [SerializeField] private bool m_savedGames;
        [SerializeField] private bool m_invitations;
        [SerializeField] private bool m_multiplayer;
        [SerializeField] private bool m_achievements;

        /// <summary>
        /// Extra sign-in requests added to the client configuration in Start.
        /// </summary>
        [SerializeField] private bool m_requestUserEmail;
        [SerializeField] private bool m_requestServerAuthCode;
        [SerializeField] private bool m_requestIDToken;

        #endregion

        /// <summary>
        /// Receives success and the loaded array; having any subscriber also makes a completed
        /// SignIn start LoadAchievements.
        /// </summary>
        public Action<bool, IAchievement[]> OnAchievementsLoaded;

        /// <summary>
        /// Set while an Authenticate call is pending, so repeated SignIn calls return early.
        /// </summary>
        private bool m_authenticating;
        private bool m_firstTimeAuthentication = true;

        /// <summary>
        /// Guards the save chain: true from the first open until the queue is drained or a step
        /// fails.
        /// </summary>
        private bool m_isSavingCloudSave;
        private bool m_isLoadingCloudSave;
        /// <summary>
        /// Created on the first save; entries are never removed, so finished files stay in the list
        /// with IsDoneSaving set.
        /// </summary>
        private List<CloudSave> m_cloudSaves;
        /// <summary>
        /// Entry being written or next to write; it stays set after a failed step, so the following
        /// SaveCloudSave retries it first.
        /// </summary>
        private CloudSave m_cloudDataToSave;
        /// <summary>
        /// The data of the write in flight as it was encoded; its entry is done only if it still
        /// holds that data when the commit is confirmed.
        /// </summary>
        private string m_gameDataBeingSaved;
        /// <summary>
        /// Callback of the single load in flight; cleared when that load finishes.
        /// </summary>
        private Action<string> m_onCloudSaveLoaded;
        /// <summary>
        /// Shared by saves and loads: set by the SaveCloudSave that starts a chain or by
        /// LoadCloudSave, and cleared when any load or save chain finishes.
        /// </summary>
        private ResolveCloudSaveConflict m_resolveCloudSaveConflict;

        /// <summary>
        /// True from LoadAchievements until the achievements callback runs, blocking overlapping
        /// loads.
        /// </summary>
        private bool m_loadingAchievements;


        /// <summary>
        /// True after a sign-in succeeded in this session or an earlier one.
        /// </summary>
        private bool m_hasSignedIn;

        #region Singleton Stuff

        /// <summary>
        /// First instance to wake; Instance returns null before any Awake.
        /// </summary>
        private static GooglePlayManager s_instance;

        public static GooglePlayManager Instance
        {
            get { return s_instance; }
        }

        #endregion

        void Awake()
        {

            // Only the first instance becomes the singleton and survives scene loads; later
            // instances still read the stored flags, but Instance keeps pointing at the first.
            if (s_instance == null)
            {
                s_instance = this;

                DontDestroyOnLoad(this);
            }

            // GetInt returns 0 for a missing key, so HasSignedIn starts false, while
            // FirstTimeAuthentication defaults to 1 so a fresh install counts as its first launch.
            m_hasSignedIn = PlayerPrefs.GetInt("RENNOTIA.GooglePlayManager.HasSignedIn") == 1;
            m_firstTimeAuthentication = PlayerPrefs.GetInt("RENNOTIA.GooglePlayManager.FirstTimeAuthentication", 1) == 1;
        }

        // Use this for initialization
        void Start()
        {

            // With every toggle off the plugin is neither configured nor activated.
            if (!ShouldActivatePlatform())
            {
                return;
            }

            PlayGamesClientConfiguration.Builder builder = new PlayGamesClientConfiguration.Builder();

            if (m_savedGames)
            {
                builder.EnableSavedGames();
            }

            if (m_invitations)
            {

            }

            if (m_multiplayer)
            {

            }


            if (m_requestUserEmail)
            {
                builder.RequestEmail();
            }

            if (m_requestServerAuthCode)
            {
                // Passing false asks for a server auth code without forcing a token refresh.
                builder.RequestServerAuthCode(false);
            }

            if (m_requestIDToken)
            {
                builder.RequestIdToken();
            }


            PlayGamesClientConfiguration gpsConfig = builder.Build();


            // The configuration must be set before Activate makes Play Games the active Social
            // platform.
            PlayGamesPlatform.InitializeInstance(gpsConfig);

            if (Debug.IsDebugBuild())
            {
                PlayGamesPlatform.DebugLogEnabled = true;
            }

            PlayGamesPlatform.Activate();

        }

        // SignIn
        public void SignIn(bool force = false, Action<bool> onAuthenticated = null)
        {
            // A call while signed in or while a sign-in is pending does nothing and never invokes
            // onAuthenticated.
            if (UnityEngine.Social.localUser.authenticated || m_authenticating)
            {
                return;
            }

            // Example: a player who declined the first prompt has the first-time flag false and
            // HasSignedIn 0, so later calls do nothing unless force is true.
            if (m_firstTimeAuthentication || m_hasSignedIn || force)
            {
                m_authenticating = true;

                UnityEngine.Social.localUser.Authenticate((bool success) =>
                {

                    Debug.Log("[GooglePlayManager] SignIn success = " + success);

                    // Set only on success, so a player who declined is not asked again at every
                    // launch.
                    if (success && !m_hasSignedIn)
                    {
                        PlayerPrefs.SetInt("RENNOTIA.GooglePlayManager.HasSignedIn", 1);
                        PlayerPrefs.Save();
                    }

                    if (m_firstTimeAuthentication)
                    {
                        PlayerPrefs.SetInt("RENNOTIA.GooglePlayManager.FirstTimeAuthentication", 0);
                        PlayerPrefs.Save();
                    }

                    // The in-memory flag follows the latest result, while the stored HasSignedIn
                    // key is only ever written as 1.
                    m_firstTimeAuthentication = false;
                    m_hasSignedIn = success;

                    if (onAuthenticated != null)
                    {
                        onAuthenticated.Invoke(success);
                    }

                    // Load Achievements
                    if (OnAchievementsLoaded != null)
                    {
                        LoadAchievements();
                    }

                    // Cleared after the callbacks, so a SignIn call made from inside
                    // onAuthenticated returns early.
                    m_authenticating = false;

                });
            }
        }

        // Saved Games
        public void SaveCloudSave(string fileName, string gameData, ResolveCloudSaveConflict resolveCloudSaveConflict = null)
        {
            // Save requests are dropped entirely when saved games are off.
            if (!m_savedGames)
            {
                return;
            }

            if (m_cloudSaves == null)
            {
                m_cloudSaves = new List<CloudSave>();
            }

            var cloudSaveExists = false;

            // File names are the key. Example: while file A with data X is being written, a call
            // for A with Y sets GameData to Y; when X's commit succeeds the entry compares Y to X,
            // stays not done and is written again.
            for (int i = 0; i < m_cloudSaves.Count; i++)
            {
                if (m_cloudSaves[i].FileName == fileName)
                {
                    m_cloudSaves[i].GameData = gameData;
                    m_cloudSaves[i].IsDoneSaving = false;
                    cloudSaveExists = true;
                    break;
                }
            }

            if (!cloudSaveExists)
            {
                var newCloudSave = new CloudSave(fileName, gameData);
                m_cloudSaves.Add(newCloudSave);
            }

            // Picked only when nothing is pending, so the entry in flight is never switched
            // mid-write; it may stay set without a write while signed out.
            if (m_cloudDataToSave == null)
            {
                m_cloudDataToSave = PickNextCloudSave();
            }

            // When signed out or already saving, the entry just waits in the queue; a running
            // chain reaches it, and otherwise it waits for the next SaveCloudSave after sign-in.
            if (UnityEngine.Social.localUser.authenticated && !m_isSavingCloudSave)
            {
                m_isSavingCloudSave = true;

                // The resolver comes only from the call that starts a chain and is reused for
                // every file that chain writes.
                m_resolveCloudSaveConflict = resolveCloudSaveConflict;

                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

                if (m_resolveCloudSaveConflict != null)
                {
                    // Prefetch true passes the bytes of both saves to OnSavedGameConflict.
                    savedGameClient.OpenWithManualConflictResolution(m_cloudDataToSave.FileName, DataSource.ReadCacheOrNetwork, true, OnSavedGameConflict, OnSavedGameOpenedForSave);
                }
                else
                {
                    // Without a resolver the service keeps the original save on conflict.
                    savedGameClient.OpenWithAutomaticConflictResolution(m_cloudDataToSave.FileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseOriginal, OnSavedGameOpenedForSave);
                }
            }

        }

        // Load Cloud Save
        public void LoadCloudSave(string fileName, Action<string> onCloudSaveLoaded = null, ResolveCloudSaveConflict resolveCloudSaveConflict = null)
        {
            // Every early exit except an overlapping load reports null to the caller.
            if (!m_savedGames)
            {
                if (onCloudSaveLoaded != null)
                {
                    onCloudSaveLoaded.Invoke(null);
                }
                return;
            }

            if (!UnityEngine.Social.localUser.authenticated)
            {
                if (onCloudSaveLoaded != null)
                {
                    onCloudSaveLoaded.Invoke(null);
                }
                return;
            }

            // A second load while one is pending returns without calling its callback, and its
            // callback and resolver are dropped.
            if (m_isLoadingCloudSave)
            {
                return;
            }

            m_isLoadingCloudSave = true;

            m_onCloudSaveLoaded = onCloudSaveLoaded;

            // This replaces any resolver that a running save chain is using.
            m_resolveCloudSaveConflict = resolveCloudSaveConflict;

            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

            if (m_resolveCloudSaveConflict != null)
            {
                savedGameClient.OpenWithManualConflictResolution(fileName, DataSource.ReadCacheOrNetwork, true, OnSavedGameConflict, OnSavedGameOpenedForLoad);
            }
            else
            {

                savedGameClient.OpenWithAutomaticConflictResolution(fileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseOriginal, OnSavedGameOpenedForLoad);
            }
        }

        public void DeleteCloudSave(string filename, ResolveCloudSaveConflict resolveCloudSaveConflict = null)
        {
            if (!m_savedGames)
            {
                return;
            }

            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

            // Deletion always uses automatic resolution, does not check sign-in here, and reports
            // nothing back.
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseOriginal, OnSavedGameOpenedForDeletion);
        }

        // Achievements
        public void ShowAchievements()
        {

            if (!m_achievements)
            {
                return;
            }

            UnityEngine.Social.ShowAchievementsUI();
        }

        public void LoadAchievements()
        {

            if (!m_achievements)
            {
                return;
            }

            // A pending load makes this a no-op; the flag is cleared in the load callback.
            if (!m_loadingAchievements)
            {
                m_loadingAchievements = true;
                StartCoroutine(LoadAchievementsCoroutine());
            }
        }

        // Unlock Achievement
        public void UnlockAchievement(string achievementID)
        {

            if (!m_achievements)
            {
                return;
            }

            // Reporting 100 percent unlocks the achievement.
            UnityEngine.Social.ReportProgress(achievementID, 100.0, (bool success) =>
            {

            });
        }

        // Reveal Achievement
        public void RevealAchievement(string achievementID)
        {

            if (!m_achievements)
            {
                return;
            }

            // Reporting 0 percent reveals a hidden achievement without adding progress.
            UnityEngine.Social.ReportProgress(achievementID, 0.0, (bool success) =>
            {

            });
        }

        // Increment Achievement
        public void IncrementAchievementProgress(string achievementID, int progress)
        {
            if (!m_achievements)
            {
                return;
            }

            // Adds steps to an incremental achievement through the Play Games API directly rather
            // than through Social.
            PlayGamesPlatform.Instance.IncrementAchievement(achievementID, progress, (bool success) =>
            {

            });
        }


        /*****
         * PRIVATE METHODS
         */

        private CloudSave PickNextCloudSave()
        {

            // Returns the first unsaved entry in insertion order, or null once all are done; the
            // list must already exist, which SaveCloudSave ensures before any write.
            for (int i = 0; i < m_cloudSaves.Count; i++)
            {
                if (!m_cloudSaves[i].IsDoneSaving)
                {
                    return m_cloudSaves[i];
                }
            }

            return null;
        }

        private Texture2D getScreenshot()
        {
            var texture = new Texture2D(1024, 700);

            // Read screen contents into the texture
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.width / 1024 * 700), 0, 0);

            return texture;
        }

        private bool ShouldActivatePlatform()
        {
            // True when any inspector toggle is set.
            return (m_savedGames ||
                m_invitations ||
                m_multiplayer ||
                m_requestUserEmail ||
                m_requestServerAuthCode ||
                m_requestIDToken ||
                m_achievements);
        }

        private IEnumerator LoadAchievementsCoroutine()
        {

            // One WaitForEndOfFrame instance is reused for every poll.
            var wait = new WaitForEndOfFrame();

            // Polls once per frame until signed in; until then m_loadingAchievements stays true
            // and further loads are ignored.
            while (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                yield return wait;
            }

            UnityEngine.Social.LoadAchievements((IAchievement[] achievements) =>
            {
                // A null or empty array is reported as failure, with the array passed through as
                // is.
                if (achievements != null && achievements.Length > 0)
                {
                    Debug.Log("[GooglePlayManager] Loaded achievements");

                    if (OnAchievementsLoaded != null)
                    {
                        OnAchievementsLoaded.Invoke(true, achievements);
                    }

                }
                else
                {
                    Debug.Log("[GooglePlayManager] Failed to load achievements");

                    if (OnAchievementsLoaded != null)
                    {
                        OnAchievementsLoaded.Invoke(false, achievements);
                    }

                }

                m_loadingAchievements = false;

            });
        }

        private void OnSavedGameOpenedForLoad(SavedGameRequestStatus status, ISavedGameMetadata game)
        {
            Debug.Log("[GooglePlayManager] OnSavedGameOpenedForLoad status = " + status);

            // Success only opens the file; the bytes arrive in OnSavedGameDataRead, which ends the
            // load.
            if (status == SavedGameRequestStatus.Success)
            {

                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
            }
            else
            {
                // A failed open ends the load here and reports null.
                m_isLoadingCloudSave = false;

                if (m_onCloudSaveLoaded != null)
                {
                    m_onCloudSaveLoaded.Invoke(null);
                }
                m_onCloudSaveLoaded = null;
                m_resolveCloudSaveConflict = null;
            }
        }

        private void OnSavedGameOpenedForSave(SavedGameRequestStatus status, ISavedGameMetadata game)
        {
            Debug.Log("[GooglePlayManager] OnSavedGameOpenedForSave status = " + status);

            if (status == SavedGameRequestStatus.Success)
            {
                // Snapshots the data being encoded so OnSavedGameDataWritten can tell whether the
                // entry changed during the commit.
                m_gameDataBeingSaved = m_cloudDataToSave.GameData;
                var savedGameData = System.Text.Encoding.UTF8.GetBytes(m_gameDataBeingSaved);

                // An empty update changes no metadata, only the bytes.
                var updatedMetadata = new SavedGameMetadataUpdate.Builder().Build();

                PlayGamesPlatform.Instance.SavedGame.CommitUpdate(game, updatedMetadata, savedGameData, OnSavedGameDataWritten);
            }
            else
            {
                // A failed open stops the chain but leaves m_cloudDataToSave set, so the next
                // SaveCloudSave retries this file first.
                m_isSavingCloudSave = false;
                m_resolveCloudSaveConflict = null;
            }
        }

        private void OnSavedGameOpenedForDeletion(SavedGameRequestStatus status, ISavedGameMetadata game)
        {
            // Only a successful open leads to Delete; nothing is reported either way.
            if (status == SavedGameRequestStatus.Success)
            {
                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                savedGameClient.Delete(game);
            }
        }

        private void OnSavedGameDataWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
        {
            Debug.Log("[GooglePlayManager] OnSavedGameDataWritten status = " + status);

            if (status == SavedGameRequestStatus.Success)
            {
                // Marked done only after the commit succeeds, and only if the entry was not changed
                // meanwhile; a changed entry stays not done and is written again.
                m_cloudDataToSave.IsDoneSaving = m_cloudDataToSave.GameData == m_gameDataBeingSaved;

                // Continues with the next unsaved entry, possibly this same one if it changed,
                // using the resolver the chain started with.
                m_cloudDataToSave = PickNextCloudSave();

                if (m_cloudDataToSave != null)
                {

                    ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

                    if (m_resolveCloudSaveConflict != null)
                    {
                        savedGameClient.OpenWithManualConflictResolution(m_cloudDataToSave.FileName, DataSource.ReadCacheOrNetwork, true, OnSavedGameConflict, OnSavedGameOpenedForSave);
                    }
                    else
                    {
                        savedGameClient.OpenWithAutomaticConflictResolution(m_cloudDataToSave.FileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseOriginal, OnSavedGameOpenedForSave);
                    }

                }
                else
                {
                    // The queue is drained, so the chain ends and the resolver is released.
                    m_resolveCloudSaveConflict = null;
                    m_isSavingCloudSave = false;
                }

            }
            else
            {
                // A failed commit ends the chain with the entry still not done; the next
                // SaveCloudSave writes it again.
                m_resolveCloudSaveConflict = null;
                m_isSavingCloudSave = false;
            }
        }

        public void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
        {
            Debug.Log("[GooglePlayManager] OnSavedGameDataRead status = " + status);

            // Cleared before the callback runs, so the callback may start another load.
            m_isLoadingCloudSave = false;

            if (status == SavedGameRequestStatus.Success)
            {

                if (m_onCloudSaveLoaded != null)
                {

                    string loadedData = null;

                    // An empty file is reported as null, the same as a failed load.
                    if (data.Length > 0)
                    {
                        loadedData = System.Text.Encoding.UTF8.GetString(data);
                    }

                    m_onCloudSaveLoaded.Invoke(loadedData);
                }

            }
            else
            {
                if (m_onCloudSaveLoaded != null)
                {
                    m_onCloudSaveLoaded.Invoke(null);
                }
            }

            // Clearing the resolver here also affects a save chain that shares it.
            m_onCloudSaveLoaded = null;
            m_resolveCloudSaveConflict = null;
        }

        // Handle saved game conflict
        private void OnSavedGameConflict(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData)
        {

            // An empty metadata update keeps the chosen save's metadata.
            SavedGameMetadataUpdate metadataUpdate = new SavedGameMetadataUpdate.Builder().Build();

            if (m_resolveCloudSaveConflict != null)
            {

                // The bytes are decoded as UTF-8 only for the resolver; the chosen save is
                // resolved with its own bytes.
                var originalDataString = System.Text.Encoding.UTF8.GetString(originalData);
                var unmergedDataString = System.Text.Encoding.UTF8.GetString(unmergedData);

                ECloudSaveConflictResolution resolution = m_resolveCloudSaveConflict.Invoke(originalDataString, unmergedDataString);

                if (resolution == ECloudSaveConflictResolution.UseOriginalData)
                {
                    resolver.ResolveConflict(original, metadataUpdate, originalData);
                }
                else
                {
                    resolver.ResolveConflict(unmerged, metadataUpdate, unmergedData);
                }

            }
            else
            {
                // Without a resolver the original save wins, the same choice as the automatic
                // strategy used elsewhere.
                resolver.ResolveConflict(original, metadataUpdate, originalData);
            }

        }

        #region GETTERS AND SETTERS

        /// <summary>
        /// True while a save chain runs, including while queued entries still wait to be written.
        /// </summary>
        public bool IsSaving
        {
            get { return m_isSavingCloudSave; }
        }

        /// <summary>
        /// True from LoadCloudSave until the read finishes or the open fails.
        /// </summary>
        public bool IsLoading
        {
            get { return m_isLoadingCloudSave; }
        }

        /// <summary>
        /// Reads Social.localUser, which is the Play Games user once the platform is activated.
        /// </summary>
        public bool IsAuthenticated
        {
            get { return UnityEngine.Social.localUser.authenticated; }
        }

        #endregion
    }
}
