// Stand-in for the Unity engine (the host program, not rebuilt): the screen's width and textures.
namespace UnityEngine
{
	/// <summary>The screen's width in pixels, set by the host.</summary>
	public static class Screen
	{
		public static int width { get; set; } = 1920;
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height)
		{
		}

		/// <summary>Reads screen pixels into the texture; the stand-in draws nothing, so there is
		/// nothing to read.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}
	}
}
