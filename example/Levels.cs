// The host's part of each level the game loads, and of the prefabs it instantiates: the
// objects and fields the scripts find or dereference, named as the scripts find them, with
// the buttons wired to the scripts' public methods as the Inspector would. Scenes and art
// are not written: sprites and clips are the engine stand-in's blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Levels {
	/// <summary>
	/// Both menu levels share BuildMenu and all three game levels share BuildGame, so the level
	/// name alone picks the layout, through IsTvLevel inside each builder. The prefabs are built at
	/// this call, not on each level load.
	/// </summary>
	public static void Register() {
		Engine.RegisterLevel("Loading", BuildLoading);
		Engine.RegisterLevel("Menu", BuildMenu);
		Engine.RegisterLevel("MenuLandscape", BuildMenu);
		Engine.RegisterLevel("Game", BuildGame);
		Engine.RegisterLevel("GameLandscape", BuildGame);
		Engine.RegisterLevel("GameLandscape2", BuildGame);
		// Engine.Build holds the lifecycle back while RegisterPrefabs runs, so scripts added to
		// the prefabs get no Awake or OnEnable while they are assembled. CreatePrefab also keeps
		// them out of the roots that Build wakes afterwards.
		Engine.Build(RegisterPrefabs);
	}

	static bool IsTvLevel() {
		// Reads the name the level load sets before the builder runs. MenuLandscape and
		// GameLandscape end in "Landscape", but GameLandscape2 does not, hence the second test.
		// Loading, Menu and Game give false.
		return Application.loadedLevelName.EndsWith("Landscape") || Application.loadedLevelName == "GameLandscape2";
	}

	// ---- helpers ----

	static GameObject Make(string name, GameObject parent, params Type[] components) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			// With worldPositionStays false, the child keeps its local position, rotation and
			// scale instead of being adjusted to keep its world placement.
			go.transform.SetParent(parent.transform, false);
		}
		foreach (Type type in components) {
			go.AddComponent(type);
		}
		return go;
	}

	static T Make<T>(string name, GameObject parent) where T : Component {
		// Adds only T and returns that component, so callers reach the new object through its
		// gameObject.
		return Make(name, parent, typeof(T)).GetComponent<T>();
	}

	static Text Label(string name, GameObject parent, string text = "") {
		// The Text goes on a new child called name, not on parent itself. Btn and MakeToggle rely
		// on this to give each control a label child that GetComponentInChildren<Text> finds
		// later.
		Text label = Make<Text>(name, parent);
		label.text = text;
		return label;
	}

	static Button Btn(string name, GameObject parent, string text, Component target, string method, object argument = null) {
		Button button = Make<Button>(name, parent);
		Label(name, button.gameObject, text);
		if (target != null) {
			// With a null target no listener is added here. Such buttons get one later, as the
			// notice and Buy buttons do, or act through the SwapBoards that Swap adds. argument
			// reaches methods that take one, such as HidePopup with its canvas.
			button.onClick.AddPersistentListener(target, method, argument);
		}
		return button;
	}

	static Canvas Popup(string name, GameObject parent) {
		Canvas canvas = Make<Canvas>(name, parent);
		// Popups start inactive, so none shows until a script turns it on.
		canvas.gameObject.SetActive(false);
		return canvas;
	}

	static GameObject Hidden(GameObject go) {
		go.SetActive(false);
		return go;
	}

	static Toggle MakeToggle(string name, GameObject parent, string text) {
		// Each toggle carries an Animator, which buttons made by Btn do not.
		Toggle toggle = Make(name, parent, typeof(Toggle), typeof(Animator)).GetComponent<Toggle>();
		Label(name, toggle.gameObject, text);
		return toggle;
	}

	static Toggle SettingToggle(string name, GameObject parent, string text, string pref, params Type[] more) {
		Toggle toggle = MakeToggle(name, parent, text);
		ToggleSetting setting = toggle.gameObject.AddComponent<ToggleSetting>();
		// Every setting toggle gets _On set to true and the caller's preference key. Extra types
		// such as SoundSetting or ShowNumberSettings go on the same object after ToggleSetting.
		setting._PlayerPrefsName = pref;
		setting._On = true;
		foreach (Type type in more) {
			toggle.gameObject.AddComponent(type);
		}
		return toggle;
	}

	static GameObject Panel(string name, GameObject parent, bool on) {
		GameObject panel = Make(name, parent, typeof(Animator), typeof(CanvasGroup));
		// The Animator's On flag and the CanvasGroup's interactable and blocksRaycasts all follow
		// on. A panel built with false therefore neither takes clicks nor blocks the ones beneath
		// it. BuildMenu passes true only for PanelMenu.
		panel.GetComponent<Animator>().SetBool("On", on);
		panel.GetComponent<CanvasGroup>().interactable = on;
		panel.GetComponent<CanvasGroup>().blocksRaycasts = on;
		return panel;
	}

	static SwapBoards Swap(GameObject button, GameObject on, GameObject off, GameObject selected, bool back = false) {
		SwapBoards swap = button.AddComponent<SwapBoards>();
		swap._TargetOn = on;
		swap._TargetOff = off;
		swap._Selected = selected;
		swap._ClickBack = back;
		// _TargetOffLeft is always the opposite of back: a forward swap sets it and a Back button
		// clears it.
		swap._TargetOffLeft = !back;
		return swap;
	}

	static void Size(GameObject go, float width, float height) {
		go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
	}

	static CapsTheme Caps(string name, GameObject parent, bool black, bool white) {
		CapsTheme caps = Make<CapsTheme>(name, parent);
		// Each list holds one Image child when asked for and is otherwise empty, never null. The
		// menu caps get both colours; each AI colour toggle gets one.
		caps.list_black = black ? new List<Image> { Make<Image>("CapBlack", caps.gameObject) } : new List<Image>();
		caps.list_white = white ? new List<Image> { Make<Image>("CapWhite", caps.gameObject) } : new List<Image>();
		return caps;
	}

	static EventSystem MakeEventSystem() {
		// TV levels get CustomInputModule and the others StandaloneInputModule, decided by the
		// level name at build time.
		return Make("EventSystem", null, typeof(EventSystem), IsTvLevel() ? typeof(CustomInputModule) : typeof(StandaloneInputModule)).GetComponent<EventSystem>();
	}

	// ---- prefabs ----

	static void RegisterPrefabs() {
		// CreatePrefab keeps each prefab out of the scene. It is then registered under a Resources
		// path such as Prefabs/StepAnimation, where scripts can load it.
		GameObject step = Engine.CreatePrefab("StepAnimation");
		step.AddComponent<Animator>().enabled = false;
		Resources.Register("Prefabs/StepAnimation", step);
		GameObject fade = Engine.CreatePrefab("FadeAnimation");
		fade.AddComponent<Animator>().enabled = false;
		Make("Image", fade);
		Resources.Register("Prefabs/FadeAnimation", fade);
		// The two notice prefabs are built alike and differ only in name. Their keys add
		// ".prefab", e.g. "notice.prefab".
		foreach (string name in new[] { "notice", "notice_tv" }) {
			GameObject notice = Engine.CreatePrefab(name);
			GameObject panel = Make("Panel", notice);
			Label("News", panel);
			Button close = Btn("Button", panel, "Close", null, null);
			close.gameObject.AddComponent<OnCloseNews>();
			// Besides OnCloseNews, the close button holds a persistent listener that passes false
			// to SetActive on the whole notice.
			close.onClick.AddPersistentListener(notice, "SetActive", false);
			Resources.Register(name + ".prefab", notice);
		}
	}

	/// <summary>
	/// Used for both BlackTile and WhiteTile, so the two tiles differ only in prefab name. The
	/// Filter image starts hidden.
	/// </summary>
	static GameObject TilePrefab(string name) {
		GameObject tile = Engine.CreatePrefab(name);
		tile.AddComponent<Button>();
		TileScript script = tile.AddComponent<TileScript>();
		tile.AddComponent<ShowNumber>();
		Label("Number", tile);
		script._SelectFilter = Hidden(Make("Filter", tile, typeof(Image)));
		return tile;
	}

	static GameObject MakPrefab() {
		GameObject mak = Engine.CreatePrefab("Mak");
		MakScript script = mak.AddComponent<MakScript>();
		// MakScript's own Animator and the Pic Animator are both added disabled. The King image is
		// always present on the prefab.
		script._Anim = mak.AddComponent<Animator>();
		script._Anim.enabled = false;
		GameObject pic = Make("Pic", mak, typeof(Image), typeof(Animator));
		pic.GetComponent<Animator>().enabled = false;
		script._Pic = pic.GetComponent<Image>();
		script._King = Make<Image>("King", mak);
		return mak;
	}

	static GameObject ThemeItemPrefab() {
		GameObject item = Engine.CreatePrefab("ThemeItem");
		Toggle toggle = item.AddComponent<Toggle>();
		CheckerPurchaseInit init = item.AddComponent<CheckerPurchaseInit>();
		Size(item, 200f, 300f);
		init._Name = Label("Name", item);
		init._Price = Label("Price", item);
		// _Price and _PriceObj are the same Price label, once as Text and once as its object.
		init._PriceObj = init._Price.gameObject;
		init._StatusObj = Label("Status", item).gameObject;
		init._Black = Make<Image>("Black", item);
		init._White = Make<Image>("White", item);
		// The persistent listener calls OnValueChange on CheckerPurchaseInit when the toggle
		// changes, so the wiring is part of the prefab itself.
		toggle.onValueChanged.AddPersistentListener(init, "OnValueChange");
		return item;
	}

	// ---- the first scene: a loading screen with GameInit ----

	static void BuildLoading() {
		Make("Main Camera", null, typeof(Camera));
		GameObject canvas = Make("Canvas", null, typeof(Canvas));
		// GameInit is a root object of its own; only its TxtLoading label lives under the Canvas.
		Make<GameInit>("GameInit", null)._TxtLoading = Label("TxtLoading", canvas);
	}

	// ---- Menu and MenuLandscape ----

	static void BuildMenu() {
		// tv is read once here. The TV parts are added last, after everything they look up by name
		// exists.
		bool tv = IsTvLevel();
		Make("Main Camera", null, typeof(Camera));
		// GameObject.Find returns only active objects. An active main_bgm already present, such as
		// one kept from an earlier level, therefore stops a second one being made.
		if (GameObject.Find("main_bgm") == null) {
			BGM bgm = Make("main_bgm", null, typeof(BGM), typeof(AudioSource)).GetComponent<BGM>();
			// Loads one clip per SoundType value below MAX, in enum order, so _Sound[i] is the
			// clip for SoundType i. Each path is "_sound/" plus the lower-cased enum name.
			bgm._Sound = Enumerable.Range(0, (int)SoundManager.SoundType.MAX)
				.Select(i => Resources.Load<AudioClip>("_sound/" + ((SoundManager.SoundType)i).ToString().ToLower())).ToArray();
		}
		EventSystem es = MakeEventSystem();
		GameObject main = Make("CanvasMain", null, typeof(Canvas), typeof(SceneMenu));
		Size(main, UnityEngine.Screen.width, UnityEngine.Screen.height);
		SceneMenu menu = main.GetComponent<SceneMenu>();
		menu._EventSystem = es;

		// Only PanelMenu starts on. PanelAI and PanelMore are shown by the SwapBoards on their
		// buttons.
		GameObject panelMenu = Panel("PanelMenu", main, true);
		GameObject panelAI = Panel("PanelAI", main, false);
		GameObject panelMore = Panel("PanelMore", main, false);
		menu._MainMenu = panelMenu;

		GameObject board = Make("PanelBoard", panelMenu);
		// The AI button also gets a SwapBoards below that opens PanelAI, on top of its ContinueAI
		// call.
		menu._BTNAI = Btn("ButtonSingle", board, "Play vs AI", menu, "ContinueAI").gameObject;
		menu._BTNTWO = Btn("ButtonTwo", board, "Two Players", menu, "ContinuePlayer").gameObject;
		Btn("ButtonTheme", board, "Checker Themes", menu, "OpenThemeSetting");
		// More has no listener of its own; the SwapBoards added below opens PanelMore.
		GameObject moreButton = Btn("ButtonMore", board, "More", null, null).gameObject;
		menu._Menu = Caps("MenuMak", board, true, true);

		// the AI options: level, colour, play
		menu._BtnPlay = Btn("ButtonPlay", panelAI, "Play", menu, "StartGame").gameObject;
		// The forward swap turns PanelAI on and PanelMenu off and selects Play. The Back swap
		// reverses it and returns the selection to the AI button.
		Swap(menu._BTNAI, panelAI, panelMenu, menu._BtnPlay);
		Swap(Btn("ButtonBackAI", panelAI, "Back", null, null).gameObject, panelMenu, panelAI, menu._BTNAI, true);
		// Escape on PanelAI goes back to PanelMenu with the AI button selected, as Back does.
		SwapBoardsESC escAI = panelAI.AddComponent<SwapBoardsESC>();
		escAI._TargetOn = panelMenu;
		escAI._SelectedEnable = menu._BTNAI;
		if (tv) {
			// BuildTvAILevels finds ButtonPlay and ButtonBackAI by name and creates the focus
			// cursor. It must therefore run after those buttons exist and before anything is made
			// Focusable.
			BuildTvAILevels(panelAI);
		} else {
			BuildAICarousel(panelAI);
		}
		// Black stores 0 and White stores 1 under Const.CHECKER. Each toggle holds a caps preview
		// of its own colour. The TV layout finds this object by the name Colors.
		GameObject colors = Make("Colors", panelAI, typeof(ToggleGroup));
		menu._AiOption1 = Caps("MakBlack", ColorToggle("ToggleBlack", colors, "Black", 0), true, false);
		menu._AiOption2 = Caps("MakWhite", ColorToggle("ToggleWhite", colors, "White", 1), false, true);

		// more: rate, more games, invite, achievements, tutorial, settings
		menu._MoreSettings = panelMore;
		MoreSettings more = panelMore.AddComponent<MoreSettings>();
		SwapBoardsESC escMore = panelMore.AddComponent<SwapBoardsESC>();
		escMore._TargetOn = panelMenu;
		escMore._SelectedEnable = moreButton;
		// Selected is null here, unlike the AI swap, so opening More selects nothing.
		Swap(moreButton, panelMore, panelMenu, null);
		Swap(Btn("ButtonBackMore", panelMore, "Back", null, null).gameObject, panelMenu, panelMore, moreButton, true);
		Btn("ButtonMoreGames", panelMore, "More Games", more, "MoreGames");
		Btn("ButtonInvite", panelMore, "Invite a Friend", more, "InviteFriend");
		Btn("ButtonAchievement", panelMore, "Achievements", more, "Achievement");
		// Music and Sound Effects also get SoundSetting; Vibration has only ToggleSetting. The
		// game's settings popup builds the same toggles with the same keys.
		SettingToggle("ToggleMusic", panelMore, "Music", Const.MUSIC, typeof(SoundSetting));
		SettingToggle("ToggleEffects", panelMore, "Sound Effects", Const.SOUND_EFFECTS, typeof(SoundSetting));
		SettingToggle("ToggleVibration", panelMore, "Vibration", Const.VIBRATION);

		// popups
		menu._Block = Hidden(Make("Block", main, typeof(CanvasGroup)));
		menu._CanvasExit = Popup("CanvasExit", main);
		menu._TxtExit = Label("TxtExit", menu._CanvasExit.gameObject);
		Btn("ButtonExitYes", menu._CanvasExit.gameObject, "Yes", menu, "ExitGame");
		// Each HidePopup button passes its own canvas, which tells HidePopup which popup to close.
		Btn("ButtonExitNo", menu._CanvasExit.gameObject, "No", menu, "HidePopup", menu._CanvasExit);

		menu._CanvasContinue = Popup("CanvasContinue", main);
		menu._TxtContinue = Label("TxtContinue", menu._CanvasContinue.gameObject);
		Btn("ButtonContinue", menu._CanvasContinue.gameObject, "Continue", menu, "LoadGame");
		Btn("ButtonNewGame", menu._CanvasContinue.gameObject, "New Game", menu, "ContinueCancel");

		menu._CanvasRateUs = Popup("CanvasRateUs", main);
		menu._TxtRateUs = Label("TxtRateUs", menu._CanvasRateUs.gameObject);
		Btn("ButtonRate", menu._CanvasRateUs.gameObject, "Rate 5 Stars", menu, "RateUs");
		Btn("ButtonEmail", menu._CanvasRateUs.gameObject, "Report a Problem", menu, "SendEmail");
		Btn("ButtonCloseRate", menu._CanvasRateUs.gameObject, "Close", menu, "HideMoreSettingsPopup", menu._CanvasRateUs);
		// Rate Us and How to Play open from PanelMore through ShowMoreSettingsPopup and close with
		// HideMoreSettingsPopup rather than HidePopup.
		Btn("ButtonRateUs", panelMore, "Rate Us", menu, "ShowMoreSettingsPopup", menu._CanvasRateUs);

		menu._CanvasTutorial = Popup("CanvasTutorial", main);
		Label("TxtHowTo", menu._CanvasTutorial.gameObject, "Move diagonally forward; capturing is forced; a piece reaching the far row becomes a king.");
		Btn("ButtonCloseTutorial", menu._CanvasTutorial.gameObject, "Close", menu, "HideMoreSettingsPopup", menu._CanvasTutorial);
		Btn("ButtonTutorial", panelMore, "How to Play", menu, "ShowMoreSettingsPopup", menu._CanvasTutorial);

		// checker themes: the shop
		menu._CanvasTheme = Popup("CanvasTheme", main);
		GameObject theme = menu._CanvasTheme.gameObject;
		menu._ThemeSetting = theme.AddComponent<ThemeSetting>();
		GameObject themes = Hidden(Make("Themes", theme));
		// Makes one Toggle per MakDB entry, named Theme0, Theme1 and so on, so toggle i matches
		// theme index i. The four entries listed give Theme0 to Theme3, all under the hidden
		// Themes object.
		menu._ThemeSetting._Toggle = MakDB._DBMak.Select((entry, i) => Make<Toggle>("Theme" + i, themes)).ToList();
		theme.AddComponent<PurchaseChecker>()._TxtPoints = Label("TxtPoints", theme);
		GameObject content = Make("Content", theme, typeof(PurchaseCheckerDisplay), typeof(HorizontalLayoutGroup), typeof(ToggleGroup));
		// A new item prefab is built on every menu load and handed to PurchaseCheckerDisplay on
		// Content.
		content.GetComponent<PurchaseCheckerDisplay>()._Prefab = ThemeItemPrefab();
		Btn("ButtonCloseTheme", theme, "Close", menu, "HidePopup", menu._CanvasTheme);

		menu._CanvasConfirmBuyMak = Popup("CanvasConfirmBuyMak", main);
		GameObject confirm = menu._CanvasConfirmBuyMak.gameObject;
		ConfirmBuyMak buy = confirm.AddComponent<ConfirmBuyMak>();
		buy._Name = Label("TxtBuyName", confirm);
		buy._Black = Make<Image>("BuyBlack", confirm);
		buy._White = Make<Image>("BuyWhite", confirm);
		buy._Main = main;
		buy._MakParent = content;
		Button buyButton = Btn("ButtonBuy", confirm, "Buy", buy, "BuyMak");
		// The Buy button carries two persistent listeners: BuyMak on ConfirmBuyMak, then HidePopup
		// for this popup.
		buyButton.onClick.AddPersistentListener(menu, "HidePopup", menu._CanvasConfirmBuyMak);
		Btn("ButtonCancelBuy", confirm, "Cancel", menu, "HidePopup", menu._CanvasConfirmBuyMak);

		if (tv) {
			BuildTvMenu(menu, panelMenu);
		}
	}

	// The portrait AI carousel: a scroll view of level items; the item over the centre check is the level.
	static void BuildAICarousel(GameObject panelAI) {
		float view = UnityEngine.Screen.width;
		float step = 150f;
		GameObject scroll = Make("ScrollAI", panelAI, typeof(ScrollRect), typeof(ScrollRectSnap));
		Size(scroll, view, 200f);
		GameObject content = Make("Content", scroll);
		// Content is one view wide plus five steps, so six items placed from view/2 at 150 apart
		// fit. With a 1080-wide screen the items sit at 540, 690, … 1290 and the content is 1830
		// wide. The last item is then half a view from the end, as the first is from the start.
		Size(content, view + 5 * step, 200f);
		scroll.GetComponent<ScrollRect>().content = content.GetComponent<RectTransform>();
		ScrollRectSnap snap = scroll.GetComponent<ScrollRectSnap>();
		snap._PlayerPrefsname = Const.AI_LEVEL;
		snap._DefaultValue = Const.AI_LEVEL_DEFAULT_VALUE;
		// Matches the six items made below and the six level names in AIDB.
		snap._Screens = 6;
		for (int i = 0; i < 6; i++) {
			GameObject item = Make("AI" + i, content, typeof(Image), typeof(Collider2D), typeof(ScrollAI));
			item.transform.localPosition = new Vector3(view / 2 + i * step, 0f, 0f);
			item.GetComponent<Collider2D>().size = new Vector2(20f, 20f);
		}
		// The check takes the first item's local x and, like the items, is 20 by 20. Their boxes
		// therefore meet only when the centres are at most 20 apart on each axis.
		GameObject check = Make("AICheck", panelAI, typeof(Collider2D), typeof(ScrollRectAICheck));
		check.transform.localPosition = new Vector3(view / 2, 0f, 0f);
		check.GetComponent<Collider2D>().size = new Vector2(20f, 20f);
		check.GetComponent<ScrollRectAICheck>()._Txt = Label("TxtAI", panelAI).gameObject;
	}

	static GameObject ColorToggle(string name, GameObject group, string text, int value) {
		Toggle toggle = MakeToggle(name, group, text);
		// Joining the ToggleGroup lets only one colour be on at a time.
		toggle.group = group.GetComponent<ToggleGroup>();
		// ToggleGroupSetting gets the key, its default and the value this toggle stands for. The
		// listener below calls its OnValueChanged when the toggle changes.
		ToggleGroupSetting setting = toggle.gameObject.AddComponent<ToggleGroupSetting>();
		setting._PlayerPrefsName = Const.CHECKER;
		setting._DefalutValue = Const.CHECKER_DEFAULT_VALUE;
		setting._ToggleValue = value;
		toggle.onValueChanged.AddPersistentListener(setting, "OnValueChanged");
		// Returns the object, not the Toggle, so the caller can parent the colour preview under
		// it.
		return toggle.gameObject;
	}

	// ---- Game, GameLandscape and GameLandscape2 ----

	static void BuildGame() {
		Make("Main Camera", null, typeof(Camera));
		EventSystem es = MakeEventSystem();
		GameObject canvas = Make("Canvas", null, typeof(Canvas), typeof(SceneGame));
		Size(canvas, UnityEngine.Screen.width, UnityEngine.Screen.height);
		SceneGame scene = canvas.GetComponent<SceneGame>();
		scene._EventSystem = es;

		GameObject table = Make("Table", canvas, typeof(Animator));
		GameObject area = Make("BoardArea", table);
		// Board and Mak are siblings under BoardArea. The GridLayoutGroup arranges only Board's
		// children, while pieces go under Mak (_MakParent) and are not placed by the grid.
		scene._Board = Make("Board", area, typeof(GridLayoutGroup), typeof(BoardScript));
		scene._Mak = Make("Mak", area);
		BoardScript board = scene._Board.GetComponent<BoardScript>();
		board._BlackTile = TilePrefab("BlackTile");
		board._WhiteTile = TilePrefab("WhiteTile");
		board._MakParent = scene._Mak;
		board._MakTile = MakPrefab();

		scene._P1 = PlayerPanel("P1", canvas, true);
		scene._P2 = PlayerPanel("P2", canvas, false);
		// Both die boards are found by the name DieBoard that PlayerPanel gives them. Renaming it
		// there makes Find return null and this line throw.
		scene._P1Die = scene._P1.transform.Find("DieBoard").gameObject;
		scene._P2Die = scene._P2.transform.Find("DieBoard").gameObject;
		scene._TableTop = Make("TableTop", canvas);
		scene._TableBottom = Make("TableBottom", canvas);
		scene._TurnStatus = Make("TurnStatus", canvas, typeof(Animator));
		Label("TxtTurnStatus", scene._TurnStatus);
		scene._AITime = Hidden(Make("AITime", canvas, typeof(CanvasGroup)));
		Label("TxtAITime", scene._AITime, "Thinking...");
		scene._Banner = Make("Banner", canvas, typeof(dmlmakhos.BannerController));
		scene._BlocksInteract = Hidden(Make("Block", canvas, typeof(CanvasGroup)));

		scene._CanvasSettings = Popup("CanvasSettings", canvas);
		GameObject settings = scene._CanvasSettings.gameObject;
		// Popup keeps the four setting toggles. ToggleNumber also gets ShowNumberSettings pointed
		// at the board.
		Popup popup = settings.AddComponent<Popup>();
		popup._NumberToggle = SettingToggle("ToggleNumber", settings, "Board Numbers", Const.SHOW_NUMBER, typeof(ShowNumberSettings));
		popup._NumberToggle.GetComponent<ShowNumberSettings>()._Board = scene._Board;
		popup._MusicToggle = SettingToggle("ToggleMusic", settings, "Music", Const.MUSIC, typeof(SoundSetting));
		popup._EffectsToggle = SettingToggle("ToggleEffects", settings, "Sound Effects", Const.SOUND_EFFECTS, typeof(SoundSetting));
		popup._VibrateToggle = SettingToggle("ToggleVibration", settings, "Vibration", Const.VIBRATION);
		// Resume and Exit pass the settings canvas to their methods; New Game passes nothing.
		Btn("ButtonResume", settings, "Resume", scene, "HidePopup", scene._CanvasSettings);
		Btn("ButtonRestart", settings, "New Game", scene, "NewGame");
		Btn("ButtonExitGame", settings, "Exit", scene, "ExitScene", scene._CanvasSettings);

		scene._UndoButton = Btn("UndoButton", canvas, "Undo", scene, "UndoButton").gameObject;
		// Hint calls ShowHint on BoardScript, not on SceneGame.
		Btn("HintButton", canvas, "Hint", board, "ShowHint");
		Btn("MenuButton", canvas, "Menu", scene, "ShowPopup", scene._CanvasSettings);
		scene._TutorialButton = Btn("TutorialButton", canvas, "Tips", scene, "TutorialManage").gameObject;
		scene._TutorialButton.AddComponent<Animator>();
		scene._Tutorials = Make("Tutorials", canvas, typeof(TutorialHandler));
		TutorialHandler tutorials = scene._Tutorials.GetComponent<TutorialHandler>();
		string[] tips = {
			"Kings only: after 32 moves without a capture the game is drawn.",
			"Capturing is forced: jump and keep jumping while you can.",
			"Black moves first.",
		};
		// Makes one hidden panel per tip, named Tutorial1 to Tutorial3, each with an OK button
		// that passes its own panel to ExitTutorial. TutorialHandler subtracts 1 from the tutorial
		// state, so state 1 shows Tutorial1 and states 0 or 4 show nothing.
		tutorials._Tutorials = tips.Select((tip, i) => {
			GameObject tut = Hidden(Make("Tutorial" + (i + 1), scene._Tutorials, typeof(Animator)));
			Label("TxtTip", tut, tip);
			Btn("ButtonCloseTip", tut, "OK", tutorials, "ExitTutorial", tut);
			return tut;
		}).ToArray();

		scene._canvasEndgame = Popup("CanvasEndgame", canvas);
		GameObject end = scene._canvasEndgame.gameObject;
		scene._EndgameText = Label("EndgameText", end);
		scene._MakBlack = Make("MakBlack", end, typeof(Image));
		scene._MakWhite = Make("MakWhite", end, typeof(Image));
		Btn("ButtonNewGame", end, "New Game", scene, "NewGame");
		Btn("ButtonExit", end, "Menu", scene, "ExitScene", scene._canvasEndgame);

		scene._CanvasRateUs = Popup("CanvasRateUs", canvas);
		scene._TxtRateUs = Label("TxtRateUs", scene._CanvasRateUs.gameObject);
		Btn("ButtonRate", scene._CanvasRateUs.gameObject, "Rate 5 Stars", scene, "RateUs");
		Btn("ButtonLater", scene._CanvasRateUs.gameObject, "Later", scene, "RateLater");
		Btn("ButtonNever", scene._CanvasRateUs.gameObject, "Never", scene, "DoNotRate");

		// True for GameLandscape and GameLandscape2, which add the TV parts on top of the common
		// ones.
		if (IsTvLevel()) {
			BuildTvGame(scene, board, area);
		}
	}

	/// <summary>
	/// p1 picks the side: P1 is marked black through _IsBlack and P2 is not.
	/// </summary>
	static GameObject PlayerPanel(string name, GameObject parent, bool p1) {
		GameObject panel = Make(name, parent, typeof(PlayerLayout), typeof(Timer));
		PlayerLayout layout = panel.GetComponent<PlayerLayout>();
		layout._P1 = p1;
		GameObject img = Make("Img", panel);
		layout._ImgRect = img.GetComponent<RectTransform>();
		layout._Image = Make<Image>("Pic", img);
		layout._DisplayName = Label(name + "Name", panel);
		layout._NameRect = layout._DisplayName.rectTransform;
		Timer timer = panel.GetComponent<Timer>();
		timer._Time = Label(name + "Time", panel);
		// The "to move" label, e.g. P1Turn, starts hidden.
		timer._Hilight = Hidden(Label(name + "Turn", panel, "to move").gameObject);
		timer._IsBlack = p1;
		timer._P1 = p1;
		layout._TimeRect = timer._Time.rectTransform;
		// DieBoard is 300 by 100 and is found by this name in BuildGame.
		GameObject die = Make("DieBoard", panel);
		Size(die, 300f, 100f);
		layout._BoardRect = die.GetComponent<RectTransform>();
		return panel;
	}
}
