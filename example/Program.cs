// The host's part, which Unity plays for the game: it registers the levels and prefabs
// (Levels.cs), loads the first scene, runs the frames, takes commands on standard input,
// one a line, and prints the screen as text after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program {
	/// <summary>
	/// Simulated seconds per Engine.Step; "wait 1" therefore runs 20 steps.
	/// </summary>
	const float FRAME = 0.05f;
	/// <summary>
	/// Upper bound, in simulated seconds, on how long Settle keeps stepping: 120 / 0.05 = 2400
	/// steps at most.
	/// </summary>
	const float MAX_WAIT = 120f;

	public static int Main(string[] args) {
		// Invariant culture makes float.TryParse in Run accept "0.5" and makes printed floats use
		// a dot, whatever the machine's locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// The variable must be set before Start, because Start asks dml.Native.IsTv, which reads
		// CHECKERS_TV.
		if (args.Contains("--tv")) {
			Environment.SetEnvironmentVariable("CHECKERS_TV", "1");
		}
		Start();
		Console.WriteLine(Screen());
		string line;
		// The loop ends on "quit", at the end of input, or when the game itself has asked to quit.
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			// Each command is echoed before its result so that a transcript pairs every command
			// with the screen or error that follows it.
			Console.WriteLine("> " + line);
			if (line == "quit") {
				break;
			}
			string error = Run(line);
			// A failed command prints only its error; Run returns before Settle, so no frames ran
			// for it.
			Console.WriteLine(error ?? Screen());
		}
		return 0;
	}

	/// <summary>Registers the levels, loads the first scene and runs it until the game waits for input.</summary>
	public static void Start() {
		bool tv = dml.Native.IsTv();
		// A TV gets a 1920x1080 landscape screen, any other device a 720x1280 portrait one.
		UnityEngine.Screen.width = tv ? 1920 : 720;
		UnityEngine.Screen.height = tv ? 1080 : 1280;
		Levels.Register();
		Engine.StartFirstLevel("Loading");
		Settle();
	}

	/// <summary>Carries out one command; returns what went wrong, or null.</summary>
	public static string Run(string line) {
		// At most two parts, so the argument keeps its spaces: "axis Horizontal -1" gives the
		// command "axis" and the argument "Horizontal -1".
		string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		GameObject target = null;
		// The three object commands resolve their target first, so an unknown name fails before
		// anything is sent.
		if (words[0] == "click" || words[0] == "submit" || words[0] == "select") {
			target = Find(arg);
			if (target == null) {
				return "no object '" + arg + "' on the screen";
			}
		}
		switch (words[0]) {
		case "click":
			// A click under a CanvasGroup that doesn't block raycasts is refused, as a real touch
			// would reach nothing there.
			if (Blocked(target)) {
				return arg + " can't be touched now";
			}
			PointerEventData pointer = new PointerEventData(EventSystem.current);
			// Pointer-down goes before click, as a touch does; ExecuteHierarchy walks up from the
			// target to the first object that handles the event, so clicking a button's label
			// still reaches the button.
			ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(target, pointer, (h, d) => h.OnPointerDown((PointerEventData)d));
			ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(target, pointer, (h, d) => h.OnPointerClick((PointerEventData)d));
			break;
		case "select":
			EventSystem.current.SetSelectedGameObject(target);
			break;
		case "submit":
			// The object is selected before the submit event, so handlers see it as the current
			// selection.
			EventSystem.current.SetSelectedGameObject(target);
			ExecuteEvents.Execute<ISubmitHandler>(target, new BaseEventData(EventSystem.current), (h, d) => h.OnSubmit(d));
			break;
		case "key":
			List<KeyCode> keys = new List<KeyCode>();
			// "LeftShift+A" gives two keys pressed together; names match KeyCode
			// case-insensitively, and the first unknown name aborts before any key is pressed.
			foreach (string name in arg.Split('+')) {
				if (!Enum.TryParse(name, true, out KeyCode key)) {
					return "no key '" + name + "'";
				}
				keys.Add(key);
			}
			Input.Press(keys.ToArray());
			break;
		case "button":
			Input.PressButton(arg);
			break;
		case "axis":
			string[] axis = arg.Split(' ');
			// The last word is the value and the first the axis name: "Horizontal -1" sets
			// Horizontal to -1; a value that doesn't parse falls through to the usage text.
			if (!float.TryParse(axis[axis.Length - 1], out float value)) {
				goto default;
			}
			Input.SetAxis(axis[0], value);
			break;
		case "wait":
			if (!float.TryParse(arg, out float seconds)) {
				goto default;
			}
			Frames(seconds);
			break;
		case "focus":
			// Any argument other than "off", an empty one included, gives focus back.
			Engine.Focus(arg != "off");
			break;
		// "screen" changes nothing; it only settles and reprints.
		case "screen":
			break;
		default:
			return "commands: click|submit|select <name or a/b/c path>, key <Key>[+<Key>...], button <name>, axis <name> <value>, wait <seconds>, focus off|on, screen, quit";
		}
		// Every successful command ends with frames run until the game is idle, so the screen
		// printed after it is stable.
		Settle();
		return null;
	}

	// A name, an a/b/c path, or name#n for the n-th (from 0) of the objects on the screen so named.
	static GameObject Find(string name) {
		// The last '#' splits the index off: "ThemeItem(Clone)#2" looks for the third active
		// object named "ThemeItem(Clone)" in SceneObjects order.
		int hash = name.LastIndexOf('#');
		if (hash < 0) {
			return GameObject.Find(name);
		}
		string plain = name.Substring(0, hash);
		// A suffix that isn't a number yields null, which Run reports as "no object".
		if (!int.TryParse(name.Substring(hash + 1), out int n)) {
			return null;
		}
		// An index past the number of matches also yields null.
		return Engine.SceneObjects().Where(go => go.name == plain && go.activeInHierarchy).Skip(n).FirstOrDefault();
	}

	// Off the screen: under a panel swapped away (its Animator's "On" is false).
	static bool Away(GameObject go) {
		for (Transform t = go.transform; t != null; t = t.parent) {
			Animator animator = t.GetComponent<Animator>();
			// Only an object carrying both an Animator and a CanvasGroup counts as a panel; the
			// walk goes up to the root.
			if (animator != null && t.GetComponent<CanvasGroup>() != null && !animator.GetBool("On")) {
				return true;
			}
		}
		return false;
	}

	// A touch reaches nothing under a CanvasGroup that doesn't block raycasts.
	static bool Blocked(GameObject go) {
		for (Transform t = go.transform; t != null; t = t.parent) {
			CanvasGroup group = t.GetComponent<CanvasGroup>();
			if (group != null && !group.blocksRaycasts) {
				return true;
			}
		}
		return false;
	}

	static void Frames(float seconds) {
		// Steps in fixed FRAME increments: 0.12 seconds runs three steps (t = 0, 0.05, 0.10), and
		// zero or negative seconds runs none.
		for (float t = 0f; t < seconds && !Engine.quitRequested; t += FRAME) {
			Engine.Step(FRAME);
		}
	}

	/// <summary>Runs frames until the game waits for input: no coroutine, tween, level load or AI search left.</summary>
	public static void Settle() {
		// One step always runs first, so work the command just started is visible when Busy checks
		// it.
		Engine.Step(FRAME);
		for (float t = 0f; t < MAX_WAIT && Busy(out bool thinking) && !Engine.quitRequested; t += FRAME) {
			if (thinking) {
				// While the AI or hint search runs, each frame also sleeps 50 ms of real time,
				// because the search runs on its own thread in real time; without the pause the
				// 120-second cap on simulated time could run out before the search ends.
				System.Threading.Thread.Sleep((int)(FRAME * 1000));
			}
			Engine.Step(FRAME);
		}
	}

	// What the game still does by itself. The hint search and the AI carousel's glide are private
	// to their scripts, so the host reads those two fields, as a debugger would.
	static bool Busy(out bool thinking) {
		BoardScript board = UnityEngine.Object.FindObjectsOfType<BoardScript>().FirstOrDefault();
		bool hint = board != null && (bool)typeof(BoardScript).GetField("_WaitForHint", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(board);
		// With game time paused, a running search doesn't count as thinking, so Settle neither
		// sleeps nor waits on it.
		thinking = board != null && (board.GetAiThink() || hint) && !Game.instance._IsTimePaused;
		bool scrolling = UnityEngine.Object.FindObjectsOfType<ScrollRectSnap>()
			.Any(s => (bool)typeof(ScrollRectSnap).GetField("_LerpH", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s));
		// The game counts as busy while any iTween component exists, as one stays on its object
		// until the tween ends.
		return thinking || scrolling || Engine.HasPendingWork || UnityEngine.Object.FindObjectsOfType<iTween>().Length > 0;
	}

	/// <summary>The level, the open popups and panels, the visible texts and, on a game level, the board.</summary>
	public static string Screen() {
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("== " + Application.loadedLevelName + " ==");
		// Shown means active in the hierarchy and not under a panel whose Animator has "On" false.
		List<GameObject> shown = Engine.SceneObjects().Where(go => go.activeInHierarchy && !Away(go)).ToList();
		// Popups are Canvas objects that have a parent; a root canvas is not listed.
		string popups = string.Join(", ", shown.Where(go => go.GetComponent<Canvas>() != null && go.transform.parent != null).Select(go => go.name));
		string panels = string.Join(", ", shown.Where(go => go.GetComponent<CanvasGroup>() != null && go.GetComponent<Animator>() != null && go.GetComponent<Animator>().GetBool("On")).Select(go => go.name));
		if (popups.Length > 0) {
			sb.AppendLine("popups: " + popups);
		}
		if (panels.Length > 0) {
			sb.AppendLine("panels: " + panels);
		}
		foreach (GameObject go in shown) {
			Text text = go.GetComponent<Text>();
			// Texts named "Number" are left out here; the board's numbers are reported as one
			// shown/hidden line further down.
			if (text != null && text.text.Length > 0 && go.name != "Number") {
				sb.AppendLine("  " + go.name + ": " + text.text);
			}
		}
		string toggles = string.Join(", ", shown.Where(go => go.GetComponent<Toggle>() != null).Select(go => go.name + (go.GetComponent<Toggle>().isOn ? " on" : " off")));
		if (toggles.Length > 0) {
			sb.AppendLine("toggles: " + toggles);
		}
		// && binds tighter than ||, so this takes CapBlack, or a Pic whose parent is "black", and
		// keeps the first one with a sprite.
		Image piece = shown.Where(go => go.name == "CapBlack" || go.name == "Pic" && go.transform.parent.name == "black")
			.Select(go => go.GetComponent<Image>()).FirstOrDefault(i => i != null && i.sprite != null);
		if (piece != null) {
			sb.AppendLine("pieces: " + piece.sprite.name);
		}
		foreach (PlayerLayout player in shown.Select(go => go.GetComponent<PlayerLayout>()).Where(p => p != null && p._Image.sprite != null)) {
			sb.AppendLine(player.name + " picture: " + player._Image.sprite.name);
		}
		GameObject bgm = GameObject.Find("main_bgm");
		if (bgm != null && bgm.GetComponent<AudioSource>().clip != null) {
			AudioSource music = bgm.GetComponent<AudioSource>();
			sb.AppendLine("music: " + music.clip.name + (music.volume > 0f ? "" : " (muted)"));
		}
		if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null) {
			sb.AppendLine("selected: " + EventSystem.current.currentSelectedGameObject.name);
		}
		BoardScript board = UnityEngine.Object.FindObjectsOfType<BoardScript>().FirstOrDefault();
		if (board != null) {
			sb.Append(Game.instance.current_board.ToString());
			IEnumerable<string> lit = board.transform.Cast<Transform>().Select(t => t.GetComponent<TileScript>())
				.Where(t => t != null && t._SelectFilter.activeSelf)
				.Select(t => t.name.Substring(4) + " " + t._HilightType);
			sb.AppendLine("highlighted: " + string.Join(", ", lit));
			// Only the first tile's Number child is checked, standing for the whole board.
			Transform number = board.transform.childCount > 0 ? board.transform.GetChild(0).Find("Number") : null;
			if (number != null) {
				sb.AppendLine("numbers: " + (number.gameObject.activeSelf ? "shown" : "hidden"));
			}
			SceneGame scene = UnityEngine.Object.FindObjectsOfType<SceneGame>().FirstOrDefault();
			if (scene != null && scene._HilightTV != null && scene._HilightTV.activeSelf) {
				Vector3 at = scene._HilightTV.transform.position;
				// The TV highlight is matched to a tile by exact equality of world x and y.
				Transform tile = board.transform.Cast<Transform>().FirstOrDefault(t => t.position.x == at.x && t.position.y == at.y);
				sb.AppendLine("tv highlight: " + (tile != null ? tile.name : "-"));
			}
			CustomInputModule module = UnityEngine.Object.FindObjectsOfType<CustomInputModule>().FirstOrDefault();
			if (Game.instance._UseTwoControl && module != null && scene._RenderCamera != null) {
				sb.AppendLine("joystick: " + module.submitButton + ", camera x " + scene._RenderCamera.transform.position.x);
			}
			bool blackTurn = Game.instance.current_board.GetColor() == Const.BLACK;
			// The move is the human's in a two-player game, or when the player's side equals the
			// side to move; otherwise " (AI)" is added.
			bool mine = Game.instance.IsPlayWithPlayer() || Game.instance.IsPlayerPlayBlack() == blackTurn;
			sb.AppendLine("turn: " + (blackTurn ? "BLACK" : "WHITE") + (mine ? "" : " (AI)") + (board.GetEndGame() ? ", game over" : ""));
		}
		return sb.ToString();
	}
}
