/*
 * Drives the game through the host as a player would, one test per feature. cHost.start loads a
 * scene, and run feeds host commands (wait, key, send, click, show), returning what they print.
 * The tests then check the shared data object, statics such as cGlobal.m_rulesFilename,
 * cGlobal.m_bestTimes and cGame.m_mode, and the printed screen lines in the form "path (x, y)
 * sprite name depth tint". Cards print as rank and suit letter, so "13+S" is the king of spades.
 * The save-on-quit test runs the host as a separate dotnet process, so that the quit path runs and
 * the written file can be read afterwards.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;
using static cPlay;

/// <summary>
/// One test for each thing the game does, played through the host's scenes as a player would.
/// </summary>
public class cGameplayTests {

	/// <summary>
	/// The splash is still up at 4.5 s and has gone to the menu by 5.5 s, so its delay lies between
	/// the two. A second start then checks that Space skips it within 0.1 s.
	/// </summary>
	[Fact]
	public void SplashGoesToTheMenuAfterItsDelayAndAKeySkipsIt() {
		cHost.start("Splash");
		run("wait 4.5");
		Assert.Equal("Splash", Application.loadedLevelName);
		run("wait 1");
		Assert.Equal("MainMenu", Application.loadedLevelName);

		cHost.start("Splash");
		run("key Space", "wait 0.1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	/// <summary>
	/// Only the pyramid menu and the first button set show. Sending onStartGame with a rules name
	/// sets cGlobal.m_rulesFilename, and the 1.2 s wait covers the change to the Game scene.
	/// </summary>
	[Fact]
	public void MenuShowsItsProjectAndStartsTheChosenGame() {
		cHost.start("MainMenu");
		string screen = run("show");
		Assert.Contains("TableBackground (0, 0) sprite Back1", screen);
		Assert.Contains("Menu/PyramidMenu", screen);
		Assert.DoesNotContain("Menu/SpiderMenu", screen);
		Assert.Contains("Menu/Buttons0", screen);
		Assert.DoesNotContain("Menu/Buttons1", screen);

		run("send Menu onStartGame juvenile", "wait 1.2");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal("juvenile", cGlobal.m_rulesFilename);
		Assert.Equal("Juvenile", data.m_gameName);
	}

	/// <summary>
	/// Each rules file has its own tableau and deck counts; pyramid, for example, has 28 tableaus
	/// (rows of 1 to 7 cards) and 24 cards left in the deck, which makes 52. The timer is still 0
	/// at 2 s and has started by 9 s, so it waits for the deal. The free cell check after the loop
	/// applies to spiders-cells, the last file.
	/// </summary>
	[Fact]
	public void EachRulesFileDealsItsLayoutAndStartsTheTimerAfterTheDeal() {
		string[] rules = { "juvenile", "pyramid", "spider-one-suit", "40-thieves", "spiders-cells" };
		int[] tableaus = { 8, 28, 10, 10, 10 };
		int[] deck = { 4, 24, 50, 64, 50 };
		for (int i = 0; i < rules.Length; i++) {
			cGlobal.m_rulesFilename = rules[i];
			cHost.start("Game");
			run("wait 2");
			Assert.Equal(0, GameObject.FindGameObjectWithTag("GameTimer").GetComponent<cTimer>().curTime);
			run("wait 7");
			Assert.True(GameObject.FindGameObjectWithTag("GameTimer").GetComponent<cTimer>().curTime > 0);

			Assert.Equal(tableaus[i], data.m_tableaus.Count);
			Assert.Equal(deck[i], data.m_deck.m_cards.Count);
			foreach (cCardRoots t in data.m_tableaus) {
				Assert.Equal(t.m_numCloseCardsOnTableau + t.m_numOpenCardsOnTableau, t.m_cards.Count);
				Assert.True(top(t).isOpen);
				Assert.Equal(t.m_numCloseCardsOnTableau == 0, t.m_cards[0].isOpen);
			}
			Assert.StartsWith(data.m_gameName + "\n", text("HelpWindow/Label"));
			Assert.True(data.m_helpText.Length > 20);
		}
		Assert.Equal(4, data.m_freecells.Count);
	}

	/// <summary>
	/// One click moves the deck's top card, the jack of spades, to the waste (m_deck2) and leaves
	/// 23 in the deck; U undoes that.
	/// </summary>
	[Fact]
	public void DeckDrawsToTheWasteTurnsItBackAndCountsRedeals() {
		game("pyramid");
		string deck = names(data.m_deck);
		click(at(data.m_deck));
		run("wait 1");
		Assert.Equal("11+S", names(data.m_deck2));
		Assert.Equal(23, data.m_deck.m_cards.Count);

		run("key U");
		Assert.Equal(deck, names(data.m_deck));
		Assert.Empty(data.m_deck2.m_cards);

		// Twenty-four clicks empty all 24 cards into the waste. The deck is then empty, so the
		// next click goes to the pile's stored position, which turns the waste back in its
		// original order.
		for (int i = 0; i < 24; i++) click(at(data.m_deck));
		run("wait 1");
		Assert.Equal(2, data.m_numRedeals);
		Assert.Equal(24, data.m_deck2.m_cards.Count);
		click(data.m_deck.m_pos);
		Assert.Equal(deck, names(data.m_deck));
		Assert.Contains("Deck/Sign (-630, 0) sprite Sign_redeal", run("show"));
	}

	/// <summary>
	/// A spider deal takes 10 cards, one onto each tableau, so 50 becomes 40. The expected rank (49
	/// - i) % 13 + 1 gives 11 for tableau 0 and 2 for tableau 9.
	/// </summary>
	[Fact]
	public void DeckDealsOneCardToEveryTableau() {
		game("spider-one-suit");
		click(at(data.m_deck));
		run("wait 2");
		Assert.Equal(40, data.m_deck.m_cards.Count);
		for (int i = 0; i < 10; i++) {
			cCard card = top(data.m_tableaus[i]);
			Assert.True(card.isOpen);
			Assert.Equal((49 - i) % 13 + 1, (int)card.type);
		}
		// Undo puts the 10 cards back (50), and tableau 0 returns to its 6 cards. Five deals of 10
		// then empty the deck, and the sign shows Sign_close.
		run("key U");
		Assert.Equal(50, data.m_deck.m_cards.Count);
		Assert.Equal(6, data.m_tableaus[0].m_cards.Count);

		for (int i = 0; i < 5; i++) {
			click(at(data.m_deck));
			run("wait 2");
		}
		Assert.Empty(data.m_deck.m_cards);
		Assert.Contains("Deck/Sign (-630, 0) sprite Sign_close", run("show"));
	}

	/// <summary>
	/// The ace goes to the empty foundation and the 8 goes onto the 9. The 8 onto foundation 1 and
	/// the 7 onto the 4 are both refused and fly back, which the unchanged names and the 4 cards of
	/// the 40-thieves deal show.
	/// </summary>
	[Fact]
	public void CardsAreDraggedBetweenPilesAndARefusedDropFliesBack() {
		// tableau tops: 9 8 7 6 5 4 3 2 A of spades, king of hearts
		game("40-thieves");
		drag(at(data.m_tableaus[8]), at(data.m_foundations[0]));
		Assert.Equal("1+S", names(data.m_foundations[0]));
		drag(at(data.m_tableaus[1]), at(data.m_tableaus[0]));
		Assert.EndsWith("9+S 8+S", names(data.m_tableaus[0]));

		string back = names(data.m_tableaus[0]);
		drag(at(data.m_tableaus[0]), at(data.m_foundations[1]));
		Assert.Equal(back, names(data.m_tableaus[0]));
		drag(at(data.m_tableaus[2]), at(data.m_tableaus[5]));
		Assert.Equal(4, data.m_tableaus[2].m_cards.Count);

		// The drawn queen of hearts may be dragged from the waste onto the king of hearts, which
		// leaves the waste empty.
		click(at(data.m_deck));
		run("wait 1");
		drag(at(data.m_deck2), at(data.m_tableaus[9]));
		Assert.EndsWith("13+H 12+H", names(data.m_tableaus[9]));
		Assert.Empty(data.m_deck2.m_cards);

		// spider with free cells: tableau tops 2 A K Q 8 7 6 5 4 3
		game("spiders-cells");
		drag(at(data.m_tableaus[9]), at(data.m_freecells[0]));
		Assert.Equal("3+S", names(data.m_freecells[0]));
		Assert.True(top(data.m_tableaus[9]).isOpen);
		drag(at(data.m_freecells[0]), at(data.m_tableaus[8]));
		Assert.EndsWith("4+S 3+S", names(data.m_tableaus[8]));
		Assert.Empty(data.m_freecells[0].m_cards);
	}

	/// <summary>
	/// Tableau 1 starts with 6 cards, 5 closed and 1 open, so after the undo index 4 (the card just
	/// under the top) must be closed again.
	/// </summary>
	[Fact]
	public void PickupOpensTheCardUnderItAndUndoClosesItAgain() {
		game("spider-one-suit");
		string before = names(data.m_tableaus[1]);
		drag(at(data.m_tableaus[1]), at(data.m_tableaus[0]));
		Assert.EndsWith("2+S 1+S", names(data.m_tableaus[0]));
		Assert.True(top(data.m_tableaus[1]).isOpen);

		run("key U");
		Assert.Equal(before, names(data.m_tableaus[1]));
		Assert.False(data.m_tableaus[1].m_cards[4].isOpen);
	}

	/// <summary>
	/// Tableau 2's 6 cards plus the 11 laid cards make 17. Dropping the ace makes 18, and the
	/// 13-card run leaves, which leaves 5 with the new top opened. Undo brings back 17, with index
	/// 4 closed again.
	/// </summary>
	[Fact]
	public void AFullRunGoesToTheFoundationByItself() {
		// tableau 2 ends in an open king; queen to two are laid on it from the deck, the ace comes from tableau 1
		game("spider-one-suit");
		cCardRoots t = data.m_tableaus[2];
		for (int rank = 12; rank >= 2; rank--) {
			cCard card = data.m_deck.m_cards.Find(c => (int)c.type == rank);
			data.m_deck.removeCard(card);
			t.addCard(card);
			card.isOpen = true;
			card.render(true);
		}
		drag(at(data.m_tableaus[1]), at(t));
		run("wait 2");
		Assert.Equal(13, data.m_foundations[0].m_cards.Count);
		Assert.Equal(5, t.m_cards.Count);
		Assert.True(top(t).isOpen);

		run("key U");
		Assert.Equal(17, t.m_cards.Count);
		Assert.False(t.m_cards[4].isOpen);
		Assert.Empty(data.m_foundations[0].m_cards);

		// a run that a deck deal completes goes by itself too, and the last one wins the game
		game("spider-one-suit");
		t = data.m_tableaus[0];
		List<cCard> cards = new List<cCard>(data.m_deck.m_cards);
		foreach (cCardRoots r in data.m_tableaus) cards.AddRange(r.m_cards);
		foreach (cCard card in cards) {
			card.myRoot.removeCard(card);
			data.m_foundations[0].addCard(card);
		}
		for (int rank = 13; rank >= 1; rank--) {
			cCard card = data.m_foundations[0].m_cards.Find(c => (int)c.type == rank);
			data.m_foundations[0].removeCard(card);
			(rank > 1 ? t : data.m_deck).addCard(card);
			card.isOpen = rank > 1;
			card.render(true);
		}
		click(at(data.m_deck));
		run("wait 3");
		Assert.Empty(t.m_cards);
		Assert.True(find("VictoryWindow").activeSelf);
	}

	/// <summary>
	/// Index 0 is the locked apex, so the click selects nothing. The king at 26 leaves on its own.
	/// The 2 then the queen replaces the selection, since only the queen is tinted green and the
	/// pool holds one card. The queen and ace then leave as a pair.
	/// </summary>
	[Fact]
	public void PairsAndKingsAreRemovedLockedCardsIgnoredAndJuvenileRefills() {
		// the pyramid's bottom row: 5 4 3 2 A of diamonds, king and queen of spades
		game("pyramid");
		click(at(data.m_tableaus[0].m_cards[0]));
		Assert.Empty(data.m_pyramidlikePool);
		click(at(data.m_tableaus[26]));
		run("wait 1");
		Assert.Equal("13+S", names(data.m_foundations[0]));
		click(at(data.m_tableaus[24]));
		click(at(data.m_tableaus[27]));
		string screen = run("show");
		Assert.Contains("QUEEN SPADES/b0 (420, -600) sprite Card0_SPADES_QUEEN depth 1360 tint green", screen);
		Assert.Contains("TWO DIAMONDS/b0 (0, -600) sprite Card0_DIAMONDS_TWO depth 1210\n", screen);
		Assert.Single(data.m_pyramidlikePool);
		click(at(data.m_tableaus[25]));
		run("wait 1");
		Assert.Equal("13+S 12+S 1+D", names(data.m_foundations[0]));
		// Tableau 20 ends row six and is covered only by 26 and 27, which are now gone, so it is
		// unlocked.
		Assert.False(data.m_tableaus[20].isTableauLocked());

		// juvenile: tops Q J 10 9 8 7 6 5 of hearts over one card each, four cards in the deck
		game("juvenile");
		// Cutting every tableau down to its top card lets a removed pair refill from the deck: the
		// 9 and 5 leave, and tableaus 3 and 7 take the 4 and 3 from the four-card deck, which
		// leaves 2.
		for (int i = 0; i < 8; i++) {
			cCardRoots t = data.m_tableaus[i];
			while (t.m_cards.Count > 1) t.removeCard(t.m_cards[0]);
		}
		click(at(data.m_tableaus[3]));
		click(at(data.m_tableaus[7]));
		run("wait 2");
		Assert.Equal("9+H 5+H", names(data.m_foundations[0]));
		Assert.Equal(2, data.m_deck.m_cards.Count);
		Assert.Equal("4+H", names(data.m_tableaus[3]));
		Assert.Equal("3+H", names(data.m_tableaus[7]));
	}

	/// <summary>
	/// The king, then the queen and ace pair, give 3 foundation cards. U undoes the pair, and the
	/// onUndo button undoes the king back onto tableau 26.
	/// </summary>
	[Fact]
	public void UndoByKeyAndButtonUndoAllAndRestart() {
		game("pyramid");
		click(at(data.m_tableaus[26]));
		click(at(data.m_tableaus[27]));
		click(at(data.m_tableaus[25]));
		run("wait 1.5");
		Assert.Equal(3, data.m_foundations[0].m_cards.Count);
		run("key U");
		Assert.Equal("13+S", names(data.m_foundations[0]));
		run("send Code onUndo");
		Assert.Empty(data.m_foundations[0].m_cards);
		Assert.Equal("13+S", names(data.m_tableaus[26]));

		// Undo all reverses both the king and the deck draw, so the foundation empties and the
		// deck is back to 24.
		click(at(data.m_tableaus[26]));
		click(at(data.m_deck));
		run("wait 1.5", "send Code onUndoAll");
		Assert.Empty(data.m_foundations[0].m_cards);
		Assert.Equal(24, data.m_deck.m_cards.Count);

		// A restart deals again, sets the timer back near zero and has hidden the Fade overlay by
		// 1.2 s.
		click(at(data.m_tableaus[26]));
		run("wait 1.5", "send Code onRestart", "wait 1.2");
		Assert.Empty(data.m_foundations[0].m_cards);
		Assert.True(GameObject.FindGameObjectWithTag("GameTimer").GetComponent<cTimer>().curTime < 0.5f);
		Assert.False(find("Fade").activeSelf);
	}

	/// <summary>
	/// The stored best time is set very high so that this run's time beats it; after the key
	/// sequence the victory window shows both times as equal. getTimeString(125) gives "02:05",
	/// which is 2 minutes and 5 seconds, padded to two digits each.
	/// </summary>
	[Fact]
	public void VictoryShowsTheTimeAndTheBestTime() {
		game("pyramid");
		cGlobal.m_bestTimes["pyramid"] = 1000000;
		run("wait 2", "key D J V", "wait 1");
		float time = GameObject.FindGameObjectWithTag("GameTimer").GetComponent<cTimer>().curTime;
		Assert.True(find("VictoryWindow").activeSelf);
		Assert.Equal(cTimer.getTimeString(time), text("VictoryWindow/Win/Time/Timer"));
		Assert.Equal(cTimer.getTimeString(time), text("VictoryWindow/Win/BestTime/Timer"));
		Assert.Equal(time, cGlobal.m_bestTimes["pyramid"]);
		Assert.Equal("02:05", cTimer.getTimeString(125));

		// clearing the pyramid wins too
		game("pyramid");
		foreach (cCardRoots t in data.m_tableaus) {
			if (t.m_rootIndex != 26) t.removeCard(top(t));
		}
		click(at(data.m_tableaus[26]));
		run("wait 2.5");
		Assert.Equal(cEnums.eGAME_MODE.eGAME_DONE, cGame.m_mode);
		Assert.True(find("VictoryWindow").activeSelf);
	}

	/// <summary>
	/// After the one draw the deck is empty. The window is not up at 1 s but shows by 2.5 s, so it
	/// waits, and an undo hides it again.
	/// </summary>
	[Fact]
	public void NoMoreMovesWindowShowsWhenNoSetAndNoDrawAreLeft() {
		game("stuck-pairs");
		click(at(data.m_deck));
		run("wait 1");
		Assert.Contains("Deck/Sign (-630, 0) sprite Sign_close", run("show"));
		Assert.False(find("NoMoreMovesWindow").activeSelf);
		run("wait 1.5");
		Assert.True(find("NoMoreMovesWindow").activeSelf);
		run("key U");
		Assert.False(find("NoMoreMovesWindow").activeSelf);
	}

	/// <summary>
	/// A rules file named WSpider first shows a type window in eGAME_SELECT_TYPE mode, and sending
	/// a layout name deals that game, here with 4 free cells.
	/// </summary>
	[Fact]
	public void TypeWindowChoosesTheLayoutThenStartsThatGame() {
		cGlobal.m_rulesFilename = "WSpider";
		cHost.start("Game");
		Assert.Contains("TypeWindow/WSpider", run("show"));
		Assert.Equal(cEnums.eGAME_MODE.eGAME_SELECT_TYPE, cGame.m_mode);
		run("send Code onSelectGameType spiders-cells", "wait 8");
		Assert.False(find("TypeWindow").activeSelf);
		Assert.Equal(4, data.m_freecells.Count);
		Assert.Equal(cEnums.eGAME_MODE.eGAME, cGame.m_mode);

		// the menu, left before a layout is picked, starts the next game dealt
		cGlobal.m_rulesFilename = "WSpider";
		cHost.start("Game");
		run("send Code onMainMenu", "wait 1.5", "send Menu onStartGame pyramid", "wait 8");
		Assert.Equal(28, data.m_tableaus.Count);
		Assert.Equal(cEnums.eGAME_MODE.eGAME, cGame.m_mode);
	}

	/// <summary>
	/// Starting a new game after 3 s sends one event keyed by the rules name, with time_in_seconds
	/// of at least 3; returning to the menu sends a second.
	/// </summary>
	[Fact]
	public void MainMenuAndNewGameFromTheTableSendThePlayTime() {
		game("juvenile");
		int sent = UnityAnalytics.m_sent.Count;
		run("wait 3", "send Code onStartNewGame", "wait 1.2");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal("juvenile", UnityAnalytics.m_sent[sent].Key);
		Assert.True((int)UnityAnalytics.m_sent[sent].Value["time_in_seconds"] >= 3);

		run("wait 8", "send Code onMainMenu", "wait 1.2");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(sent + 2, UnityAnalytics.m_sent.Count);
	}

	/// <summary>
	/// The seeded file sets background 3 and a pyramid best time of 42. The host reads it at start,
	/// which shows as Back3, and writes it back on quit.
	/// </summary>
	[Fact]
	public void SettingsAndBestTimesAreSavedOnQuitAndLoadedAtTheNextStart() {
		string dir = Path.Combine(m_dataPath, "restart");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "data.xml"), "<data><backgroundIndex>3</backgroundIndex><best-time rules='pyramid' time='42' /></data>");

		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(cHost).Assembly.Location + "\"");
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.Environment["UNITY_PERSISTENT_DATA_PATH"] = dir;
		Process p = Process.Start(start);
		p.StandardInput.WriteLine("key Space");
		p.StandardInput.WriteLine("wait 0.1");
		p.StandardInput.WriteLine("show");
		// Closing stdin ends the command stream. Output is read to its end before WaitForExit, so
		// a full output pipe cannot block the child while the test waits.
		p.StandardInput.Close();
		string output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();

		Assert.Contains("TableBackground (0, 0) sprite Back3", output);
		string saved = File.ReadAllText(Path.Combine(dir, "data.xml"));
		Assert.Contains("<backgroundIndex>3</backgroundIndex>", saved);
		Assert.Contains("<best-time rules='pyramid' time='42' />", saved);
		// A juvenile entry of 1000000 is saved although no juvenile game was played in that
		// process.
		Assert.Contains("<best-time rules='juvenile' time='1000000' />", saved);
	}

	/// <summary>
	/// Each F12 press writes the next numbered file, so two presses give screenshot1 and
	/// screenshot2.
	/// </summary>
	[Fact]
	public void F12SavesAScreenshot() {
		cHost.start("MainMenu");
		run("wait 0.1", "key F12", "wait 0.1", "key F12");
		Assert.True(File.Exists(Path.Combine(m_dataPath, "screenshot1.png")));
		Assert.True(File.Exists(Path.Combine(m_dataPath, "screenshot2.png")));
	}

	/// <summary>
	/// The same button at (560, 330) opens the options window, with shade and camera blur, and a
	/// second click closes both.
	/// </summary>
	[Fact]
	public void WindowButtonOpensClosesAndTogglesItsWindowsWithTheBlur() {
		cHost.start("MainMenu");
		string screen = run("wait 0.1", "click 560 330", "show");
		Assert.Contains("OptionsWindow animator Open", screen);
		Assert.Contains("OptionsShade", screen);
		Assert.Contains("Camera blur on", screen);

		screen = run("click 560 330", "show");
		Assert.Contains("OptionsWindow animator Close", screen);
		Assert.DoesNotContain("OptionsShade", screen);
		Assert.Contains("Camera blur off", screen);
	}

	/// <summary>
	/// The banner sits at y 20, is at -70 by 3.6 s and is back at 20 by 7.6 s. Sending onBanner
	/// prints the link it opens.
	/// </summary>
	[Fact]
	public void BannersMoveChangeTheirTextAndOpenTheirLinks() {
		cHost.start("MainMenu");
		run("wait 0.1");
		Assert.Equal(20, find("Banner").transform.localPosition.y);
		run("wait 3.5");
		Assert.Equal(-70, find("Banner").transform.localPosition.y);
		run("wait 4");
		Assert.Equal(20, find("Banner").transform.localPosition.y);
		Assert.Contains("OpenURL: www.portal.example", run("send Banner onBanner"));

		// After 300 s at the table the second banner's animator plays Open with a non-empty label,
		// and clicking it opens its link and plays Close.
		game("juvenile");
		run("wait 300");
		Assert.Equal("Open", find("Banner2/Add").GetComponent<Animator>().m_state);
		Assert.NotEqual(string.Empty, text("Banner2/Add/Button/Label"));
		Assert.Contains("OpenURL: www.hub.example/stats/ingame/cards/lucky-pyramid-solitaire", run("send Banner2 onClick"));
		Assert.Equal("Close", find("Banner2/Add").GetComponent<Animator>().m_state);
	}
}
