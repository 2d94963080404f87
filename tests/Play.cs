/*
 * Holds the harness every game test runs on. Started is built once for the "game" collection: it
 * points PlayerPrefs at a new temp file and starts the program in this process, so all classes in
 * the collection share one running game and xUnit runs them one at a time. Each Play test first
 * resets prefs and the fields of Game.instance, sends Debug output to its own Log and loads the
 * portrait menu, and Dispose then checks that log. Tests drive the game through text commands and
 * read back the screen, or run the example as its own process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The program started once, as `dotnet run --project example` starts it; tests play on from its menu.
public class Started {
	public readonly string FirstScreen;

	public Started() {
		// The variable is set before DeleteAll and Start, so the prefs in this run go to a new
		// file.
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "checkers-test-" + Guid.NewGuid() + ".json"));
		PlayerPrefs.DeleteAll();
		Program.Start();
		FirstScreen = Program.Screen();
	}
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<Started> {
}

[Collection("game")]
public abstract class Play : IDisposable {
	protected readonly StringWriter Log = new StringWriter();

	// Each test begins at the phone menu, with no settings saved.
	protected Play() {
		// Each test gets a new writer, so Log and the Dispose check only see that test's output.
		UnityEngine.Debug.Output = Log;
		PlayerPrefs.DeleteAll();
		// After clearing prefs the AI level is set to 0 explicitly; only tests that choose a level
		// change it.
		PlayerPrefs.SetInt(Const.AI_LEVEL, 0);
		// Game.instance lives for the whole collection, so fields a test can change are put back
		// here, and the social player is set to null.
		Game.instance._P1NameGS = string.Empty;
		Game.instance._P1ImgGS = null;
		Game.instance._UseTwoControl = false;
		Game.instance._TutorialState = Const.TUT_NONE;
		Game.instance._UndoFree = 0;
		Game.instance._IsTimePaused = false;
		dml.GameSocial._Player = null;
		Level("Menu");
	}

	public void Dispose() {
		// A logged "exception:" fails the test even when all its assertions passed.
		Assert.DoesNotContain("exception:", Log.ToString());
	}

	protected static void Level(string name) {
		bool tv = name.Contains("Landscape");
		// Any name containing "Landscape" gets a 1920x1080 screen and all others 720x1280. Settle
		// runs after loading so the screen is ready before the next command.
		UnityEngine.Screen.width = tv ? 1920 : 720;
		UnityEngine.Screen.height = tv ? 1080 : 1280;
		Engine.LoadLevel(name);
		Program.Settle();
	}

	/// <summary>Runs the example's commands; returns the screen after the last.</summary>
	protected static string Do(params string[] commands) {
		foreach (string command in commands) {
			// Any reply text means the command failed, so a mistyped command stops the test at
			// once.
			Assert.Null(Program.Run(command));
		}
		return Program.Screen();
	}

	protected static checker.Board Board { get { return Game.instance.current_board; } }

	/// <summary>Saves a game left at a position ("46w 53B": cell and piece, B/W kings) and continues it from the menu.</summary>
	protected static string Continue(string pieces, char turn, bool ai = true, int drawCount = 0) {
		// All 64 cells start blank. In each token the last character is the piece and the rest is
		// the cell, so "53b" puts 'b' at cell 53. The board is stored as the cells followed by
		// "|turn|".
		char[] cells = new string(' ', 64).ToCharArray();
		foreach (string piece in pieces.Split(' ')) {
			cells[int.Parse(piece.Substring(0, piece.Length - 1))] = piece[piece.Length - 1];
		}
		string board = new string(cells) + "|" + turn + "|";
		Dictionary<string, object> entry = new Dictionary<string, object> { { "board", board }, { "draw_count", 0 }, { "last_move", 0 }, { "eat_count", 0 } };
		Dictionary<string, object> save = new Dictionary<string, object> {
			{ "p1_color", 1 }, { "p2_type", ai ? 1 : 0 }, { "p1_time", 0 }, { "p2_time", 0 }, { "board", board },
			{ "history", new List<object> { entry } }, { "undo_used", false }, { "cur_draw_count", drawCount },
			{ "cur_last_move", 0 }, { "cur_eat_count", 0 }, { "cur_change_turn", !ai && turn == 'W' },
		};
		// The save goes under the AI or the two-player key. Reloading the menu and pressing the
		// matching mode button and ButtonContinue loads it, and the screen after that is returned.
		PlayerPrefs.SetString(ai ? Const.SAVE_GAME_AI : Const.SAVE_GAME_PLAYER, MiniJSON.Json.Serialize(save));
		Level("Menu");
		return Do(ai ? "click ButtonSingle" : "click ButtonTwo", "click ButtonContinue");
	}

	/// <summary>Starts the example as its own process, feeds it commands and returns all it printed.</summary>
	protected static string RunExample(string commands, string prefs = null, params string[] environment) {
		// Example.dll runs from the test output folder with standard input and output redirected.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "Example.dll") {
			WorkingDirectory = AppContext.BaseDirectory,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
		};
		// Each run gets its own prefs path. The file is only written when prefs are given, so
		// otherwise the game starts without saved prefs.
		string file = Path.Combine(Path.GetTempPath(), "checkers-run-" + Guid.NewGuid() + ".json");
		if (prefs != null) {
			File.WriteAllText(file, prefs);
		}
		start.Environment["PLAYERPREFS_FILE"] = file;
		// Extra variables come as name and value pairs; an unpaired last item is skipped.
		for (int i = 0; i + 1 < environment.Length; i += 2) {
			start.Environment[environment[i]] = environment[i + 1];
		}
		using (Process process = Process.Start(start)) {
			// "quit" is added and input closed so the process ends. Output is read to the end
			// before WaitForExit so a full pipe cannot block the child.
			process.StandardInput.Write(commands + "\nquit\n");
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}
	}
}
