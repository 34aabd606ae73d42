/*
 * Wraps the Google Play Games saved-game service for a Unity scene: a single persistent instance
 * configures and activates the platform from inspector flags, signs the player in, and reads,
 * writes and deletes named cloud files holding UTF-8 text. Writes go through a queue of per-file
 * entries, drained one at a time by a chain of callbacks: SaveCloudSave queues the data and opens
 * the current pending file, OnSavedGameOpenedForSave commits its bytes, and OnSavedGameDataWritten
 * marks it done and opens the next pending file until none remain. Loads follow open, then read,
 * then the caller's callback, which gets the text or null. Both chains share the conflict delegate
 * that OnSavedGameConflict consults, and each has a busy flag so that only one runs at a time.
 * Start must have activated the platform before these calls reach PlayGamesPlatform.Instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi;
using RENNOTIA.Debugging;
using Debug = RENNOTIA.Debugging.Debug;

namespace RENNOTIA.Social
{
    public class GooglePlayGamesManager : MonoBehaviour
    {
        /// <summary>
        /// Tells OnSavedGameConflict which of the two conflicting versions to hand to the resolver.
        /// </summary>
        public enum ECloudSaveConflictResolution
        {
            UseOriginalData,
            UseUnmergedData,
        }

        /// <summary>
        /// Receives both conflicting versions decoded as UTF-8 text; the returned value picks the
        /// one that is kept.
        /// </summary>
        public delegate ECloudSaveConflictResolution ResolveCloudSaveConflict( string originalData, string unmergedData );

        /// <summary>
        /// Enables saved games in the client configuration; when false, save and delete return at
        /// once and load reports null.
        /// </summary>
        [SerializeField]
        private bool m_savedGames = false;
        [SerializeField]
        private bool m_invitations = false;
        [SerializeField]
        private bool m_multiplayer = false;

        /// <summary>
        /// Each of these adds a request to the configuration builder in Start, and any one of them
        /// set is enough for ShouldActivatePlatform to return true.
        /// </summary>
        [SerializeField]
        private bool m_requestUserEmail = false;
        [SerializeField]
        private bool m_requestServerAuthCode = false;
        [SerializeField]
        private bool m_requestIDToken = false;

        /// <summary>
        /// Stays true until the first sign-in attempt completes, whatever its result; Awake reads
        /// it from PlayerPrefs with a default of 1.
        /// </summary>
        private bool m_firstTimeAuthentication = true;

        /// <summary>
        /// Each busy flag allows only one open/read or open/commit chain at a time and is cleared
        /// on every ending path of that chain.
        /// </summary>
        private bool m_isLoadingCloudSave = false;
        private bool m_isSavingCloudSave = false;

        /// <summary>
        /// Latest data for one named file; IsDoneSaving false means the data still has to be
        /// written.
        /// </summary>
        private class CloudSave
        {
            public string FileName;
            public string GameData;
            public bool IsDoneSaving;

            public CloudSave( string fileName, string gameData )
            {
                this.FileName = fileName;
                this.GameData = gameData;
            }
        }

        /// <summary>
        /// Created on the first save, holds one entry per file name, and never drops entries, so
        /// PickNextCloudSave scans them in the order they were first saved.
        /// </summary>
        private List<CloudSave> m_cloudSaves = null;
        /// <summary>
        /// Entry being written or due next; null when nothing is pending.
        /// </summary>
        private CloudSave m_cloudDataToSave = null;
        /// <summary>
        /// The data of the write in flight as it was encoded; its entry is done only if it still
        /// holds that data when the write is confirmed.
        /// </summary>
        private string m_gameDataBeingSaved = null;

        /// <summary>
        /// Callback of the load in flight; it is invoked once and then cleared.
        /// </summary>
        private Action<string> m_onCloudSaveLoaded = null;

        /// <summary>
        /// Shared by the save and load chains; whichever call starts a chain sets it, and that
        /// chain's end clears it.
        /// </summary>
        private ResolveCloudSaveConflict m_resolveCloudSaveConflict = null;
        private bool m_hasSignedIn = false;
        private static GooglePlayGamesManager s_instance = null;

        #region Public Interface
        public static GooglePlayGamesManager Instance
        {
            get { return s_instance; }
        }

        public bool IsSaving
        {
            get { return m_isSavingCloudSave; }
        }

        public bool IsLoading
        {
            get { return m_isLoadingCloudSave; }
        }

        /// <summary>
        /// The first instance becomes the singleton and survives scene loads; a later instance is
        /// not assigned to s_instance but still reads the stored sign-in flags.
        /// </summary>
        private void Awake()
        {
            if( s_instance == null )
            {
                s_instance = this;
                DontDestroyOnLoad( this );
            }

            m_hasSignedIn = PlayerPrefs.GetInt( "RENNOTIA.GooglePlayGamesManager.HasSignedIn", 0 ) == 1;
            m_firstTimeAuthentication = PlayerPrefs.GetInt( "RENNOTIA.GooglePlayGamesManager.FirstTimeAuthentication", 1 ) == 1;
        }

        void Start()
        {
            // With no feature flag set, the platform is neither initialized nor activated here.
            if( !ShouldActivatePlatform() )
            {
                return;
            }

            PlayGamesClientConfiguration.Builder configurationBuilder = new PlayGamesClientConfiguration.Builder();
            if( m_savedGames )
            {
                configurationBuilder.EnableSavedGames();
            }
            if( m_invitations )
            {
            }
            if( m_multiplayer )
            {
            }
            if( m_requestUserEmail )
            {
                configurationBuilder.RequestEmail();
            }
            if( m_requestServerAuthCode )
            {
                configurationBuilder.RequestServerAuthCode( false );
            }
            if( m_requestIDToken )
            {
                configurationBuilder.RequestIdToken();
            }
            
            PlayGamesClientConfiguration clientConfiguration = configurationBuilder.Build();
            PlayGamesPlatform.InitializeInstance( clientConfiguration );
            if( Debug.IsDebugBuild() )
            {
                PlayGamesPlatform.DebugLogEnabled = true;
            }
            // Makes Play Games the provider behind UnityEngine.Social, which SignIn and the
            // authenticated checks rely on.
            PlayGamesPlatform.Activate();
        }

        /// <summary>
        /// Attempts sign-in only on the first run, after a stored success, or when forced. Example:
        /// the first attempt fails, so both flags end false, and later SignIn() calls without force
        /// do nothing.
        /// </summary>
        public void SignIn( bool force = false )
        {
            if( m_firstTimeAuthentication || m_hasSignedIn || force )
            {
                UnityEngine.Social.localUser.Authenticate( ( success ) =>
                {
                    // Written only once an attempt succeeds.
                    if( success && !m_hasSignedIn )
                    {
                        PlayerPrefs.SetInt( "RENNOTIA.GooglePlayGamesManager.HasSignedIn", 1 );
                        PlayerPrefs.Save();
                    }
                    if( m_firstTimeAuthentication )
                    {
                        PlayerPrefs.SetInt( "RENNOTIA.GooglePlayGamesManager.FirstTimeAuthentication", 0 );
                        PlayerPrefs.Save();
                    }
                    m_firstTimeAuthentication = false;
                    // A failed attempt clears the flag in memory, but a stored 1 from an earlier
                    // success stays.
                    m_hasSignedIn = success;
                    Debug.Log( "[GooglePlayGamesManager] SignIn success = " + success );
                } );
            }
        }

        /// <summary>
        /// Queues gameData under fileName and, if the player is signed in and no write is running,
        /// starts writing the first pending file.
        /// </summary>
        public void SaveCloudSave( string fileName, string gameData, ResolveCloudSaveConflict resolveCloudSaveConflict = null )
        {
            if( !m_savedGames )
            {
                return;
            }

            // Add cloud save to list of saves to synchronize.

            if( m_cloudSaves == null )
            {
                m_cloudSaves = new List<CloudSave>();
            }
            bool found = false;
            // A second save of the same file replaces its queued data instead of adding an entry,
            // so only the newest data for each file is written.
            for( int i = 0; i < m_cloudSaves.Count; ++i )
            {
                if( m_cloudSaves[i].FileName == fileName )
                {
                    m_cloudSaves[i].GameData = gameData;
                    m_cloudSaves[i].IsDoneSaving = false;
                    found = true;
                    break;
                }
            }
            if( !found )
            {
                var cloudSave = new CloudSave( fileName, gameData );
                m_cloudSaves.Add( cloudSave );
            }

            // When nothing is in flight, this picks the first pending entry in list order, which
            // may be an earlier queued file rather than fileName.
            if( m_cloudDataToSave == null )
            {
                m_cloudDataToSave = PickNextCloudSave();
            }

            // Data queued while signed out stays pending until a later call finds the player
            // signed in; data queued while a write runs is picked up by OnSavedGameDataWritten.
            if( !UnityEngine.Social.localUser.authenticated ||
                m_isSavingCloudSave )
            {
                return;
            }

            m_isSavingCloudSave = true;
            // The delegate passed to the call that starts the chain governs every file that chain
            // writes.
            m_resolveCloudSaveConflict = resolveCloudSaveConflict;
            var savedGame = PlayGamesPlatform.Instance.SavedGame;

            if( m_resolveCloudSaveConflict != null )
            {
                // Passing true asks for both versions' data on conflict, which OnSavedGameConflict
                // decodes before asking the delegate.
                savedGame.OpenWithManualConflictResolution(
                    m_cloudDataToSave.FileName,
                    DataSource.ReadCacheOrNetwork,
                    true,
                    OnSavedGameConflict,
                    OnSavedGameOpenedForSave
                );
            }
            else
            {
                savedGame.OpenWithAutomaticConflictResolution(
                    m_cloudDataToSave.FileName,
                    DataSource.ReadCacheOrNetwork,
                    ConflictResolutionStrategy.UseOriginal,
                    OnSavedGameOpenedForSave
                );
            }
        }

        /// <summary>
        /// Reads fileName and passes its text to onCloudSaveLoaded; while another load is running
        /// the call is dropped and its callback is never invoked.
        /// </summary>
        public void LoadCloudSave( string fileName, Action<string> onCloudSaveLoaded = null, ResolveCloudSaveConflict resolveCloudSaveConflict = null )
        {
            if( !m_savedGames )
            {
                if( onCloudSaveLoaded != null )
                {
                    onCloudSaveLoaded( null );
                }
                return;
            }

            if( !UnityEngine.Social.localUser.authenticated )
            {
                if( onCloudSaveLoaded != null )
                {
                    onCloudSaveLoaded( null );
                }
                return;
            }

            if( m_isLoadingCloudSave )
            {
                return;
            }

            m_isLoadingCloudSave = true;
            m_onCloudSaveLoaded = onCloudSaveLoaded;
            m_resolveCloudSaveConflict = resolveCloudSaveConflict;

            var savedGame = PlayGamesPlatform.Instance.SavedGame;

            if( m_resolveCloudSaveConflict != null )
            {
                savedGame.OpenWithManualConflictResolution(
                    fileName,
                    DataSource.ReadCacheOrNetwork,
                    true,
                    OnSavedGameConflict,
                    OnSavedGameOpenedForLoad
                );
            }
            else
            {
                savedGame.OpenWithAutomaticConflictResolution(
                    fileName,
                    DataSource.ReadCacheOrNetwork,
                    ConflictResolutionStrategy.UseOriginal,
                    OnSavedGameOpenedForLoad
                );
            }
        }

        /// <summary>
        /// Opens the file and deletes it on a successful open; it checks neither sign-in nor the
        /// busy flags and reports no result.
        /// </summary>
        public void DeleteCloudSave( string filename, ResolveCloudSaveConflict resolveCloudSaveConflict = null )
        {
            if( !m_savedGames )
            {
                return;
            }

            var savedGame = PlayGamesPlatform.Instance.SavedGame;
            savedGame.OpenWithAutomaticConflictResolution(
                filename,
                DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseOriginal,
                OnSavedGameOpenedForDeletion
            );
        }

        #endregion

        #region Private functions
        /// <summary>
        /// Returns the first entry still marked pending, or null when every entry is done; callers
        /// reach it only after m_cloudSaves has been created.
        /// </summary>
        private CloudSave PickNextCloudSave()
        {
            for( int i = 0; i < m_cloudSaves.Count; ++i )
            {
                if( !m_cloudSaves[i].IsDoneSaving )
                {
                    return m_cloudSaves[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Reads pixels from the active render target into a new 1024x700 texture, starting at its
        /// lower-left corner.
        /// </summary>
        private Texture2D getScreenshot()
        {
            Texture2D image = new Texture2D( 1024, 700 );
            image.ReadPixels( new Rect( 0, 0, Screen.width, Screen.width / 1024 * 700 ), 0, 0 );
            return image;
        }

        private bool ShouldActivatePlatform()
        {
            return m_savedGames || m_invitations || m_multiplayer || m_requestUserEmail || m_requestServerAuthCode || m_requestIDToken;
        }

        /// <summary>
        /// On success the read continues the chain and IsLoading stays true until
        /// OnSavedGameDataRead; on failure the caller gets null and the chain ends.
        /// </summary>
        private void OnSavedGameOpenedForLoad( SavedGameRequestStatus status, ISavedGameMetadata game )
        {
            Debug.Log( "[GooglePlayGamesManager] OnSavedGameOpenedForLoad status = " + status );
            if( status == SavedGameRequestStatus.Success )
            {
                var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                savedGameClient.ReadBinaryData( game, OnSavedGameDataRead );
            }
            else
            {
                m_isLoadingCloudSave = false;
                if( m_onCloudSaveLoaded != null )
                {
                    m_onCloudSaveLoaded( null );
                }
                m_onCloudSaveLoaded = null;
                m_resolveCloudSaveConflict = null;
            }
        }

        private void OnSavedGameOpenedForSave( SavedGameRequestStatus status, ISavedGameMetadata game )
        {
            Debug.Log( "[GooglePlayGamesManager] OnSavedGameOpenedForSave status = " + status );
            if( status == SavedGameRequestStatus.Success )
            {
                // Keeps the exact text being written. Example: file "a" is committed with "x", and
                // then SaveCloudSave("a", "y") runs; when the commit succeeds, "y" differs from
                // "x", so "a" stays pending.
                m_gameDataBeingSaved = m_cloudDataToSave.GameData;
                byte[] dataToSave = Encoding.UTF8.GetBytes( m_gameDataBeingSaved );

                // Built with no fields set, so the commit supplies only the data bytes.
                SavedGameMetadataUpdate updateForMetadata = new SavedGameMetadataUpdate.Builder().Build();
                PlayGamesPlatform.Instance.SavedGame.CommitUpdate( game, updateForMetadata, dataToSave, OnSavedGameDataWritten );
            }
            else
            {
                // A failed open leaves m_cloudDataToSave pending, so the next SaveCloudSave call
                // that finds no write running resumes with that file.
                m_isSavingCloudSave = false;
                m_resolveCloudSaveConflict = null;
            }
        }

        private void OnSavedGameOpenedForDeletion( SavedGameRequestStatus status, ISavedGameMetadata game )
        {
            if( status == SavedGameRequestStatus.Success )
            {
                var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                savedGameClient.Delete( game );
            }
        }

        /// <summary>
        /// Ends one write and either opens the next pending file with the same conflict handling
        /// or, when none remain, clears the busy flag.
        /// </summary>
        private void OnSavedGameDataWritten( SavedGameRequestStatus status, ISavedGameMetadata game )
        {
            Debug.Log( "[GooglePlayGamesManager] OnSavedGameDataWritten status = " + status );
            if( status == SavedGameRequestStatus.Success )
            {
                // A file saved again while its write was running stays unsaved and is written again.
                m_cloudDataToSave.IsDoneSaving = ( m_cloudDataToSave.GameData == m_gameDataBeingSaved );
                m_cloudDataToSave = PickNextCloudSave();
                if( m_cloudDataToSave != null )
                {
                    var savedGame = PlayGamesPlatform.Instance.SavedGame;
                    if( m_resolveCloudSaveConflict != null )
                    {
                        savedGame.OpenWithManualConflictResolution(
                            m_cloudDataToSave.FileName,
                            DataSource.ReadCacheOrNetwork,
                            true,
                            OnSavedGameConflict,
                            OnSavedGameOpenedForSave
                        );
                    }
                    else
                    {
                        savedGame.OpenWithAutomaticConflictResolution(
                            m_cloudDataToSave.FileName,
                            DataSource.ReadCacheOrNetwork,
                            ConflictResolutionStrategy.UseOriginal,
                            OnSavedGameOpenedForSave
                        );
                    }
                }
                else
                {
                    m_resolveCloudSaveConflict = null;
                    m_isSavingCloudSave = false;
                }
            }
            else
            {
                // A failed commit stops the chain with the current entry still pending.
                m_resolveCloudSaveConflict = null;
                m_isSavingCloudSave = false;
            }
        }

        /// <summary>
        /// The busy flag clears on both outcomes; an empty file yields null, just as a failed read
        /// does, so the callback cannot tell them apart.
        /// </summary>
        public void OnSavedGameDataRead( SavedGameRequestStatus status, byte[] data )
        {
            Debug.Log( "[GooglePlayGamesManager] OnSavedGameDataRead status = " + status );
            m_isLoadingCloudSave = false;
            if( status == SavedGameRequestStatus.Success )
            {
                if( m_onCloudSaveLoaded != null )
                {
                    string cloudSaveData = null;
                    if( data.Length > 0 )
                    {
                        cloudSaveData = Encoding.UTF8.GetString( data );
                    }
                    m_onCloudSaveLoaded( cloudSaveData );
                }
            }
            else
            {
                if( m_onCloudSaveLoaded != null )
                {
                    m_onCloudSaveLoaded( null );
                }
            }
            m_onCloudSaveLoaded = null;
            m_resolveCloudSaveConflict = null;
        }

        /// <summary>
        /// Resolves the conflict with the version the delegate picks: UseOriginalData keeps the
        /// original and any other value keeps the unmerged one. With no delegate, the original is
        /// kept.
        /// </summary>
        private void OnSavedGameConflict( IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData )
        {
            SavedGameMetadataUpdate updateForMetadata = new SavedGameMetadataUpdate.Builder().Build();
            if( m_resolveCloudSaveConflict != null )
            {
                string originalStr = Encoding.UTF8.GetString( originalData );
                string unmergedStr = Encoding.UTF8.GetString( unmergedData );
                var conflictResolution = m_resolveCloudSaveConflict( originalStr, unmergedStr );
                if( conflictResolution == ECloudSaveConflictResolution.UseOriginalData )
                {
                    resolver.ResolveConflict( original, updateForMetadata, originalData );
                }
                else
                {
                    resolver.ResolveConflict( unmerged, updateForMetadata, unmergedData );
                }
            }
            else
            {
                resolver.ResolveConflict( original, updateForMetadata, originalData );
            }
        }
        #endregion
    }
}
