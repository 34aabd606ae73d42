/*
 * Keeps the one open popup and, on each frame Escape is pressed, passes it the back key.
 * ClosePopup forgets the popup and runs onClosed if it is given; it does not tell the popup
 * anything.
 */
using System;
using UnityEngine;
using RENNOTIA.SceneManager;

/// <summary>
/// Holds the open popup and sends it the back key.
/// </summary>
public class GameSceneManager : SGSceneManager
{
	private static GameSceneManager s_instance;

	private SGScene m_popup = null;

	protected override void Awake()
	{
		base.Awake();
		s_instance = this;
	}

	public static GameSceneManager GetInstance()
	{
		return s_instance;
	}

	public void ShowPopup( SGScene popup )
	{
		m_popup = popup;
		popup.GetComponent<SceneController>().Show();
	}

	public void ClosePopup( Action onClosed )
	{
		m_popup = null;
		if( onClosed != null )
			onClosed();
	}

	void Update()
	{
		if( m_popup != null && Input.GetKeyDown( KeyCode.Escape ) )
			m_popup.OnKeyBack();
	}
}
