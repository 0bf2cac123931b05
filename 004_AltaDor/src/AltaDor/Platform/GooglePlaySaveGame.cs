#if GOOGLEPLAY
/*
 * Saves game data as files under the app's persistent data path and reports each outcome through
 * the Platform save callbacks. Writes go only to the local file. A read uses the local file when
 * it exists; otherwise it opens the named snapshot in Play Games saved games and then reads its
 * binary data, with both steps as nested asynchronous callbacks. Deleting acts only on the cloud
 * snapshot.
 */
using UnityEngine;
using System;
using System.IO;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace AltaDor.Platform
{
	[RequireBase(typeof(GooglePlayPlatform))]
	public class GooglePlaySaveGame : ISaveGame
	{
		/// <summary>
		/// Set from the opened snapshot's total played time during a cloud read.
		/// </summary>
		private TimeSpan playedTime = TimeSpan.FromMilliseconds(0);
		private float lastSessionSaveTime = 0;
		
		public GooglePlaySaveGame() { }
		
		public void Initialize()
		{	
			// The cast throws if Platform.Base is not a GooglePlayPlatform, which the RequireBase
			// attribute declares as a requirement.
			GooglePlayPlatform googlePlayPlatform = (GooglePlayPlatform)Platform.Base;
			// Only turns on saved-games support in the shared builder, so it has effect only when
			// that builder is used afterwards.
			googlePlayPlatform .PlayGamesBuilder.EnableSavedGames();
		}

		public virtual void WriteSaveGame(string filename, byte[] data)
		{	
			try
			{
				// Overwrites any existing file of that name, and the bare catch below reports any
				// exception from the write as failure.
				File.WriteAllBytes(Application.persistentDataPath + "/" + filename, data);
				Log.Debug("Platform [GooglePlay]: Local save written");
				
				if(Platform.OnSaveDataWritten != null)
                	Platform.OnSaveDataWritten(filename, true);
			}
			catch { 
				Log.Error("Platform [GooglePlay]: Failed to save local file"); 
				
				if(Platform.OnSaveDataWritten != null)
                	Platform.OnSaveDataWritten(filename, false);
			}
		}

		public virtual void ReadSaveGame(string filename) 
		{	
			// A local file always wins, and the cloud is consulted only when it is missing. Data
			// read from the cloud is not written back locally.
			if(File.Exists(Application.persistentDataPath + "/" + filename) == true)
			{
				try
				{
					byte[] data = File.ReadAllBytes(Application.persistentDataPath + "/" + filename);

					if(Platform.OnSaveDataRead != null)
						Platform.OnSaveDataRead(filename, true, data);
				}
				catch {

					if(Platform.OnSaveDataRead != null)
                		Platform.OnSaveDataRead(filename, false, new byte[0]);
				}
			}
			else
			{
				Log.Warn("Local save file doesn't exist, reading from cloud");

				// Logged out, the read fails and reports through OnSaveDataRead with an empty array.
				if(!Platform.Base.MainUser.UserIsLogged())
				{
					Log.Error("Platform [GooglePlay]: Can't read save files if user is not logged in");
					if(Platform.OnSaveDataRead != null)
						Platform.OnSaveDataRead(filename, false, new byte[0]);
					return;
				}

				ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

				Log.Debug("Platform [GooglePlay]: Opening save file for reading");
				// ReadCacheOrNetwork may be served from a cached copy, and UseOriginal keeps the
				// original snapshot when versions conflict.
				savedGameClient.OpenWithAutomaticConflictResolution(
					filename,
					DataSource.ReadCacheOrNetwork,
					ConflictResolutionStrategy.UseOriginal,
					(SavedGameRequestStatus openFileStatus, ISavedGameMetadata game) =>
					{
						if (openFileStatus == SavedGameRequestStatus.Success)
						{
							playedTime = game.TotalTimePlayed;
							Log.Debug("Platform [GooglePlay]: File opened. Reading.");
							// Reading starts only after the open succeeds. Each failing step still
							// reports through OnSaveDataRead with an empty array.
							savedGameClient.ReadBinaryData(game, (SavedGameRequestStatus readFileStatus, byte[] data) =>
							{
								if (readFileStatus == SavedGameRequestStatus.Success)
								{
									Log.Debug("Platform [GooglePlay]: File read succesfully.");
									if(Platform.OnSaveDataRead != null)
										Platform.OnSaveDataRead(filename, true, data);
								}
								else
								{
									Log.Error("Platform [GooglePlay]: Failed to read file.");
									if(Platform.OnSaveDataRead != null)
										Platform.OnSaveDataRead(filename, false, new byte[0]);
								}
							});
						}
						else
						{
							Log.Error("Platform [GooglePlay]: Failed to open file.");
							if(Platform.OnSaveDataRead != null)
								Platform.OnSaveDataRead(filename, false, new byte[0]);
						}
					}
				);
			}
		}

		public virtual void DeleteSaveGame(string filename) 
		{
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

			// Conflicts are resolved by keeping the longest playtime before deleting. There is no
			// login check and no callback, and any local file stays.
			savedGameClient.OpenWithAutomaticConflictResolution(
				filename,
				DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime,
				(SavedGameRequestStatus status, ISavedGameMetadata metadata) =>
				{
					if (status == SavedGameRequestStatus.Success)
					{
						// handle deleting saved game.
						savedGameClient.Delete(metadata);
					}
				}
			);
		}
	}
}
#endif
