// Stand-in for the Unity engine (the host program, not rebuilt): the social API. Social passes each
// call to the active platform, which a plug-in sets; until one does, a platform with no service
// answers, as on a device without one.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }

		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }

		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>No social service: the player is never signed in and nothing is kept.</summary>
		private class NoPlatform : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser
			{
				get { return this; }
			}

			public bool authenticated
			{
				get { return false; }
			}

			public void Authenticate(Action<bool> callback)
			{
				callback(false);
			}

			public void ReportProgress(string achievementID, double progress, Action<bool> callback)
			{
				callback(false);
			}

			public void LoadAchievements(Action<IAchievement[]> callback)
			{
				callback(new IAchievement[0]);
			}

			public void ShowAchievementsUI()
			{
			}
		}

		private static readonly ISocialPlatform s_none = new NoPlatform();
		private static ISocialPlatform s_active;

		/// <summary>The platform the calls go to; set to null, the platform with no service again.</summary>
		public static ISocialPlatform Active
		{
			get { return s_active ?? s_none; }
			set { s_active = value; }
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			Active.LoadAchievements(callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}
	}
}
