// Replacement for the Google Play Games plug-in (not rebuilt): saved games, files by name kept in
// memory by PlayGamesService. Opening fails while signed out or when saved games were not enabled;
// a version another device left waiting makes the open a conflict.
using System;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success,
		NotSignedIn,
		SavedGamesNotEnabled,
	}

	public enum DataSource
	{
		ReadCacheOrNetwork,
	}

	public enum ConflictResolutionStrategy
	{
		UseOriginal,
	}

	public interface ISavedGameMetadata
	{
		string Filename { get; }
	}

	public class SavedGameMetadataUpdate
	{
		public class Builder
		{
			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate();
			}
		}
	}

	public interface IConflictResolver
	{
		void ResolveConflict(ISavedGameMetadata chosenMetadata, SavedGameMetadataUpdate metadataUpdate, byte[] updatedData);
	}

	public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

	public interface ISavedGameClient
	{
		void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
		void Delete(ISavedGameMetadata metadata);
	}
}

namespace GooglePlayGames
{
	internal class SavedGameClient : ISavedGameClient
	{
		private class Metadata : ISavedGameMetadata
		{
			public string Filename { get; set; }
		}

		/// <summary>Keeps the data given as the file's content, then completes the open.</summary>
		private class Resolver : IConflictResolver
		{
			public Action<SavedGameRequestStatus, ISavedGameMetadata> Opened;

			public void ResolveConflict(ISavedGameMetadata chosenMetadata, SavedGameMetadataUpdate metadataUpdate, byte[] updatedData)
			{
				PlayGamesService.s_files[chosenMetadata.Filename] = (byte[])updatedData.Clone();
				Opened(SavedGameRequestStatus.Success, chosenMetadata);
			}
		}

		private readonly PlayGamesPlatform m_platform;

		public SavedGameClient(PlayGamesPlatform platform)
		{
			m_platform = platform;
		}

		/// <summary>Hands both versions to the conflict callback, whose resolver completes the open.</summary>
		public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			// This stub ignores source and prefetchDataOnConflict: the conflict callback always
			// gets both versions' data. The plug-in passes null data when prefetchDataOnConflict
			// is false.
			if (Status() != SavedGameRequestStatus.Success || !PlayGamesService.s_otherVersions.Remove(filename, out byte[] other))
			{
				OpenWithAutomaticConflictResolution(filename, source, ConflictResolutionStrategy.UseOriginal, completedCallback);
				return;
			}
			Metadata original = new Metadata { Filename = filename };
			conflictCallback(new Resolver { Opened = completedCallback }, original, Data(original), new Metadata { Filename = filename }, other);
		}

		/// <summary>Keeps the original: a version waiting from another device is dropped.</summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			// This stub ignores source and resolutionStrategy and always keeps the original
			// version, dropping any waiting one. The plug-in resolves the conflict by the strategy
			// it is given.
			SavedGameRequestStatus status = Status();
			PlayGamesPlatform.Log("open " + filename + ": " + status);
			if (status == SavedGameRequestStatus.Success)
				PlayGamesService.s_otherVersions.Remove(filename);
			completedCallback(status, status == SavedGameRequestStatus.Success ? new Metadata { Filename = filename } : null);
		}

		/// <summary>A file never written reads as empty.</summary>
		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			SavedGameRequestStatus status = Status();
			completedCallback(status, status == SavedGameRequestStatus.Success ? Data(metadata) : null);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			// This stub ignores updateForMetadata, so no description or played time is kept,
			// unlike the plug-in.
			byte[] data = (byte[])updatedBinaryData.Clone();
			Action commit = () =>
			{
				SavedGameRequestStatus status = Status();
				if (status == SavedGameRequestStatus.Success)
					PlayGamesService.s_files[metadata.Filename] = data;
				completedCallback(status, metadata);
			};
			if (PlayGamesService.CommitsWait)
				PlayGamesService.s_waitingCommits.Enqueue(commit);
			else
				commit();
		}

		public void Delete(ISavedGameMetadata metadata)
		{
			if (Status() == SavedGameRequestStatus.Success)
				PlayGamesService.s_files.Remove(metadata.Filename);
		}

		private SavedGameRequestStatus Status()
		{
			if (!m_platform.IsAuthenticated())
				return SavedGameRequestStatus.NotSignedIn;
			if (!m_platform.Configuration.SavedGames)
				return SavedGameRequestStatus.SavedGamesNotEnabled;
			return SavedGameRequestStatus.Success;
		}

		private static byte[] Data(ISavedGameMetadata metadata)
		{
			byte[] data = PlayGamesService.ReadFile(metadata.Filename);
			return data == null ? new byte[0] : (byte[])data.Clone();
		}
	}
}
