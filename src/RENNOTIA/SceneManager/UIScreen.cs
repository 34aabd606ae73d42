/*
 * Runs a canvas screen through show and hide phases. Awake caches the canvas, the canvas group and
 * every child GraphicRaycaster, then disables the raycasters so the screen takes no input before
 * it is shown. OnShowStart makes the canvas render, OnShowComplete then enables interaction and
 * raycasting, and OnHideComplete turns both off again and stops rendering.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using RENNOTIA.Debugging;

namespace RENNOTIA.SceneManager
{
	[RequireComponent( typeof( CanvasScaler ) )]
	[RequireComponent( typeof( Canvas ) )]
	[RequireComponent( typeof( CanvasGroup ) )]
	public class UIScreen : SGScene
	{

		protected Canvas			m_canvas;
		protected GraphicRaycaster[]	m_raycasters;
		protected CanvasGroup		m_canvasGroup;

		override public void Awake()
		{
			base.Awake();

			m_canvas = GetComponent<Canvas>();

			m_canvasGroup = GetComponent<CanvasGroup>();

			// Passing true also collects raycasters under inactive children, so
			// SetRaycastersActive switches those as well.
			m_raycasters = GetComponentsInChildren<GraphicRaycaster>( true );

			SetRaycastersActive( false );
		}

		override public void Start()
		{
			base.Start();

			SetCamera( SGSceneManager.UICamera );
		}

		[HideInInspector]
		public void OnLoaded()
		{

		}

		[HideInInspector]
		public virtual void OnShowStart()
		{
			// Places the canvas one unit from its camera when it renders in screen-space camera
			// mode.
			m_canvas.planeDistance = 1;

			m_canvas.enabled = true;
		}

		[HideInInspector]
		public void OnShowComplete()
		{
			SetInteractable( true );

			SetRaycastersActive( true );
		}

		[HideInInspector]
		public void OnHideStart()
		{

		}

		[HideInInspector]
		public virtual void OnHideComplete()
		{
			SetInteractable( false );

			SetRaycastersActive( false );

			// Rendering stops only after interaction and raycasting are off.
			m_canvas.enabled = false;
		}

		public void SetInteractable( bool interactable )
		{
			m_canvasGroup.interactable = interactable;
		}

		[HideInInspector]
		public void SetCamera( Camera uiCamera )
		{
			m_canvas.worldCamera = uiCamera;
		}

		private void SetRaycastersActive( bool active )
		{
			// The array is null only before Awake has run.
			if (m_raycasters != null) {
				for (int j = 0; j < m_raycasters.Length; j++) {
					m_raycasters[j].enabled = active;
				}
			}
		}

	}
}
