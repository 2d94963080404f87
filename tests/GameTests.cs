/*
 * Runs xunit checks against the live game: some call Game directly to test history, undo, draw
 * counting and save/load, while most pass host command lines to Do and check the returned screen
 * text or PlayerPrefs afterwards. Continue, Do, Level and Log come from the Play base class.
 * Game.instance is a singleton, so every test here acts on that one shared object.
 */
using checker;
using UnityEngine;
using Xunit;

// The rules and branches the jobs rest on, in the running game.
public class GameTests : Play {
	/// <summary>
	/// Sets up a player against the AI; playerBlack gives the player colour 1 and the AI colour 2,
	/// or the reverse.
	/// </summary>
	static Game NewGame(bool playerBlack) {
		Game game = Game.instance;
		game.NewGameBoard(new Game.PlayerData(Game.PlayerType.PLAYER, "P", playerBlack ? 1 : 2, null),
			new Game.PlayerData(Game.PlayerType.AI, "A", playerBlack ? 2 : 1, null));
		return game;
	}

	// ---- Game's history, undo and save/load ----

	[Fact]
	public void History_UndoAgainstTheAIGoesBackToThePlayersTurn() {
		Game game = NewGame(true);
		Board start = game.current_board;
		game.NextTurn(start.GetAllMove()[0].board);
		game.NextTurn(game.current_board.GetAllMove()[0].board);
		Assert.True(game.CanUndo());
		// After the player's move and the AI's reply, one undo takes back both, so the board is
		// the very starting object and the history is empty.
		game.Undo();
		Assert.Same(start, game.current_board);
		Assert.Empty(game.GetHistory());
		Assert.False(game.CanUndo());
	}

	[Fact]
	public void History_NoUndoOfTheAIsOpeningWhenThePlayerIsWhite() {
		Game game = NewGame(false);
		// With the player as white the AI moves first, and its opening alone can't be undone; once
		// the player has also moved, undo becomes possible.
		game.NextTurn(game.current_board.GetAllMove()[0].board);
		Assert.False(game.CanUndo());
		game.NextTurn(game.current_board.GetAllMove()[0].board);
		Assert.True(game.CanUndo());
	}

	[Fact]
	public void History_KingMovesCountTowardsTheDrawAndUndoRestoresTheCount() {
		Game game = NewGame(true);
		game._DrawCount = 5;
		// A move passed with true raises the draw count (5 to 6), one passed with false resets it
		// to 0, and undo brings back the 5, so the count travels with the history.
		game.NextTurn(game.current_board.GetAllMove()[0].board, true);
		Assert.Equal(6, game._DrawCount);
		game.NextTurn(game.current_board.GetAllMove()[0].board, false);
		Assert.Equal(0, game._DrawCount);
		game.Undo();
		Assert.Equal(5, game._DrawCount);
	}

	[Fact]
	public void SaveAndLoad_RoundTripThroughPlayerPrefs() {
		Game game = NewGame(false);
		game.NextTurn(game.current_board.GetAllMove()[0].board, true);
		game._P1Time = 12.5f;
		string board = game.current_board.Save();
		PlayerPrefs.SetInt(Const.AI_LEVEL, 3);
		game.SaveGame(Const.SAVE_GAME_AI);
		game.NewGameBoard(game._P1, game._P2);
		// Loading restores the board text, the one history entry, the draw count of 1 from the
		// single counted move, the clock, the player's colour and AI level 3, named "Skilled"; the
		// save key is gone afterwards.
		game.LoadGame(Const.SAVE_GAME_AI, "Menu");
		Assert.Equal(board, game.current_board.Save());
		Assert.Single(game.GetHistory());
		Assert.Equal(1, game._DrawCount);
		Assert.Equal(12.5f, game._P1Time);
		Assert.False(game.IsPlayerPlayBlack());
		Assert.Equal("Skilled", game._P2._Name);
		Assert.Same(game._AILV[3], game._SelectedAI);
		Assert.False(PlayerPrefs.HasKey(Const.SAVE_GAME_AI));
		// Runs frames until the game is idle again after the load.
		Program.Settle();
	}

	// ---- the draw rules and the game's end ----

	[Fact]
	public void Draw_OneKingEach() {
		Continue("10W 46w 53B", 'B', ai: false);
		// Black's capture leaves one king on each side, which ends the game as a draw.
		Assert.Contains("EndgameText: Draw", Do("click tile53", "click tile39"));
	}

	[Fact]
	public void Draw_NotWhileTheLastKingsCanCapture() {
		Continue("44W 62B", 'B', ai: false);
		string screen = Do("click tile62", "click tile53");
		// After black's first move both sides still have a king and no end popup shows; white then
		// captures the last black piece and wins.
		Assert.DoesNotContain("popups: CanvasEndgame", screen);
		Assert.Contains("EndgameText: White Wins", Do("click tile44", "click tile62"));
	}

	[Fact]
	public void End_BlackWinsAgainstAFriend() {
		Continue("46w 53b", 'B', ai: false);
		Assert.Contains("EndgameText: Black Wins", Do("click tile53", "click tile39"));
	}

	// ---- moves on the board ----

	[Fact]
	public void MultiJump_ThePlayerJumpsStepByStep() {
		// The first jump's landing tile is lit as a step; clicking it lights the next landing tile
		// as the destination.
		Assert.Contains("highlighted: 28 Step", Continue("46b 37w 21w 1w", 'B'));
		Assert.Contains("14 Destination", Do("click tile28"));
		Do("click tile14");
		Assert.Equal(Board.EMPTY, Board.GetTile(37) | Board.GetTile(21));
		// Both jumped white pieces are gone, and after the AI's reply it is black's turn again.
		Assert.Equal(Board.BLACK, Board.GetColor());
	}

	[Fact]
	public void MultiJump_TheAIJumpsTwiceThenThePlayerMoves() {
		string screen = Continue("1w 10w 19b 37b 60b 62b", 'W');
		Assert.Equal(Board.WHITE, Board.GetTile(46));
		// The AI's two jumps end on tile 46, and the player's next movable pieces are lit as
		// sources.
		Assert.Contains("60 Source, 62 Source", screen);
	}

	[Fact]
	public void King_MadeOnTheFarRow() {
		Continue("10b 30w", 'B');
		Do("click tile10", "click tile1");
		Assert.Equal(Board.BLACK_KING, Board.GetTile(1));
		Assert.Equal(Board.BLACK, Board.GetColor());
	}

	// ---- undo's cost when undo isn't free ----

	[Fact]
	public void UndoCost_TakesTwoPointsWhenUndoIsNotFree() {
		PlayerPrefs.SetInt(Const.POINT, 5);
		Do("click ButtonSingle", "click ButtonPlay", "click tile40", "click tile33");
		Game.instance._UndoFree = 1;
		// With _UndoFree set to 1, as the test's name has it, undo costs points: 5 becomes 3 and
		// both moves are taken back.
		Do("click UndoButton");
		Assert.Equal(3, PlayerPrefs.GetInt(Const.POINT));
		Assert.Empty(Game.instance.GetHistory());
	}

	[Fact]
	public void UndoCost_NoUndoWithoutThePoints() {
		PlayerPrefs.SetInt(Const.POINT, 1);
		Do("click ButtonSingle", "click ButtonPlay", "click tile40", "click tile33");
		Game.instance._UndoFree = 1;
		Do("click UndoButton");
		// With only 1 point the undo does nothing: the points stay and both moves remain in the
		// history.
		Assert.Equal(1, PlayerPrefs.GetInt(Const.POINT));
		Assert.Equal(2, Game.instance.GetHistory().Count);
	}

	// ---- the theme purchase flow ----

	[Fact]
	public void Purchase_MarksAThemeWithinTheOwnedString() {
		// The owned string holds one character per theme; buying theme 2 turns "1000" into "1010"
		// and selects it.
		PlayerPrefs.SetString(Const.MAK_OWN, "1000");
		Do("click ButtonTheme", "click ThemeItem(Clone)#2", "click ButtonBuy");
		Assert.Equal("1010", PlayerPrefs.GetString(Const.MAK_OWN));
		Assert.Equal(2, PlayerPrefs.GetInt(Const.MAK_THEME));
	}

	[Fact]
	public void Purchase_AnOwnedThemeIsChosenWithoutBuying() {
		PlayerPrefs.SetString(Const.MAK_OWN, "1001");
		// Theme 3 is already marked in "1001", so clicking it selects it with no confirm popup and
		// switches the pieces to its sprites.
		string screen = Do("click ButtonTheme", "click ThemeItem(Clone)#3");
		Assert.DoesNotContain("CanvasConfirmBuyMak", screen);
		Assert.Equal(3, PlayerPrefs.GetInt(Const.MAK_THEME));
		Assert.Contains("pieces: _ui/_mak/gold/black", screen);
	}

	[Fact]
	public void Purchase_CancelKeepsTheTheme() {
		Do("click ButtonTheme", "click ThemeItem(Clone)#1", "click ButtonCancelBuy");
		// Reading with the default "1" shows that cancelling wrote no owned string at all.
		Assert.Equal("1", PlayerPrefs.GetString(Const.MAK_OWN, "1"));
		Assert.Equal(0, PlayerPrefs.GetInt(Const.MAK_THEME));
	}

	// ---- menu and popup branches ----

	[Fact]
	public void Continue_DeclinedStartsAnewFromTheAIOptions() {
		Continue("46w 53b", 'B');
		Do("focus off");
		Level("Menu");
		// Declining the saved game deletes it and opens the AI options panel; two Escape presses
		// then reach the exit popup.
		string screen = Do("click ButtonSingle", "click ButtonNewGame");
		Assert.Contains("panels: PanelAI", screen);
		Assert.False(PlayerPrefs.HasKey(Const.SAVE_GAME_AI));
		Assert.Contains("popups: CanvasExit", Do("key Escape", "key Escape"));
	}

	[Fact]
	public void BackKey_ClosesTheContinuePopup() {
		Continue("46w 53b", 'B');
		Do("focus off");
		Level("Menu");
		// A saved game makes the single-player button open the continue popup, which Escape
		// closes.
		Assert.Contains("popups: CanvasContinue", Do("click ButtonSingle"));
		Assert.DoesNotContain("popups:", Do("key Escape"));
	}

	[Fact]
	public void RateUs_NeverAsksAgainAndOffersTheEmail() {
		PlayerPrefs.SetInt(Const.ENDGAMES, 2);
		Continue("46w 53b", 'B');
		// ButtonNever stores 0 under RATEUS and sends the support e-mail; the next game's end then
		// shows no rate-us popup.
		Do("click tile53", "click tile39", "click ButtonNever");
		Assert.Equal(0, PlayerPrefs.GetInt(Const.RATEUS, 1));
		Assert.Contains("device: e-mail to support@checkers.example", Log.ToString());
		Continue("46w 53b", 'B');
		Assert.DoesNotContain("CanvasRateUs", Do("click tile53", "click tile39"));
	}

	[Fact]
	public void Tutorial_BackKeyClosesTheTip() {
		Do("click ButtonSingle", "click ButtonPlay", "click MenuButton", "click ButtonRestart", "click TutorialButton");
		Assert.DoesNotContain("TxtTip", Do("key Escape"));
	}

	[Fact]
	public void TV_ControlTutorialPagesThenBackToTheBoard() {
		Level("MenuLandscape");
		Do("click ButtonSingle", "submit ButtonPlay");
		// Each Submit turns a page of the control tutorial; after the last page it closes and the
		// selection is back on the board at tile40.
		Assert.Contains("Page0: Move the joystick", Do("click ControlsButton"));
		Assert.Contains("Page1: Press A", Do("button Submit"));
		Assert.Contains("Page2: Press B", Do("wait 1", "button Submit"));
		string screen = Do("wait 1", "button Submit");
		Assert.DoesNotContain("CanvasTutorial", screen);
		Assert.Contains("selected: tile40", screen);
	}

	[Fact]
	public void TV_SettingsSwitchWithLeftAndRight() {
		Level("MenuLandscape");
		Do("click ButtonSingle", "submit ButtonPlay", "click MenuButton", "select ToggleNumber");
		// RightArrow on the selected ToggleNumber hides the tile numbers and stores 0 under
		// SHOW_NUMBER.
		Assert.Contains("numbers: hidden", Do("key RightArrow"));
		Assert.Equal(0, PlayerPrefs.GetInt(Const.SHOW_NUMBER, 1));
	}
}
