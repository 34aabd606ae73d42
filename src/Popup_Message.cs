using UnityEngine;
using UnityEngine.UI;
using RENNOTIA.SceneManager;

/// <summary>
/// Description:
/// - Simple Yes/No Dialog
/// - The dialog message can be set by directly setting 'Message'
/// - Set 'OnClickPositive' / 'OnClickNegative' to get a simple result based on which button was pressed. 
/// - Callbacks work like they do elsewhere in our code
/// 
/// NOTES:
/// - Dialog uses the scene manager so all OnShow / OnHide / OnComplete plumbing is in place as long as the Scene Manager functions are only used.
/// </summary>
public class Popup_Message : UIScreen
{
	public delegate void OnClick();

	[SerializeField]
	protected Text m_title = null;
	[SerializeField]
	protected Text m_message = null;
	[SerializeField]
	protected GameObject m_negativeButton = null;

	public static string Title = null;
	public static string Message = null;

	public static OnClick OnClickPositive = null;
	public static OnClick OnClickNegative = null;

	public static bool SingleButton = false;

	protected bool m_positiveButtonPressed = false;
	protected bool m_negativeButtonPressed = false;

	public override void OnShowStart()
	{
		base.OnShowStart ();

		// A null Title or Message leaves the label's existing text unchanged.
		if( m_title != null && Title != null )
			m_title.text = Title;

		if( m_message != null && Message != null )
			m_message.text = Message;
		if(SingleButton) {
			if(m_negativeButton != null)
				m_negativeButton.SetActive(false);
		} else {
			if(m_negativeButton != null)
				m_negativeButton.SetActive(true);
		}
		// Map input stays off until OnHideComplete turns it back on.
		GameScene_WorldMap.SetMapInputEnabled (false);
	}

	public override void OnHideComplete ()
	{
		base.OnHideComplete ();

		// Callbacks are copied and the statics cleared before either runs, so a callback that sets
		// up and opens another popup keeps its new callbacks and SingleButton.
		var onPositive = OnClickPositive;
		var onNegative = OnClickNegative;

		OnClickPositive = null;
		OnClickNegative = null;
		SingleButton = false;

		if(m_positiveButtonPressed && onPositive != null)
		{
			onPositive();
		}
		else if(m_negativeButtonPressed && onNegative != null)
		{
			onNegative();
		}

		m_positiveButtonPressed = false;
		m_negativeButtonPressed = false;

		GameScene_WorldMap.SetMapInputEnabled (true);
	}

	/// <summary>
	/// Back closes without setting a pressed flag, so neither callback runs.
	/// </summary>
	public override void OnKeyBack()
	{
		Close();
	}

	public override void Close()
	{
		m_sceneController.Close(()=>{
			GameSceneManager.GetInstance().ClosePopup(null);
		});
	}

	public void PressPositiveButton()
	{
		// The flag is set only when a callback exists, so pressing a button with no callback just
		// closes.
		if(OnClickPositive != null)
			m_positiveButtonPressed = true;

		Close();
	}
	
	public void PressNegativeButton()
	{
		if(OnClickNegative != null)
			m_negativeButtonPressed = true;
		
		Close();
	}
}
