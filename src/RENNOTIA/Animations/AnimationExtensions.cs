using System;
using System.Collections;
using UnityEngine;

namespace RENNOTIA.Animations
{
	public static class AnimationExtensions
	{
		/// <summary>
		/// Plays the clip and calls onComplete once its length has passed; run it as a coroutine.
		/// </summary>
		public static IEnumerator Play( this Animation animation, string clip, bool ignoreTimeScale, Action onComplete )
		{
			animation.Play( clip );
			float end = ( ignoreTimeScale ? Time.unscaledTime : Time.time ) + animation[clip].length;
			while( ( ignoreTimeScale ? Time.unscaledTime : Time.time ) < end )
			{
				yield return null;
			}
			onComplete();
		}
	}
}
