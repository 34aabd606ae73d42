/*
 * Tests run the two Play Games managers and the Android storage helper against a scripted Play
 * Games service, and most tests run once for each manager type. Before each test, the constructor
 * clears the scene, the player prefs and the service. Launch builds a manager the way a scene load
 * does. SignedIn, Cloud, Load and Resolver let the tests sign in, read the service's files, read
 * what the manager hands back and answer save conflicts. The tests cover when the platform
 * activates, when sign-in runs by itself across launches, the order of cloud writes, conflict
 * picks, deletes, achievements, and the storage folders.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using RENNOTIA.Native;
using RENNOTIA.Social;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

// Both managers (the earlier GooglePlayGamesManager too) as a scene holds them, the Play Games
// replacement behind them, and the Android storage paths.
public class GooglePlayTests
{
	/// <summary>
	/// Each test marked MemberData(nameof(Managers)) runs once for every type listed here.
	/// </summary>
	public static TheoryData<Type> Managers = new TheoryData<Type> { typeof(GooglePlayManager), typeof(GooglePlayGamesManager) };

	/// <summary>
	/// xUnit creates a new instance for every test, so this resets the shared static state and no
	/// test sees another's sign-in, prefs or files.
	/// </summary>
	public GooglePlayTests()
	{
		Engine.Clear();
		PlayerPrefs.DeleteAll();
		PlayGamesService.Reset();
	}

	// Adds the manager with its serialized flags (name, value pairs) and runs the frame that starts it.
	private static dynamic Launch(Type manager, params object[] flags)
	{
		GameObject go = new GameObject("GooglePlay");
		// The object stays inactive while the component is added, so the serialized fields below
		// are set before it wakes.
		go.SetActive(false);
		Component component = go.AddComponent(manager);
		// Flags are read in pairs: ("m_savedGames", true) sets that one field.
		for (int i = 0; i < flags.Length; i += 2)
			Engine.SetField(component, (string)flags[i], flags[i + 1]);
		go.SetActive(true);
		// One 0.1 s frame lets the component's start-up run.
		Engine.Frame(0.1f);
		// The result is returned as dynamic so tests can call the same members on either manager
		// type.
		return component;
	}

	private static dynamic SignedIn(Type manager)
	{
		PlayGamesService.SignInSucceeds = true;
		dynamic m = Launch(manager, "m_savedGames", true);
		m.SignIn();
		return m;
	}

	private static string Cloud(string file)
	{
		byte[] data = PlayGamesService.ReadFile(file);
		// A file the service never stored comes back null. Anything else is decoded as ASCII, so
		// only plain text round-trips through this helper.
		return data == null ? null : Encoding.ASCII.GetString(data);
	}

	// What LoadCloudSave hands its callback ("none" when it never calls it).
	private static string Load(dynamic m, string file, object resolver = null)
	{
		// The "none" sentinel tells a callback that was never called apart from one called with
		// null.
		string loaded = "none";
		// The dynamic cast lets a null resolver bind at run time to whichever delegate type the
		// manager's method expects.
		m.LoadCloudSave(file, (Action<string>)(s => loaded = s), (dynamic)resolver);
		return loaded;
	}

	// The manager's own resolver type around pick, which answers 0 (original) or 1 (the other).
	private static object Resolver(Type manager, Func<string, string, int> pick)
	{
		ParameterExpression original = Expression.Parameter(typeof(string)), other = Expression.Parameter(typeof(string));
		// pick's int is converted to the manager's nested enum, so 0 becomes its first value and 1
		// its second.
		Expression answer = Expression.Convert(Expression.Invoke(Expression.Constant(pick), original, other), manager.GetNestedType("ECloudSaveConflictResolution"));
		// The lambda is compiled to the nested ResolveCloudSaveConflict type, because each manager
		// declares its own.
		return Expression.Lambda(manager.GetNestedType("ResolveCloudSaveConflict"), answer, original, other).Compile();
	}

	[Theory, MemberData(nameof(Managers))]
	public void StartActivatesThePlatformOnlyWithAFlagOn(Type manager)
	{
		Launch(manager);
		Assert.IsNotType<PlayGamesPlatform>(UnityEngine.Social.Active);

		// With every flag on, each one must appear in the active platform's configuration.
		Launch(manager, "m_savedGames", true, "m_requestUserEmail", true, "m_requestServerAuthCode", true, "m_requestIDToken", true);
		PlayGamesClientConfiguration c = ((PlayGamesPlatform)UnityEngine.Social.Active).Configuration;
		Assert.True(c.SavedGames && c.RequestsEmail && c.RequestsServerAuthCode && c.RequestsIdToken);
	}

	// Each launch is a new scene and platform; the player prefs stay, as on the device.
	[Theory, MemberData(nameof(Managers))]
	public void SignInRunsByItselfOnFirstLaunchAndAfterASuccessOnly(Type manager)
	{
		Func<bool, bool, bool> launch = (answer, force) =>
		{
			// The scene is cleared but PlayerPrefs are kept, so the remembered sign-in outcome
			// carries into the next launch.
			Engine.Clear();
			PlayGamesService.SignInSucceeds = answer;
			Launch(manager, "m_savedGames", true).SignIn(force);
			return UnityEngine.Social.localUser.authenticated;
		};
		Assert.True(launch(true, false));
		PlayerPrefs.DeleteAll();
		// With prefs wiped, the first launch tries by itself and fails. The next unforced launch
		// stays signed out even though the service would now accept it.
		Assert.False(launch(false, false));
		Assert.False(launch(true, false));
		// A forced sign-in succeeds, and after that success the following unforced launch signs in
		// by itself again.
		Assert.True(launch(true, true));
		Assert.True(launch(true, false));
	}

	[Fact]
	public void SignInReportsTheResultOnceAndLoadsAchievements()
	{
		PlayGamesService.SignInSucceeds = true;
		GooglePlayManager m = Launch(typeof(GooglePlayManager), "m_achievements", true);
		string calls = "";
		m.OnAchievementsLoaded = (ok, a) => calls += " loaded " + ok;
		m.SignIn(false, ok => calls += " signed in " + ok);
		m.SignIn(true, ok => calls += " again");
		// The first callback runs before the achievement load, and the load reports False with
		// nothing recorded. The second SignIn, made while already signed in, never calls its
		// callback.
		Assert.Equal(" signed in True loaded False", calls);
	}

	[Theory, MemberData(nameof(Managers))]
	public void CloudSavesAreWrittenInTurnOnceSignedIn(Type manager)
	{
		dynamic m = Launch(manager, "m_savedGames", true);
		m.SaveCloudSave("a", "1");
		m.SaveCloudSave("b", "2");
		// Saves made before sign-in are held back, not written.
		Assert.Null(Cloud("a"));

		PlayGamesService.SignInSucceeds = true;
		m.SignIn();
		m.SaveCloudSave("c", "3");
		m.SaveCloudSave("a", "4");
		Launch(manager).SaveCloudSave("d", "5");
		// Signing in flushes a=1 and b=2, then c and a=4 follow in order, so "a" ends as 4. A
		// manager launched without the saved-games flag never writes "d".
		Assert.Equal(new[] { "4", "2", "3", null }, new[] { Cloud("a"), Cloud("b"), Cloud("c"), Cloud("d") });

		// Saved again while its commit is still on its way: the newer data follows it.
		PlayGamesService.CommitsWait = true;
		m.SaveCloudSave("a", "6");
		m.SaveCloudSave("a", "7");
		// Both saves are made while the first commit is held, and releasing the commits must still
		// leave the last value.
		PlayGamesService.AnswerCommits();
		Assert.Equal("7", Cloud("a"));
	}

	[Theory, MemberData(nameof(Managers))]
	public void CloudLoadGivesWhatWasSavedOrNull(Type manager)
	{
		dynamic m = Launch(manager, "m_savedGames", true);
		// Before sign-in the callback is still called, with null.
		Assert.Null(Load(m, "a"));

		PlayGamesService.SignInSucceeds = true;
		m.SignIn();
		m.SaveCloudSave("a", "1");
		Assert.Equal("1", Load(m, "a"));
		m.SaveCloudSave("b", "Zoë");
		// This goes through the manager's own load, so a non-ASCII name must survive the round
		// trip.
		Assert.Equal("Zoë", Load(m, "b"));
		Assert.Null(Load(m, "never saved"));
		// A manager without the saved-games flag answers null.
		Assert.Null(Load(Launch(manager), "a"));
	}

	[Theory, MemberData(nameof(Managers))]
	public void ConflictKeepsTheVersionPicked(Type manager)
	{
		dynamic m = SignedIn(manager);
		m.SaveCloudSave("a", "mine");
		string seen = null;
		Func<string, string, int> pick = (original, other) => { seen = original + "|" + other; return 0; };

		PlayGamesService.WriteFromOtherDevice("a", Encoding.ASCII.GetBytes("theirs 1"));
		// The resolver is handed the local copy first and the other device's copy second, and
		// answering 0 keeps the local copy.
		Assert.Equal("mine", Load(m, "a", Resolver(manager, pick)));
		Assert.Equal("mine|theirs 1", seen);
		PlayGamesService.WriteFromOtherDevice("a", Encoding.ASCII.GetBytes("theirs 2"));
		// With no resolver, the local copy also wins.
		Assert.Equal("mine", Load(m, "a"));
		PlayGamesService.WriteFromOtherDevice("a", Encoding.ASCII.GetBytes("theirs 3"));
		// Answering 1 takes the other device's copy.
		Assert.Equal("theirs 3", Load(m, "a", Resolver(manager, (original, other) => 1)));
	}

	[Theory, MemberData(nameof(Managers))]
	public void DeleteRemovesTheFile(Type manager)
	{
		dynamic m = SignedIn(manager);
		m.SaveCloudSave("a", "1");
		m.DeleteCloudSave("a");
		Assert.Null(Cloud("a"));
		Assert.Null(Load(m, "a"));
	}

	[Fact]
	public void AchievementsReachThePlatformAndLoadBack()
	{
		PlayGamesService.SignInSucceeds = true;
		// Both managers share the callback, but only "m" has achievements enabled.
		GooglePlayManager m = Launch(typeof(GooglePlayManager), "m_achievements", true), off = Launch(typeof(GooglePlayManager));
		m.SignIn();
		bool? loaded = null;
		IAchievement[] achievements = null;
		m.OnAchievementsLoaded = off.OnAchievementsLoaded = (ok, a) => { loaded = ok; achievements = a; };
		m.LoadAchievements();
		// Before anything is recorded, a load reports false.
		Assert.False(loaded);

		loaded = null;
		off.UnlockAchievement("won");
		off.IncrementAchievementProgress("kills", 1);
		off.ShowAchievements();
		off.LoadAchievements();
		Assert.Null(loaded);
		// The manager without the flag forwards nothing and never calls back.
		Assert.False(PlayGamesService.AchievementsUIShown || PlayGamesService.Achievement("won") != null || PlayGamesService.Achievement("kills") != null);

		m.UnlockAchievement("won");
		m.RevealAchievement("secret");
		m.IncrementAchievementProgress("kills", 2);
		m.IncrementAchievementProgress("kills", 3);
		m.ShowAchievements();
		m.LoadAchievements();
		Assert.True(loaded);
		Assert.Equal(3, achievements.Length);
		// Unlock records 100 percent and Reveal records 0, while the two increments add up to 2 +
		// 3 = 5 steps.
		Assert.Equal(100, PlayGamesService.Achievement("won").percentCompleted);
		Assert.Equal(0, PlayGamesService.Achievement("secret").percentCompleted);
		Assert.Equal(5, PlayGamesService.Achievement("kills").currentSteps);
		Assert.True(PlayGamesService.AchievementsUIShown);
	}

	[Fact]
	public void AchievementLoadWaitsForSignIn()
	{
		GooglePlayManager m = Launch(typeof(GooglePlayManager), "m_achievements", true);
		int loads = 0;
		m.OnAchievementsLoaded = (ok, a) => loads++;
		m.LoadAchievements();
		Engine.Frame(0.1f);
		// A load asked for before sign-in does not call back, even after another frame.
		Assert.Equal(0, loads);

		PlayGamesService.SignInSucceeds = true;
		m.SignIn();
		Engine.Frame(0.1f);
		// It is kept and answered exactly once after sign-in.
		Assert.Equal(1, loads);
	}

	[Fact]
	public void StoragePathsAreTheActivityFoldersOrEmptyWithoutExternalStorage()
	{
		string root = Path.Combine(Path.GetTempPath(), "storage-test");
		AndroidDevice.FilesDir = Path.Combine(root, "files");
		AndroidDevice.ExternalFilesDir = Path.Combine(root, "external");
		Assert.Equal(AndroidDevice.FilesDir, Storage.GetInternalStoragePath());
		Assert.Equal(AndroidDevice.ExternalFilesDir, Storage.GetExternalStoragePath());
		// Fetching the external path also creates that folder.
		Assert.True(Directory.Exists(AndroidDevice.ExternalFilesDir));

		AndroidDevice.ExternalFilesDir = null;
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		// Console output is captured to check the error line, and the finally block restores it
		// even if the assertion fails.
		Console.SetOut(log);
		try
		{
			// With no external folder, the path comes back as an empty string instead of throwing.
			Assert.Equal("", Storage.GetExternalStoragePath());
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("Error fetching native Android external storage dir", log.ToString());
	}
}
