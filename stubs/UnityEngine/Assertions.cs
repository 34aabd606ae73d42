// Stand-in for the Unity engine (the host program, not rebuilt): the assertions namespace, which
// the scripts name in a using line but never call.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
