/*
 * A UI screen that loads each requested Resources path when it is shown and stores the results in
 * a static cache shared by all instances. GetResource reads from that cache by ID.
 * RequestResources must be called before the screen shows, because OnShowStart does nothing until
 * a request has set m_prepared. After loading, OnShowStart fires m_onFinishedLoading and then
 * resets the request state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using RENNOTIA.UI;

namespace RENNOTIA.SceneManager
{
    public class LoadingScreen : UIScreen
    {
        // Properties
        //==================
        [SerializeField]
        private UnityEvent m_onFinishedLoading;
        // Variables
        //==================
        private string[] m_scenesToLoad;
        private string[] m_scenesToUnload;
        private string[] m_scenesToShow;

        private string[] m_resourcesToLoad = null;

        private string m_mainActiveSceneName = null;

        private bool m_unloadAllScenes;//should unload all current scenes

        private bool m_keepResources = false;

        private UnityEvent m_onStartedLoadingCallback;

        private bool m_waitForUserInput;
        private bool m_prepared;
        private bool m_loading;
        //==================

        static private Dictionary<String, UnityEngine.Object[]> s_loadedResources = new Dictionary<String, UnityEngine.Object[]>();

        [HideInInspector]
        public override void OnShowStart()
        {
            base.OnShowStart();
            // If RequestResources was not called first, m_prepared is false, so showing the screen
            // loads nothing.
            if (m_prepared)
            {
                // With keepResources false, entries from earlier requests are dropped first. With
                // it true, entries under other IDs stay.
                if (!m_keepResources)
                {
                    s_loadedResources.Clear();
                }
                for (int i = 0; i < m_resourcesToLoad.Length; i++)
                {
                    // This is an indexer assignment, so a repeated ID overwrites its earlier entry
                    // rather than throwing.
                    s_loadedResources[m_resourcesToLoad[i]] = Resources.LoadAll(m_resourcesToLoad[i]);
                }
                if (m_onFinishedLoading != null)
                {
                    m_onFinishedLoading.Invoke();
                }
                // Reset clears m_prepared, so a later show without a new request loads nothing.
                Reset();
            }
        }

        /// <summary>
        /// Asks for the resources under each ID to be loaded when the screen next shows; earlier
        /// resources are dropped unless keepResources is set.
        /// </summary>
        public void RequestResources(string[] resourceIDs, bool keepResources)
        {
            // The array must not be null, because OnShowStart reads its Length.
            m_resourcesToLoad = resourceIDs;
            m_keepResources = keepResources;
            m_prepared = true;
        }

        private void Reset()
        {              
            m_scenesToLoad = null;
            m_scenesToUnload = null;
            m_unloadAllScenes = false;
            m_onStartedLoadingCallback = null;
            m_waitForUserInput = false;
            m_scenesToShow = null;
            m_resourcesToLoad = null;
            m_keepResources = false;
            m_mainActiveSceneName = null;
            m_prepared = false;
        }


        /// <summary>
        /// Returns null for a null or empty ID, or for an ID that is not in the cache.
        /// </summary>
        public static UnityEngine.Object[] GetResource(String resourceID)
        {
            if (String.IsNullOrEmpty(resourceID))
            {
                return null;
            }
            UnityEngine.Object[] res = null;
            bool found = s_loadedResources.TryGetValue(resourceID, out res);
            if (found)
            {
                return res;
            }
            return null;
        }
    }
}
