// J2, J3, J33, J34, J35, J37, J38, J39: the menu scene of the example and what it leads to.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests : World
	{
		/// <summary>
		/// Console.SetOut in the constructor points all console output here, so tests can search
		/// the log for the game's messages.
		/// </summary>
		readonly StringWriter m_log = new StringWriter();
		/// <summary>
		/// The original writer is captured before SetOut replaces it, so Dispose can put it back.
		/// </summary>
		readonly TextWriter m_out = Console.Out;
		OverallGameController m_game;

		public MenuTests()
		{
			Console.SetOut(m_log);
			Race.Scenes.Register();
			Menu();
		}

		public override void Dispose()
		{
			// Console output and the downloader's statics are shared by the whole process.
			// Resetting them here means later tests start with no expansion folder and a fetch
			// count of 0.
			Console.SetOut(m_out);
			GooglePlayDownloader.ExpansionFolder = null;
			GooglePlayDownloader.s_fetchCalls = 0;
			base.Dispose();
		}

		void Menu()
		{
			Host.LoadScene("GUI");
			Host.Step(0.02f);
			m_game = GlobalManager<OverallGameController>.Instance;
		}

		/// <summary>
		/// ES2 paths with a "?tag=" suffix address one value inside this file.
		/// </summary>
		string SaveFile { get { return Application.persistentDataPath + "/SaveGame/formulaforcesavegame.txt"; } }

		[Fact]
		public void ObbScreenWithTheMainObbGoesToTheMenu()
		{
			// The file is created empty. The tests rely only on it existing under this name in the
			// expansion folder.
			string folder = Directory.CreateDirectory(Path.Combine(m_dataFolder, "obb")).FullName;
			File.WriteAllText(Path.Combine(folder, "main.1.race.obb"), "");
			GooglePlayDownloader.ExpansionFolder = folder;
			Host.LoadScene("DownloadObb");
			// At 3.9 s the download screen is still loaded. By 5.4 s the menu has replaced it.
			Host.Run(3.9f);
			Assert.Equal("DownloadObb", Application.loadedLevelName);
			Host.Run(1.5f);
			Assert.Equal("GUI", Application.loadedLevelName);
		}

		[Fact]
		public void ObbScreenStopsOffAndroidWithoutStorageAndFetchesAMissingObb()
		{
			// ExpansionFolder is null at this point. The screen is expected to log the
			// Android-only message and show no labels at all.
			Host.LoadScene("DownloadObb");
			Host.Run(6f);
			Assert.Contains("Use GooglePlayDownloader only on Android device!", m_log.ToString());
			Assert.Empty(GUI.s_labels);

			// This folder is never created, which should produce the storage-unavailable label.
			GooglePlayDownloader.ExpansionFolder = Path.Combine(m_dataFolder, "none");
			Host.LoadScene("DownloadObb");
			Host.Step(0.02f);
			Assert.Equal(new[] { "External storage is not available!" }, GUI.s_labels);

			// The folder exists but holds no obb, so one fetch is expected and the scene stays on
			// the download screen.
			GooglePlayDownloader.ExpansionFolder = Directory.CreateDirectory(Path.Combine(m_dataFolder, "obb")).FullName;
			Host.LoadScene("DownloadObb");
			Host.Run(6f);
			Assert.Equal(1, GooglePlayDownloader.s_fetchCalls);
			Assert.Contains("Downloading...", GUI.s_labels);
			Assert.Equal("DownloadObb", Application.loadedLevelName);
		}

		[Fact]
		public void BlankSceneLoadsItsLevelWithItsTransition()
		{
			Host.LoadScene("blank");
			// At 0.4 s the load has been announced but the blank scene is still current. By 0.5 s
			// the menu is loaded.
			Host.Run(0.4f);
			Assert.Equal("blank", Application.loadedLevelName);
			Assert.Contains("Starting load next scene...GUI", m_log.ToString());
			Host.Run(0.1f);
			Assert.Equal("GUI", Application.loadedLevelName);
			Assert.Contains("Loading complete GUI", m_log.ToString());

			// A BlankScene added at run time with a levelName loads that level. Its log line shows
			// the transition prefab it picked.
			new GameObject("Blank").AddComponent<BlankScene>().levelName = "Abu_Dhabi";
			Host.Run(0.5f);
			Assert.Equal("Abu_Dhabi", Application.loadedLevelName);
			Assert.Contains("LoadScreen Abu_Dhabi (transition Transitions/AbuDhabiLoadingTransition)", m_log.ToString());
		}

		[Fact]
		public void SavedProgressIsLoadedOnceByTheNextStart()
		{
			m_game.coins = 1234;
			m_game.vehicledclassLocked[1] = false;
			m_game.vehicles[1].liveriesLocked[1] = false;
			m_game.championshipRoundClass[1] = 3;
			m_game.liverySelectedClass[1] = 1;
			m_game.champPlayers[5].pointsClass[1] = 17;
			m_game.champPlayers[2].displayNamesClass[1] = "Rival";
			// Both saves are written: the general state and the championship block.
			// AGeneralSaveAloneIsLoadedByTheNextStart covers the general one alone.
			m_game.SaveGameState();
			m_game.SaveGameStateChampionship();

			// The reset acts as a restart, so every value checked below must come from the save
			// file.
			Host.Reset();
			Race.Scenes.Register();
			Menu();
			Assert.Equal(1234, m_game.coins);
			// Class 0 is unlocked in a fresh game, and class 1 was unlocked before saving, so it
			// reads back as false.
			Assert.Equal(new[] { false, false, true, true }, m_game.vehicledclassLocked);
			// vehicles[1].locked is not saved directly. The test expects it to be derived from the
			// class unlock.
			Assert.False(m_game.vehicles[1].locked);
			Assert.Equal(new[] { false, false }, m_game.vehicles[1].liveriesLocked);
			Assert.Equal(3, m_game.championshipRoundClass[1]);
			Assert.Equal(1, m_game.liverySelectedClass[1]);
			Assert.Equal(17, m_game.champPlayers[5].pointsClass[1]);
			Assert.Equal("Rival", m_game.champPlayers[2].displayNamesClass[1]);

			// Back in the menu the file is not read again: the game's own state is saved over it.
			ES2.Save<int>(99, SaveFile + "?tag=coins");
			// Menu reloads the scene and saves the game's state, writing 1234 back over the 99.
			Menu();
			Assert.Equal(1234, ES2.Load<int>(SaveFile + "?tag=coins"));
		}

		[Fact]
		public void AGeneralSaveAloneIsLoadedByTheNextStart()
		{
			// The menu wrote both blocks when it loaded; this file holds the general one alone.
			ES2.Delete(SaveFile);
			m_game.coins = 700;
			m_game.vehicles[0].liveriesLocked[1] = false;
			m_game.SaveGameState();

			Host.Reset();
			Race.Scenes.Register();
			Menu();
			Assert.Equal(700, m_game.coins);
			Assert.False(m_game.vehicles[0].liveriesLocked[1]);
			// No championship block was saved, so the class 0 round takes its default of 1.
			Assert.Equal(1, m_game.championshipRoundClass[0]);
		}

		[Fact]
		public void ClassLocksDriveTheVehicleAndTrackLocks()
		{
			// In a fresh game only vehicle 0 is unlocked, and of the ten tracks only indices 8 and
			// 9 are locked.
			Assert.Equal(new[] { false, true, true, true }, m_game.vehicles.Select(v => v.locked));
			Assert.Equal(Enumerable.Range(0, 10).Select(i => i >= 8), m_game.trackLocked);
			// Unlocking class 2 and re-running SetupLockedVehicles unlocks vehicle 2 and track 8.
			// Class 3 then unlocks track 9 as well.
			m_game.vehicledclassLocked[2] = false;
			m_game.SetupLockedVehicles();
			Assert.False(m_game.vehicles[2].locked);
			Assert.Equal(Enumerable.Range(0, 10).Select(i => i == 9), m_game.trackLocked);
			m_game.vehicledclassLocked[3] = false;
			m_game.SetupLockedVehicles();
			Assert.DoesNotContain(true, m_game.trackLocked);
		}

		[Fact]
		public void AWonClassUnlocksUpToTheNextButOnlyOnePurchaseUnlocksAll()
		{
			// Unlocking class 2 also unlocks classes 0 and 1 below it, but class 3 and vehicle 3
			// stay locked. It also raises the popup flag.
			m_game.UnlockVehicleClass(2);
			Assert.Equal(new[] { false, false, false, true }, m_game.vehicledclassLocked);
			Assert.True(m_game.displayPopupWindowForUnlockVehicle);
			Assert.True(m_game.vehicles[3].locked);
			try
			{
				// A purchase count of 0 or 2 unlocks nothing extra. Only a count of exactly 1
				// unlocks every class, livery and track.
				foreach (int count in new[] { 0, 2 })
				{
					FFUnibill.SetPurchaseCount(0, count);
					m_game.SetupLockedVehicles();
					Assert.True(m_game.vehicledclassLocked[3]);
					Assert.True(m_game.vehicles[0].liveriesLocked[1]);
					Assert.True(m_game.trackLocked[9]);
				}
				FFUnibill.SetPurchaseCount(0, 1);
				m_game.SetupLockedVehicles();
				Assert.DoesNotContain(true, m_game.vehicledclassLocked);
				Assert.DoesNotContain(m_game.vehicles, v => v.locked || v.liveriesLocked.Contains(true));
				Assert.DoesNotContain(true, m_game.trackLocked);
			}
			finally
			{
				// The purchase count is static, so it is cleared even when an assert fails.
				// Otherwise it would leak into other tests.
				FFUnibill.SetPurchaseCount(0, 0);
			}
		}

		[Fact]
		public void StartRaceLoadsTheTrackThroughTheModesController()
		{
			// The garage is found before BackFromGarage deactivates it, since the test needs a
			// reference to check afterwards.
			GameObject garage = GameObject.FindWithTag("TheGarage");
			m_game.SetSelectedVehicle(Race.Vehicles.SuperMini, "Super Mini", 1, 0);
			m_game.SendMessage("SetGameModeSingleRace");
			m_game.BackFromGarage();
			Assert.False(garage.activeSelf);

			FFChampionship champ = GameObject.Find("GameControllerChampionship").GetComponent<FFChampionship>();
			m_game.SendMessage("SetGameModeChamptionshipRace");
			m_game.StartRace();
			Assert.Equal("Super Mini", champ.vehicleClassLabel.text);
			// Only the selector for the selected class, class 0, is active.
			Assert.Equal(new[] { true, false, false, false }, champ.vehicleClassesChamp.Select(s => s.gameObject.activeSelf));
			Assert.Equal(".Hungary", champ.championshipRndNames[7].text);
			champ.SendMessage("StartChampionship");
			// Starting round 1 loads Korea_Stripped and moves the stored round on to 2.
			champ.SendMessage("StartChampionshipRound");
			Host.Step(0.02f);
			Assert.Equal("Korea_Stripped", Application.loadedLevelName);
			Assert.Equal(2, m_game.championshipRound);

			Menu();
			// In time trial, the level set here is the one loaded.
			m_game.SetLevelSelected("Canada");
			m_game.SendMessage("SetGameModeTTRace");
			m_game.StartRace();
			Host.Step(0.02f);
			Assert.Equal("Canada", Application.loadedLevelName);
			Assert.Equal(Config.GameModes.TimeTrial, m_game.GetGameMode());
		}

		[Fact]
		public void BackInTheMenuItIsFoundAgainAndAPendingUnlockShows()
		{
			// The unlock leaves a popup pending. The menu load below shows it and clears the flag.
			m_game.UnlockVehicleClass(3);
			// After RELEASE_MEMORY the controller has dropped its menu reference, so the asserts
			// that follow show it found the new menu's objects again.
			Messenger.Broadcast("RELEASE_MEMORY", MessengerMode.REQUIRE_LISTENER);
			Assert.Null(m_game.gameMenuStuff);
			bool told = false;
			Callback loaded = () => told = true;
			// The listener is removed right after the load because Messenger listeners outlive the
			// scene.
			Messenger.AddListener("MainMenuLoaded", loaded);
			Menu();
			Messenger.RemoveListener("MainMenuLoaded", loaded);
			Assert.True(told);
			Assert.Same(GameObject.FindWithTag("MainMenu"), m_game.mainMenuGui);
			Assert.Same(GameObject.FindWithTag("TheGarage"), m_game.gargeObj);
			Assert.Same(GameObject.Find("GameControllerSingleRace"), m_game.srObj);
			FFGameMenu menu = GameObject.Find("GameMenuStuff").GetComponent<FFGameMenu>();
			Assert.Same(menu.gameObject, m_game.gameMenuStuff);
			Assert.True(menu.unlockWindow.activeSelf);
			Assert.Equal("Unlocked Formula Force Cars", menu.unlockLabel.text);
			Assert.False(m_game.displayPopupWindowForUnlockVehicle);
		}

		[Fact]
		public void ResetGameDeletesTheSavesAndRestoresTheFirstRun()
		{
			string data = Application.persistentDataPath;
			m_game.coins = 500;
			m_game.UnlockVehicleClass(3);
			m_game.vehicles[0].liveriesLocked[1] = false;
			m_game.championshipRoundClass[0] = 4;
			m_game.champPlayers[5].pointsClass[0] = 30;
			m_game.liverySelectedClass[0] = 1;
			m_game.SaveGameState();
			ES2.Save<float>(1f, data + "/options/tilt");
			ES2.Save<float>(30f, data + "/Korea_Stripped/formulaforcefastest.txt?tag=time");
			m_game.ResetGame();
			Assert.False(File.Exists(SaveFile));
			Assert.False(File.Exists(data + "/options/tilt"));
			Assert.False(File.Exists(data + "/Korea_Stripped/formulaforcefastest.txt"));
			Assert.Equal(0, m_game.coins);
			Assert.Equal(new[] { false, true, true, true }, m_game.vehicledclassLocked);
			Assert.Equal(new[] { false, true }, m_game.vehicles[0].liveriesLocked);
			Assert.True(m_game.vehicles[3].locked);
			Assert.True(m_game.trackLocked[8]);
			Assert.Equal(1, m_game.championshipRoundClass[0]);
			Assert.Equal(0, m_game.champPlayers[5].pointsClass[0]);
			Assert.Equal(0, m_game.liverySelectedClass[0]);
		}

		[Fact]
		public void MusicPlaysRaceSoundsStopAndTheAppPauseStopsTime()
		{
			// The menu starts its music on load.
			Assert.Equal("MenuMusic", MasterAudio.PlaylistClip);
			// The Horn group is set up before it plays, so StopSounds can be checked against it.
			MasterAudio.SetGroup("Horn", "VEH", 5f, false);
			AudioSource crowd = MasterAudio.PlaySound("Crowdloop_looped").ActingVariation.audio;
			AudioSource horn = MasterAudio.PlaySound("Horn").ActingVariation.audio;
			AudioSource coin = MasterAudio.PlaySound("Coin1").ActingVariation.audio;
			// StopSounds is expected to stop the crowd loop and the horn but leave the coin sound
			// playing.
			m_game.StopSounds();
			Assert.False(crowd.isPlaying);
			Assert.False(horn.isPlaying);
			Assert.True(coin.isPlaying);

			// Pausing the app sets Time.timeScale to 0, and resuming sets it back to 1.
			m_game.SendMessage("OnApplicationPause", true);
			Assert.Equal(0f, Time.timeScale);
			m_game.SendMessage("OnApplicationPause", false);
			Assert.Equal(1f, Time.timeScale);
		}
	}
}
