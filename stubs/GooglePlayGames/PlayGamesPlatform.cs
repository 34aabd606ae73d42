// Replacement for the Google Play Games plug-in (not rebuilt): the platform behind UnityEngine.Social.
// Sign-in is a plain stand-in that answers with PlayGamesService.SignInSucceeds; achievements and
// saved games are kept in memory by PlayGamesService.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	/// <summary>An achievement as the service keeps it: the progress reported and the steps added.</summary>
	public class PlayGamesAchievement : IAchievement
	{
		public string id { get; internal set; }
		public double percentCompleted { get; internal set; }
		public int currentSteps { get; internal set; }
	}

	/// <summary>The Google Play side, held for the host: the player's answer at sign-in, saved game
	/// files, versions another device has written, achievements.</summary>
	public static class PlayGamesService
	{
		/// <summary>The answer to each sign-in, set by the host; no unless set.</summary>
		public static bool SignInSucceeds;

		internal static readonly Dictionary<string, byte[]> s_files = new Dictionary<string, byte[]>();
		internal static readonly Dictionary<string, byte[]> s_otherVersions = new Dictionary<string, byte[]>();
		internal static readonly Dictionary<string, PlayGamesAchievement> s_achievements = new Dictionary<string, PlayGamesAchievement>();
		internal static readonly Queue<Action> s_waitingCommits = new Queue<Action>();

		/// <summary>While the host sets it, commits wait for AnswerCommits, as on a slow network.</summary>
		public static bool CommitsWait;

		/// <summary>Stops holding commits and carries out the waiting ones in turn.</summary>
		public static void AnswerCommits()
		{
			CommitsWait = false;
			while (s_waitingCommits.Count > 0)
				s_waitingCommits.Dequeue()();
		}

		public static bool AchievementsUIShown { get; internal set; }

		/// <summary>The saved data of a file, or null when there is no such file.</summary>
		public static byte[] ReadFile(string fileName)
		{
			return s_files.TryGetValue(fileName, out byte[] data) ? data : null;
		}

		/// <summary>Leaves a second version of the file waiting, as another device would; the next
		/// open of the file meets it as a conflict.</summary>
		public static void WriteFromOtherDevice(string fileName, byte[] data)
		{
			s_otherVersions[fileName] = data;
		}

		public static PlayGamesAchievement Achievement(string id)
		{
			return s_achievements.TryGetValue(id, out PlayGamesAchievement achievement) ? achievement : null;
		}

		/// <summary>Forgets everything and undoes activation, as on a fresh device and account.</summary>
		public static void Reset()
		{
			SignInSucceeds = false;
			CommitsWait = false;
			s_waitingCommits.Clear();
			s_files.Clear();
			s_otherVersions.Clear();
			s_achievements.Clear();
			AchievementsUIShown = false;
			PlayGamesPlatform.Reset();
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		private class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = PlayGamesService.SignInSucceeds;
				Log("sign-in " + (authenticated ? "succeeded" : "failed"));
				callback(authenticated);
			}
		}

		private static PlayGamesPlatform s_instance;
		private readonly LocalUser m_localUser = new LocalUser();

		private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			Configuration = configuration;
			SavedGame = new SavedGameClient(this);
		}

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get { return s_instance; }
		}

		public PlayGamesClientConfiguration Configuration { get; private set; }

		public ISavedGameClient SavedGame { get; private set; }

		public ILocalUser localUser
		{
			get { return m_localUser; }
		}

		/// <summary>Sets up the platform, signed out, as at each launch.</summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			s_instance = new PlayGamesPlatform(configuration);
		}

		/// <summary>Makes the platform the one UnityEngine.Social calls go to.</summary>
		public static PlayGamesPlatform Activate()
		{
			if (s_instance == null)
				InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
			UnityEngine.Social.Active = s_instance;
			return s_instance;
		}

		public bool IsAuthenticated()
		{
			return m_localUser.authenticated;
		}

		/// <summary>Progress 100 unlocks, 0 reveals; progress never goes back.</summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			PlayGamesAchievement achievement = Find(achievementID);
			if (achievement != null)
				achievement.percentCompleted = Math.Max(achievement.percentCompleted, progress);
			callback(achievement != null);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			PlayGamesAchievement achievement = Find(achievementID);
			if (achievement != null)
				achievement.currentSteps += steps;
			callback(achievement != null);
		}

		/// <summary>Gives the kept achievements, none while signed out.</summary>
		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			List<IAchievement> achievements = new List<IAchievement>();
			if (IsAuthenticated())
				achievements.AddRange(PlayGamesService.s_achievements.Values);
			callback(achievements.ToArray());
		}

		public void ShowAchievementsUI()
		{
			if (IsAuthenticated())
				PlayGamesService.AchievementsUIShown = true;
		}

		internal static void Log(string message)
		{
			if (DebugLogEnabled)
				UnityEngine.Debug.Log("[Play Games] " + message);
		}

		internal static void Reset()
		{
			s_instance = null;
			DebugLogEnabled = false;
			UnityEngine.Social.Active = null;
		}

		// The kept achievement, added on first report; null while signed out.
		private PlayGamesAchievement Find(string id)
		{
			if (!IsAuthenticated())
				return null;
			if (!PlayGamesService.s_achievements.ContainsKey(id))
				PlayGamesService.s_achievements[id] = new PlayGamesAchievement { id = id };
			return PlayGamesService.s_achievements[id];
		}
	}
}
