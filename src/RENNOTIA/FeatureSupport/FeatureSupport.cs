using UnityEngine;

namespace RENNOTIA.FeatureSupport
{
	public enum FeatureType
	{
		Vignette
	}

	/// <summary>
	/// Tells which optional features the device can run.
	/// </summary>
	public static class FeatureSupport
	{
		public static bool IsFeatureSupported( FeatureType feature )
		{
			switch( feature )
			{
				case FeatureType.Vignette:
					return SystemInfo.supportsImageEffects;
			}
			return false;
		}
	}
}
