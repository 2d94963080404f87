/*
 * Plays the game through the shared Play harness as a player would: each test sends text commands
 * such as click, key, button and wait through Do, then checks the screen text that comes back, the
 * board in Game.instance and the saved PlayerPrefs. Positions from the middle of a game come from
 * Continue, so those tests also depend on the menu's continue flow. Two tests instead start the
 * example as a separate process with RunExample, because they need their own prefs file or
 * environment. Before each test the Play constructor resets prefs and shared game fields, and its
 * Dispose fails any test whose log shows an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using checker;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of the game, played through the example as a player would.
public class JobTests : Play {
	[Fact]
	public void Start_ShowsTheMenuWithMusicAndTheSavedTheme() {
		// The prefs JSON is written to a new file before the process starts, so the menu is
		// expected to show the saved theme index 2 as the marble piece sprites.
		string output = RunExample("screen", "{\"ints\":{\"MakTheme\":2},\"strings\":{}}");
		Assert.StartsWith("== Menu ==", output);
		Assert.Contains("ButtonSingle: Play vs AI", output);
		Assert.Contains("pieces: _ui/_mak/marble/black", output);
		Assert.Contains("music: _sound/background", output);
		// Run returns null when a command succeeds, so non-null text here shows these inputs are
		// refused: the first two get usage text starting "commands:" and a missing object gets "no
		// object".
		Assert.StartsWith("commands:", Program.Run("wait a moment"));
		Assert.StartsWith("commands:", Program.Run("axis Horizontal"));
		Assert.StartsWith("no object", Program.Run("click ThemeItem(Clone)#first"));
	}

	[Fact]
	public void ChooseAILevelAndColour_SavedAndShown() {
		// Reopening the AI panel after going back checks that the level and colour chosen before
		// it were kept; the prefs below are expected to hold level 4 and 1 for white.
		Do("click ButtonSingle", "click AI4", "click ToggleWhite", "click ButtonBackAI");
		string screen = Do("click ButtonSingle");
		Assert.Contains("TxtAI: Expert", screen);
		Assert.Contains("ToggleBlack off, ToggleWhite on", screen);
		Assert.Equal(4, PlayerPrefs.GetInt(Const.AI_LEVEL));
		Assert.Equal(1, PlayerPrefs.GetInt(Const.CHECKER));
		GameObject single = null;
		// Engine.Build adds a snapping scroll view whose prefs name has no saved value, and after
		// Settle it is expected to rest at horizontal position 0.
		Engine.Build(() => {
			single = new GameObject("ScrollOne");
			single.AddComponent<ScrollRect>();
			single.AddComponent<ScrollRectSnap>()._PlayerPrefsname = "ScrollOne";
		});
		Program.Settle();
		Assert.Equal(0f, single.GetComponent<ScrollRect>().horizontalNormalizedPosition);
	}

	[Fact]
	public void PlayAgainstTheAI_PieceMovesAndTheAIAnswers() {
		// The player moves first as black, and only the four men that can move (40, 42, 44, 46)
		// are marked as sources.
		Assert.Contains("highlighted: 40 Source, 42 Source, 44 Source, 46 Source", Do("click ButtonSingle", "click ButtonPlay"));
		Assert.Contains("highlighted: 33 Destination, 40 Source", Do("click tile40"));
		Do("click tile33");
		Assert.Equal(Board.BLACK, Board.GetTile(33));
		// The history count of 2 is the player's move plus the AI's reply, which is why the turn
		// is back to black.
		Assert.Equal(2, Game.instance.GetHistory().Count);
		Assert.Equal(Board.BLACK, Board.GetColor());
	}

	[Fact]
	public void TwoPlayers_TurnsAlternateUntilWhiteWins() {
		// Two-player mode alternates turns. Continue then sets up white at 19 and black at 28 with
		// white to move, so the jump 19 over 28 to 37 takes black's last piece.
		Do("click ButtonTwo", "click tile40");
		Assert.Contains("turn: WHITE", Do("click tile33"));
		Assert.Contains("turn: BLACK", Do("click tile17", "click tile24"));
		Continue("19w 28b", 'W', ai: false);
		Assert.Contains("EndgameText: White Wins", Do("click tile19", "click tile37"));
	}

	[Fact]
	public void Draw_AfterThe32ndKingMoveWithCountDown() {
		// The draw counter is preset to 30, so the status warns of 2 turns left and the counter is
		// expected to read 32 after the next king move ends the game.
		string screen = Continue("10W 17W 53B", 'B', drawCount: 30);
		Assert.Contains("TxtTurnStatus: Kings move any distance in 2 turns then the game is drawn", screen);
		screen = Do("click tile53", "click tile44");
		Assert.Contains("EndgameText: Draw", screen);
		Assert.Equal(32, Game.instance._DrawCount);
	}

	[Fact]
	public void Undo_TakesBackTheMoveAndTheAIAnswer() {
		// One Undo after the player's move and the AI's reply must restore the opening board and
		// empty the history, so both moves are taken back.
		Do("click ButtonSingle", "click ButtonPlay", "click tile40", "click tile33", "click UndoButton");
		Assert.Equal(new Board().Save(), Board.Save());
		Assert.Empty(Game.instance.GetHistory());
	}

	[Fact]
	public void Hint_HighlightsASuggestedMove() {
		// Black must capture white's man at 46, either 53 to 39 or 55 to 37, and the pattern
		// accepts the hint for either capture.
		Continue("46w 53b 55b", 'B');
		string screen = Do("click HintButton");
		Assert.Matches("highlighted: .*39 HintDestination.*53 HintSource|highlighted: .*37 HintDestination.*55 HintSource", screen);
		Level("Menu");
		// In two-player mode the hint must still offer a source after both sides have moved.
		Do("click ButtonTwo", "click HintButton", "click tile40", "click tile33", "click tile17", "click tile24");
		Assert.Contains("HintSource", Do("click HintButton"));
	}

	[Fact]
	public void LeaveAndContinue_TheGameComesBackFromTheMenu() {
		// Losing focus saves the game, so the menu offers CanvasContinue. Resuming must give back
		// the same board, and the AI save key is expected to be gone once it is loaded.
		Do("click ButtonSingle", "click ButtonPlay", "click tile40", "click tile33", "focus off");
		string left = Board.Save();
		Level("Menu");
		Assert.Contains("popups: CanvasContinue", Do("click ButtonSingle"));
		Assert.Contains("== Game ==", Do("click ButtonContinue"));
		Assert.Equal(left, Board.Save());
		Assert.False(PlayerPrefs.HasKey(Const.SAVE_GAME_AI));
	}

	[Fact]
	public void EndPopup_NewGameSwapsColoursAndExitGoesToTheMenu() {
		// Black's 53 jumping 46 to 39 takes white's only piece, so the player wins. New Game then
		// hands the player the other colour.
		Continue("46w 53b", 'B');
		Assert.Contains("EndgameText: You Win", Do("click tile53", "click tile39"));
		Do("click ButtonNewGame");
		Assert.False(Game.instance.IsPlayerPlayBlack());
		Assert.Equal(Board.WHITE, Board.GetColor());
		// In this saved position White's man at 28 can take the last black piece at 37, which ends
		// with You Lose.
		Assert.Contains("EndgameText: You Lose", Continue("28w 37b", 'W'));
		Assert.Contains("== Menu ==", Do("click ButtonExit"));
	}

	[Fact]
	public void Settings_AreSavedAndApplied() {
		Do("click ButtonSingle", "click ButtonPlay", "click MenuButton", "click ToggleMusic", "click ToggleNumber", "click ToggleVibration");
		// Only the log written after this point is searched, so the vibration check sees just the
		// move played with the new settings.
		int before = Log.ToString().Length;
		string screen = Do("click ButtonResume", "click tile40", "click tile33");
		Assert.Contains("music: _sound/play (muted)", screen);
		Assert.Contains("numbers: hidden", screen);
		Assert.DoesNotContain("device: vibrate", Log.ToString().Substring(before));
		// Each get defaults to 1, so a sum of 0 needs all three keys saved and each set to 0.
		Assert.Equal(0, PlayerPrefs.GetInt(Const.MUSIC, 1) + PlayerPrefs.GetInt(Const.SHOW_NUMBER, 1) + PlayerPrefs.GetInt(Const.VIBRATION, 1));
	}

	[Fact]
	public void Themes_BuyAThemeAndPlayWithIt() {
		string screen = Do("click ButtonTheme");
		Assert.Contains("Name: Marble\n  Price: 200", screen);
		// Shop item #2 is expected to be Marble at price 200; after buying it, the ownership pref
		// must read 1010 and new games must use the marble pieces.
		Assert.Contains("TxtBuyName: Marble", Do("click ThemeItem(Clone)#2"));
		Do("click ButtonBuy");
		Assert.Equal("1010", PlayerPrefs.GetString(Const.MAK_OWN));
		Assert.Contains("pieces: _ui/_mak/marble/black", Do("click ButtonCloseTheme", "click ButtonSingle", "click ButtonPlay"));
	}

	[Fact]
	public void RateUs_AfterThreeGames_ThenRateAndMoreFromTheMenu() {
		// ENDGAMES is preset to 2, so this win is the third finished game and opens CanvasRateUs
		// with the endgame popup. The check only needs the screen from after the capture, which is
		// the later half of the joined text.
		PlayerPrefs.SetInt(Const.ENDGAMES, 2);
		Assert.Contains("popups: CanvasEndgame, CanvasRateUs", Continue("46w 53b", 'B') + Do("click tile53", "click tile39"));
		// Later, Exit and the More and RateUs buttons are pressed in order. Afterwards the
		// ended-games counter must be reset to 0, and the log must show the store page, the
		// publisher search and the share text opened on the device.
		Do("click ButtonLater", "click ButtonExit", "click ButtonMore", "click ButtonRateUs", "click ButtonRate", "click ButtonMoreGames", "click ButtonInvite");
		Assert.Equal(0, PlayerPrefs.GetInt(Const.ENDGAMES));
		Assert.Contains("device: open market://details?id=com.example.checkers", Log.ToString());
		Assert.Contains("device: open market://search?q=pub:ExampleStudio", Log.ToString());
		Assert.Contains("device: share \"Do you like checkers?\"", Log.ToString());
	}

	[Fact]
	public void SignIn_ShowsThePlayersNameAndPictureAndAchievements() {
		// A small PNG from the embedded data is written to a temp file and passed to the game as a
		// file URI together with a player name through environment variables.
		string picture = Path.Combine(Path.GetTempPath(), "checkers-player.png");
		File.WriteAllBytes(picture, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAADCAIAAAA7ljmRAAAAEklEQVR4nGP4z8AARAwMDAwMACjAA/0u1aG3AAAAAElFTkSuQmCC"));
		Environment.SetEnvironmentVariable("CHECKERS_PLAYER_NAME", "Somchai");
		Environment.SetEnvironmentVariable("CHECKERS_PLAYER_PICTURE", new Uri(picture).AbsoluteUri);
		// The variables are cleared in finally so later tests do not see them. The assertions
		// after the block still expect the name and picture, so the sign-in through the
		// achievements button must already have read them.
		try {
			Do("click ButtonMore", "click ButtonAchievement", "click ButtonAchievement", "click ButtonBackMore");
		} finally {
			Environment.SetEnvironmentVariable("CHECKERS_PLAYER_NAME", null);
			Environment.SetEnvironmentVariable("CHECKERS_PLAYER_PICTURE", null);
		}
		Assert.Contains("device: achievements of Somchai", Log.ToString());
		string screen = Do("click ButtonSingle", "click ButtonPlay");
		Assert.Contains("P1Name: Somchai", screen);
		Assert.Contains("P1 picture: sprite 4x3", screen);
	}

	[Fact]
	public void BackKey_ExitPopupThenQuit() {
		// Escape first leaves the rate popup for the menu panel, the next opens the exit popup and
		// a third closes it. Quitting then needs Escape and Yes.
		Assert.Contains("panels: PanelMenu", Do("click ButtonMore", "click ButtonRateUs", "click ButtonRate", "key Escape"));
		Assert.Contains("popups: CanvasExit", Do("key Escape"));
		Assert.DoesNotContain("popups:", Do("key Escape"));
		Do("key Escape", "click ButtonExitYes");
		Assert.True(Engine.quitRequested);
		// quitRequested is reset because Engine is shared by every test in the collection.
		Engine.quitRequested = false;
	}

	[Fact]
	public void News_NoticeFromTheServerAtTheFirstMenu() {
		// The news servers, over TLS behind a local proxy, with a certificate that only this run trusts.
		using RSA key = RSA.Create(2048);
		// Both news hosts are put in the certificate's alternative names, and it is valid from one
		// day before to one day after now. Its PEM file is passed as SSL_CERT_FILE so the child
		// process accepts the proxy's TLS.
		CertificateRequest request = new CertificateRequest("CN=checkers news", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
		SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
		names.AddDnsName("checkers-game.example");
		names.AddDnsName("cdn.example");
		request.CertificateExtensions.Add(names.Build());
		using X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
		string trusted = Path.Combine(Path.GetTempPath(), "checkers-news-" + Guid.NewGuid() + ".pem");
		File.WriteAllText(trusted, certificate.ExportCertificatePem());
		// Port 0 lets the system choose a free loopback port, which is then handed to the child as
		// HTTP_PROXY.
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		// The proxy reads each CONNECT line, keeps the host from its host:port target and answers
		// 200. It then runs TLS on the same stream, reads the inner request path and serves the
		// version file, the notice for version 7 or a 404.
		new Thread(() => {
			while (true) {
				try {
					using TcpClient client = server.AcceptTcpClient();
					using NetworkStream net = client.GetStream();
					string host = RequestLine(net).Split(' ')[1].Split(':')[0];
					net.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
					using SslStream tls = new SslStream(net);
					tls.AuthenticateAsServer(certificate);
					string url = "https://" + host + RequestLine(tls).Split(' ')[1];
					string body = url == "https://checkers-game.example/news/version.json" ? "{\"portrait\":{\"android\":\"7\"},\"landscape\":{\"android\":\"7\"}}"
						: url == "https://cdn.example/checkers/news/7/notice" ? "Gold checkers are here" : null;
					// Content-Length uses the string length, which equals the byte count because
					// the body is ASCII. Connection: close means every request arrives on a new
					// connection.
					tls.Write(Encoding.ASCII.GetBytes((body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\nContent-Length: " + (body ?? "").Length + "\r\nConnection: close\r\n\r\n" + body));
				} catch (SocketException) {
					return;
				} catch (Exception) {
				}
			}
		}).Start();
		try {
			// With no prefs the child starts from an empty prefs file, so this is its first menu.
			// The notice is expected on screen with ButtonSingle selected.
			string output = RunExample("click Button", null, "HTTP_PROXY", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port, "SSL_CERT_FILE", trusted);
			Assert.Contains("News: Gold checkers are here", output);
			Assert.Contains("selected: ButtonSingle", output);
		} finally {
			server.Stop();
		}
	}

	// The first line of a request, read up to the blank line that ends its head.
	static string RequestLine(Stream stream) {
		StringBuilder head = new StringBuilder();
		int next;
		// Bytes are read one at a time so nothing past the request head is taken from the stream.
		// This matters after CONNECT, where the TLS handshake follows on the same stream. The loop
		// also stops if the stream ends first.
		while (!head.ToString().EndsWith("\r\n\r\n") && (next = stream.ReadByte()) >= 0) {
			head.Append((char)next);
		}
		// Everything before the first carriage return is returned. With no bytes read that is an
		// empty string.
		return head.ToString().Split('\r')[0];
	}

	[Fact]
	public void Tutorials_TipForTheStateFromTheTutorialButton() {
		// Restarting from the in-game menu brings back the opening position, for which the
		// tutorial tip names black as the first to move.
		Do("click ButtonSingle", "click ButtonPlay", "click MenuButton", "click ButtonRestart");
		Assert.Contains("TxtTip: Black moves first.", Do("click TutorialButton"));
		Assert.DoesNotContain("TxtTip", Do("click ButtonCloseTip"));
	}

	[Fact]
	public void TV_JoystickSelectsAndMovesAPieceAndCancels() {
		// The landscape level runs at 1920x1080, where the joystick cursor starts on tile40.
		Level("MenuLandscape");
		Assert.Contains("tv highlight: tile40", Do("click ButtonSingle", "submit ButtonPlay"));
		// Submit selects the cursor's piece and moves the cursor to its destination 33. Cancel
		// drops the selection and puts the cursor back on tile40.
		Assert.Contains("tv highlight: tile33", Do("button Submit"));
		Assert.Contains("selected: tile40", Do("click CancelButton"));
		// Two submits select 40 again and then confirm the move to 33.
		Do("button Submit", "button Submit");
		Assert.Equal(Board.BLACK, Board.GetTile(33));
	}

	[Fact]
	public void TV_TwoJoysticksTakeTurnsWithTheirOwnButtons() {
		Level("MenuLandscape");
		// Each player's joystick has its own submit button, and the camera's x is expected at
		// -3.38 while P1's button is active and at 3.38 for P2.
		Do("click ButtonTwo", "key Joystick1Button0");
		Assert.Contains("joystick: SubmitP1, camera x -3.38", Do("key Joystick2Button0"));
		Assert.Contains("selected: tile40", Do("button SubmitP2"));
		// After black's move with SubmitP1, the turn passes to white and control to SubmitP2.
		Assert.Contains("joystick: SubmitP2, camera x 3.38", Do("button SubmitP1", "button SubmitP1"));
		Assert.Equal(Board.WHITE, Board.GetColor());
	}

	[Fact]
	public void PlayerPanels_NamesClocksAndTurn() {
		Do("click ButtonTwo");
		// After two seconds only P1's clock, the side to move, has run. The turn marker is shown
		// only on the panel of the player to move.
		string screen = Do("wait 2");
		Assert.Contains("P1Name: Player 1", screen);
		Assert.Contains("P2Name: Player 2", screen);
		Assert.DoesNotContain("P1Time: 00:00", screen);
		Assert.Contains("P2Time: 00:00", screen);
		Assert.Contains("P1Turn: to move", screen);
		screen = Do("click tile40", "click tile33");
		Assert.Contains("P2Turn: to move", screen);
		Assert.DoesNotContain("P1Turn", screen);
	}

	[Fact]
	public void Points_ShownInTheShop() {
		PlayerPrefs.SetInt(Const.POINT, 1234);
		// 1234 points are expected with a thousands separator.
		Assert.Contains("TxtPoints: 1,234", Do("click ButtonTheme"));
	}
}
