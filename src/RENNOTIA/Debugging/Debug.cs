namespace RENNOTIA.Debugging
{
	/// <summary>
	/// The game's log, passed on to Unity's.
	/// </summary>
	public static class Debug
	{
		public static void Log (string message)
		{
			UnityEngine.Debug.Log (message);
		}

		public static bool IsDebugBuild ()
		{
			return UnityEngine.Debug.isDebugBuild;
		}
	}
}
