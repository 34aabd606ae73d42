/*
 * Runs the show and hide lifecycle of the UIScreen on the same GameObject. Show and Close each
 * start a sequence that notifies the screen, fires the inspector events and, when possible, plays
 * a named animation through a coroutine before a completion step. Showing switches the listed
 * objects on, and finishing a hide switches them off. Callbacks passed to Show or Close wait until
 * a hide completes, and then each runs once.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using RENNOTIA.Animations;

namespace RENNOTIA.SceneManager
{
    public class SceneController : MonoBehaviour
    {
        [Header("Scene Events")]
        [SerializeField] UnityEvent m_onLoaded;
        [SerializeField] UnityEvent m_onAboutToUnload;
        [SerializeField] UnityEvent m_onShowStart;
        [SerializeField] UnityEvent m_onShowComplete;
        [SerializeField] UnityEvent m_onHideStart;
        [SerializeField] UnityEvent m_onHideComplete;
        [SerializeField] GameObject[] m_objectsToActivate;

        [Header("Scene Animation")]
        [SerializeField] Animation m_animation;
        [SerializeField] string m_showAnimation = "Show";
        [SerializeField] string m_hideAnimation = "Hide";
        [SerializeField] bool m_ignoreTimeScale = true;

        WaitForSeconds m_waitForSeconds = new WaitForSeconds(1);
        /// <summary>
        /// Cached in Awake, and fetched again in OnShowStart if still null, so Show works before
        /// Awake has run.
        /// </summary>
        UIScreen m_scene;

        /// <summary>
        /// Callbacks handed to Show or Close wait here, so one given to Show fires when the screen
        /// is later hidden, not when it appears.
        /// </summary>
        List<Action> m_onHideCompleteExternal = new List<Action>();

        bool m_shown;

        void Awake()
        {
            m_scene = GetComponent<UIScreen>();
        }

        /// <summary>
        /// Disabling a shown object runs hide completion directly, with no animation, so queued
        /// callbacks still fire and the listed objects are switched off.
        /// </summary>
        private void OnDisable()
        {
            if(m_shown)
            {
                OnHideComplete();
            }
        }

        [HideInInspector]
        public void OnLoaded()
        {
            m_scene.OnLoaded();
            if(m_onLoaded != null)
            {
                m_onLoaded.Invoke();
            }
        }

        [HideInInspector]
        public void OnAboutToUnload()
        {
            if (m_onAboutToUnload != null)
            {
                m_onAboutToUnload.Invoke();
            }
        }

        void OnShowStart()
        {
            SetObjectsActive(true);

            if(m_scene == null)
            {
                m_scene = GetComponent<UIScreen>();
            }
            m_scene.OnShowStart();

            if (m_onShowStart != null)
            {
                m_onShowStart.Invoke();
            }

            // With no Animation or a null clip name, completion runs within this same call.
            // Otherwise the coroutine calls OnShowAnimationComplete when the clip ends.
            if (m_showAnimation == null || m_animation == null)
            {
                OnShowComplete();
            }
            else
            {
                StartCoroutine(m_animation.Play(m_showAnimation, m_ignoreTimeScale, OnShowAnimationComplete));
            }
        }

        void OnShowAnimationComplete()
        {
            OnShowComplete();
        }

        void OnShowComplete()
        {
            // Set before the screen and listeners are told, so they already read IsShown as true.
            m_shown = true;
            m_scene.OnShowComplete();
            if (m_onShowComplete != null)
            {
                m_onShowComplete.Invoke();
            }
        }

        void OnHideStart()
        {
            m_scene.OnHideStart();
            if (m_onHideStart != null)
            {
                m_onHideStart.Invoke();
            }

            // Same choice as in OnShowStart: hide completion runs now, or after the hide clip
            // ends.
            if (m_hideAnimation == null || m_animation == null)
            {
                OnHideComplete();
            }
            else
            {
                StartCoroutine(m_animation.Play(m_hideAnimation, m_ignoreTimeScale, OnHideAnimationComplete));
            }
        }

        void OnHideAnimationComplete()
        {
            OnHideComplete();
        }

        void OnHideComplete()
        {
            m_scene.OnHideComplete();
            if (m_onHideComplete != null)
            {
                m_onHideComplete.Invoke();
            }

            SetObjectsActive(false);

            m_shown = false;

            if (m_onHideCompleteExternal.Count > 0)
            {
                // Callbacks run in the order they were queued, and the list is then cleared so
                // none fires twice.
                for (int i = 0; i < m_onHideCompleteExternal.Count; i++)
                {
                    m_onHideCompleteExternal[i].Invoke();
                }
                m_onHideCompleteExternal.Clear();
            }
        }

        [HideInInspector]
        public void Show(Action onClosed = null)
        {
            if (onClosed != null)
            {
                m_onHideCompleteExternal.Add(onClosed);
            }
            OnShowStart();
        }

        /// <summary>
        /// Close runs the full hide sequence whether or not the screen is shown.
        /// </summary>
        public void Close(Action onClosed = null)
        {
            if (onClosed != null)
            {
                m_onHideCompleteExternal.Add(onClosed);
            }
            OnHideStart();
        }

        void SetObjectsActive(bool active)
        {
            if (m_objectsToActivate != null)
            {
                for (int i = 0; i < m_objectsToActivate.Length; i++)
                {
                    // Null array entries are skipped.
                    if(m_objectsToActivate[i] != null)
                    {
                        m_objectsToActivate[i].SetActive(active);
                    }
                }
            }
        }

        /// <summary>
        /// False while the show animation is still playing, and true from show completion until
        /// hide completion.
        /// </summary>
        public bool IsShown
        {
            get { return m_shown; }
        }
    }
}
