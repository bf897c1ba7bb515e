// J36: a Super Mini championship in the example's menu, each round's finishes sent as the race's HUD
// sends them; the points, the standings, the win and a resumed round.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test starts in the loaded menu scene, with m_game holding the menu's controller,
	/// because the constructor registers the race scenes and then loads the menu.
	/// </summary>
	public class ChampionshipTests : World
	{
		/// <summary>
		/// Round takes indices into this array. Index 5 is the human, and the tests expect
		/// champPlayers to follow the same order, for example champPlayers[5] as Player_1.
		/// </summary>
		static readonly string[] k_players = { "AI_1", "AI_2", "AI_3", "AI_4", "AI_5", "Player_1" };
		readonly List<string> m_tracks = new List<string>();
		/// <summary>
		/// This is reassigned on every Menu call, so it always refers to the controller of the most
		/// recent menu load.
		/// </summary>
		OverallGameController m_game;

		public ChampionshipTests()
		{
			Race.Scenes.Register();
			Menu();
		}

		/// <summary>
		/// The menu is loaded and given one 0.02 s step before the controller is fetched. The tests
		/// also call this after each round to return to the menu.
		/// </summary>
		void Menu()
		{
			Host.LoadScene("GUI");
			Host.Step(0.02f);
			m_game = GlobalManager<OverallGameController>.Instance;
		}

		/// <summary>
		/// The object is looked up by name on every access, so it always comes from the scene that
		/// is loaded at that moment.
		/// </summary>
		static FFChampionship Champ { get { return GameObject.Find("GameControllerChampionship").GetComponent<FFChampionship>(); } }

		/// The user picks a Super Mini, the championship mode, and starts (or resumes) it.
		void Start(bool fresh)
		{
			// When fresh is false, StartChampionship is not sent. ASavedRoundResumesOnTheNextStart
			// relies on this to continue from the saved round.
			m_game.SetSelectedVehicle(Race.Vehicles.SuperMini, "Super Mini", 0, 0);
			m_game.SendMessage("SetGameModeChamptionshipRace");
			m_game.StartRace();
			if (fresh)
				Champ.SendMessage("StartChampionship");
		}

		/// One round: the next track loads, the cars finish in that order, then back to the menu.
		void Round(params int[] order)
		{
			// One 0.02 s step after StartChampionshipRound loads the track. Its name is then
			// recorded so tests can compare the order of tracks raced with Race.Menu.Tracks.
			Champ.SendMessage("StartChampionshipRound");
			Host.Step(0.02f);
			m_tracks.Add(Application.loadedLevelName);
			// order[i] is the index into k_players of the car finishing in position i + 1. For
			// example, Round(5, 0, …) means Player_1 wins and AI_1 comes second.
			for (int i = 0; i < order.Length; i++)
				Finish(i + 1, k_players[order[i]]);
			Menu();
		}

		static void Finish(int position, string name)
		{
			// REQUIRE_LISTENER makes the broadcast throw InvalidOperationException when nothing
			// listens, as MessageTests shows, so a finish sent while no controller has registered
			// fails the test instead of being lost.
			Messenger<int, string, string>.Broadcast(Config.SET_CHAMPIONSHIP_POINTS, position, name, "Team " + name, MessengerMode.REQUIRE_LISTENER);
		}

		static string[] Standings()
		{
			// Each of the six rows ResultsChamp_1 to ResultsChamp_6 becomes "name points", for
			// example "Team Player_1 70".
			Transform rows = Champ.pointsChampionshipObject.transform;
			return Enumerable.Range(1, 6).Select(i => rows.FindChild("ResultsChamp_" + i)).Select(r => r.FindChild("NameLabel").GetComponent<UILabel>().text + " " + r.FindChild("PointsLabel").GetComponent<UILabel>().text).ToArray();
		}

		[Fact]
		public void ChampionshipRacesTheClassTracksAndAHumanWinnerUnlocksTheNextClass()
		{
			// Stale points are planted here to show that StartChampionship clears them back to 0.
			m_game.champPlayers[0].points = 40;
			Start(true);
			Assert.Equal(0, m_game.champPlayers[0].points);
			Round(5, 0, 1, 2, 3, 4);
			Assert.Equal("Round 1", Champ.championshipRoundLabel.text);
			Assert.Equal("Team Player_1 10", Standings()[0]);
			// This loop adds rounds 2 to 7, for seven rounds in total. Every round has the same
			// order, so the positions give 10, 8, 6, 4, 2 and 1 points. Seven rounds therefore
			// give 70, 56, 42, 28, 14 and 7.
			for (int round = 2; round <= 7; round++)
				Round(5, 0, 1, 2, 3, 4);
			Assert.Equal(Race.Menu.Tracks.Take(7), m_tracks);
			Assert.Equal("Final Standings", Champ.championshipRoundLabel.text);
			Assert.Equal(new[] { "Team Player_1 70", "Team AI_1 56", "Team AI_2 42", "Team AI_3 28", "Team AI_4 14", "Team AI_5 7" }, Standings());
			Assert.True(Champ.champTrophyPanel.activeSelf);
			// The human won the Super Mini class, which unlocks class 1. The menu's label names
			// that class Muscle Cars.
			Assert.False(m_game.vehicledclassLocked[1]);
			FFGameMenu menu = GameObject.Find("GameMenuStuff").GetComponent<FFGameMenu>();
			Assert.Equal("Unlocked Muscle Cars", menu.unlockLabel.text);
			Assert.True(menu.unlockWindow.activeSelf);
			// After the final round, the Super Mini class round counter is back at 1.
			Assert.Equal(1, m_game.championshipRoundClass[0]);
		}

		[Fact]
		public void EachFinishAddsThePointsOfItsPositionAndUnknownNamesNothing()
		{
			// No championship is started here. A finish is scored purely through the broadcast:
			// first place gives 10 points and 500 coins.
			Finish(1, "AI_2");
			Assert.Equal(10, m_game.champPlayers[1].points);
			Assert.Equal("Team AI_2", m_game.champPlayers[1].displayName);
			Assert.Equal(500, m_game.champPlayers[1].coinsEarnedThisRace);
			Finish(6, "AI_2");
			Assert.Equal(11, m_game.champPlayers[1].points);
			// Sixth place adds 1 point, so the total is 11. coinsEarnedThisRace is replaced by 50
			// rather than added to.
			Assert.Equal(50, m_game.champPlayers[1].coinsEarnedThisRace);
			// A name that matches no player leaves every total unchanged, so the sum over all
			// players stays at AI_2's 11.
			Finish(1, "Nobody");
			Assert.Equal(11, m_game.champPlayers.Sum(p => p.points));
		}

		[Fact]
		public void StandingsRankByPointsTiesByEntryOrderWithTheHumanInGreen()
		{
			Start(true);
			// In round 1, AI_3 gets 10, Player_1 8, AI_1 6, AI_2 4, AI_4 2 and AI_5 1. In round 2,
			// Player_1 gets 10 and AI_3 8. Both end on 18. AI_3 is listed first because it comes
			// earlier in entry order.
			Round(2, 5, 0, 1, 3, 4);
			Round(5, 2, 0, 1, 3, 4);
			Assert.Equal(new[] { "Team AI_3 18", "Team Player_1 18", "Team AI_1 12", "Team AI_2 8", "Team AI_4 4", "Team AI_5 2" }, Standings());
			Transform rows = Champ.pointsChampionshipObject.transform;
			// Row 1 belongs to AI_3 and shows white. Row 2 belongs to the human and shows green.
			Assert.Equal(Color.white, rows.FindChild("ResultsChamp_1").FindChild("NameLabel").GetComponent<UILabel>().color);
			Assert.Equal(Color.green, rows.FindChild("ResultsChamp_2").FindChild("PointsLabel").GetComponent<UILabel>().color);
		}

		[Fact]
		public void ChampionshipIsWonOnlyWhenTheHumanLeadsAfterTheLastRound()
		{
			Start(true);
			// After round n the game holds round n + 1.
			foreach (int[] c in new[] { new[] { 6, 0, 50 }, new[] { 7, 30, 30 }, new[] { 7, 40, 30 } })
			{
				// The cases are: after round 6 with the human leading 50 to 0, after round 7 tied
				// at 30, and after round 7 trailing 30 to 40. None of them may award the trophy or
				// unlock class 1.
				m_game.championshipRound = c[0] + 1;
				m_game.champPlayers[0].points = c[1];
				m_game.champPlayers[5].points = c[2];
				Menu();
				Assert.False(Champ.champTrophyPanel.activeSelf);
				Assert.True(m_game.vehicledclassLocked[1]);
			}
			Assert.True(Champ.championshipRndPanels[1].activeSelf);
			// After the loop AI_1 still holds 40 points, so 41 after round 7 is a lead of one
			// point. That is enough for the win.
			m_game.championshipRound = 8;
			m_game.champPlayers[5].points = 41;
			Menu();
			Assert.True(Champ.champTrophyPanel.activeSelf);
			Assert.Equal("Super Mini", Champ.champTrophyCarClass.text);
			Assert.False(m_game.vehicledclassLocked[1]);
		}

		[Fact]
		public void ASavedRoundResumesOnTheNextStart()
		{
			Start(true);
			Round(0, 5, 1, 2, 3, 4);
			Round(0, 5, 1, 2, 3, 4);
			// Host.Reset followed by re-registering the scenes acts like a restart. Only saved
			// data carries over, while m_tracks belongs to the test and keeps the two tracks
			// already raced.
			Host.Reset();
			Race.Scenes.Register();
			Menu();
			Start(false);
			Assert.Equal("Round 3", Champ.championshipRoundLabel.text);
			// After two rounds in the order 0, 5, 1, 2, 3, 4, the totals are twice 10, 6, 4, 2, 1
			// and 8.
			Assert.Equal(new[] { 20, 12, 8, 4, 2, 16 }, m_game.champPlayers.Select(p => p.points));
			Assert.Equal("Team AI_1 20", Standings()[0]);
			// In this round AI_1 gets 8, giving 28 and keeping first place. Player_1 gets 10,
			// giving 26 and second place. The track loaded must be the third one.
			Round(5, 0, 1, 2, 3, 4);
			Assert.Equal(Race.Menu.Tracks.Take(3), m_tracks);
			Assert.Equal("Team Player_1 26", Standings()[1]);
		}
	}
}
