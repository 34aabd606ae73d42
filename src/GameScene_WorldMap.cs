using UnityEngine;
using RENNOTIA.SceneManager;

/// <summary>
/// The world map scene; its camera is dragged by touch unless map input is switched off.
/// </summary>
public class GameScene_WorldMap : SGScene
{
	[SerializeField]
	private CameraMovement m_cameraMovement = null;

	private static GameScene_WorldMap s_instance;

	public override void Awake()
	{
		base.Awake();
		s_instance = this;
	}

	public static void SetMapInputEnabled( bool enabled )
	{
		// Nothing to switch where no world map is open.
		if( s_instance != null )
			s_instance.m_cameraMovement.SetEnabled( enabled );
	}
}
