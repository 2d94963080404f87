// The TV levels' own parts (MenuLandscape, GameLandscape, GameLandscape2): the focus cursor and
// highlights of joystick navigation, the AI level toggles, the two-joystick set-up, the cancel
// button, the control tutorial pages and the second player's screen.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Levels {
	/// <summary>
	/// The focus cursor given to every Focusable made after it is set. BuildTvAILevels sets it for
	/// the menu and BuildTvGame for the game, each before any Focusable call in its level.
	/// </summary>
	static GameObject _Cursor;

	// A TV selectable: highlighted and under the focus cursor when selected.
	static GameObject Focusable(GameObject go) {
		// An Animator is added only when missing, so no object gets a second one.
		if (go.GetComponent<Animator>() == null) {
			go.AddComponent<Animator>();
		}
		go.AddComponent<SelectedAnimHandler>();
		SelectedSpriteHandler sprite = go.AddComponent<SelectedSpriteHandler>();
		// Frame is a child image; SelectedSpriteHandler is given both the frame and frame_selected
		// sprites.
		sprite._ChangeObject = Make("Frame", go, typeof(Image));
		sprite._Sprite = Resources.Load<Sprite>("_ui/_tv/frame");
		sprite._ChangeSprite = Resources.Load<Sprite>("_ui/_tv/frame_selected");
		go.AddComponent<CursorHandler>()._Cursor = _Cursor;
		return go;
	}

	// Places the children in a row (dx) or a column (dy), for automatic joystick navigation.
	static void Line(GameObject parent, float y, float dx, float dy) {
		// Child i goes to (i·dx, y − i·dy), counting every child in order. For example, dx 200
		// puts six AI toggles at x 0, 200, … 1000. dy 100 puts PanelBoard's five children, four
		// buttons and MenuMak, at y 0, −100, … −400.
		for (int i = 0; i < parent.transform.childCount; i++) {
			parent.transform.GetChild(i).localPosition = new Vector3(i * dx, y - i * dy, 0f);
		}
	}

	static GameObject Child(GameObject parent, string name) {
		// Finds a direct child by the name it was built with. A missing name makes Find return
		// null and .gameObject throw.
		return parent.transform.Find(name).gameObject;
	}

	static void Selected(Canvas popup, GameObject enable, GameObject disable, GameObject main) {
		PopupSelected selected = popup.gameObject.AddComponent<PopupSelected>();
		selected._SelectedEnable = Focusable(enable);
		selected._SelectedDisable = disable;
		selected._Main = main;
	}

	static void BuildTvAILevels(GameObject panelAI) {
		// The cursor is a hidden image on the menu canvas, PanelAI's parent.
		// CursorHandler.SetCursor shows it and moves it onto the focused object.
		_Cursor = Hidden(Make("Cursor", panelAI.transform.parent.gameObject, typeof(Image)));
		GameObject group = Make("AILevels", panelAI, typeof(ToggleGroup));
		Button play = Child(panelAI, "ButtonPlay").GetComponent<Button>();
		Selectable[] levels = new Selectable[6];
		// Makes six toggles for levels 0 to 5, matching AIDB's six names. Each stores its level
		// under Const.AI_LEVEL, the key the portrait carousel uses.
		for (int i = 0; i < levels.Length; i++) {
			Toggle toggle = MakeToggle("AI" + i, group, "");
			toggle.group = group.GetComponent<ToggleGroup>();
			ToggleAI ai = toggle.gameObject.AddComponent<ToggleAI>();
			ai._AILevel = i;
			// The label made by MakeToggle is found here, before the AIImage child exists.
			ai._AIText = toggle.GetComponentInChildren<Text>();
			ai._AIImage = Make("AIImage", toggle.gameObject, typeof(Image));
			ToggleGroupSetting setting = toggle.gameObject.AddComponent<ToggleGroupSetting>();
			setting._PlayerPrefsName = Const.AI_LEVEL;
			setting._DefalutValue = Const.AI_LEVEL_DEFAULT_VALUE;
			setting._ToggleValue = i;
			toggle.onValueChanged.AddPersistentListener(setting, "OnValueChanged");
			toggle.gameObject.AddComponent<SelectedNavigationHandler>()._ChangeNavSelectable = new Selectable[] { play };
			levels[i] = toggle;
		}
		Line(group, 0f, 200f, 0f);
		group.transform.localPosition = new Vector3(0f, 300f, 0f);
		Child(panelAI, "ButtonBackAI").transform.localPosition = new Vector3(0f, -150f, 0f);
		// Play's NavigationHandler gets the level toggles, the UP type and the same AI_LEVEL key.
		NavigationHandler navigation = play.gameObject.AddComponent<NavigationHandler>();
		navigation._Selectable = levels;
		navigation._SelectType = SelectType.UP;
		navigation._PlayerPrefsName = Const.AI_LEVEL;
		navigation._DefalutValue = Const.AI_LEVEL_DEFAULT_VALUE;
	}

	static void BuildTvMenu(SceneMenu menu, GameObject panelMenu) {
		GameObject main = menu.gameObject;
		GameObject panelTwo = Panel("PanelTwo", main, false);
		menu._TwoControl = Focusable(Make("TwoControl", panelTwo, typeof(Button)));
		menu._Joy1Text = Label("TxtJoy1", panelTwo);
		menu._Joy2Text = Label("TxtJoy2", panelTwo);
		menu._Joy1Toggle = MakeToggle("Joy1Ready", panelTwo, "");
		menu._Joy2Toggle = MakeToggle("Joy2Ready", panelTwo, "");
		// One-joystick play calls LoadTVTwoPlayer with false. Its text starts empty and is reached
		// through _TxtOneJoy.
		Button one = Btn("ButtonOneJoy", panelTwo, "", menu, "LoadTVTwoPlayer", false);
		menu._TxtOneJoy = one.GetComponentInChildren<Text>();
		Swap(menu._BTNTWO, panelTwo, panelMenu, menu._TwoControl);
		Swap(Btn("ButtonBackTwo", panelTwo, "Back", menu, "CloseTvTwoPlayer").gameObject, panelMenu, panelTwo, menu._BTNTWO, true);
		// Line places only children that already exist, so these calls must come after everything
		// is built.
		Line(Child(panelMenu, "PanelBoard"), 0f, 0f, 100f);
		Line(panelTwo, 0f, 0f, 100f);
		Line(menu._CanvasExit.gameObject, 0f, 200f, 0f);
		Line(menu._CanvasContinue.gameObject, 0f, 200f, 0f);
		GameObject colors = Child(Child(main, "PanelAI"), "Colors");
		Line(colors, 0f, 200f, 0f);
		colors.transform.localPosition = new Vector3(0f, 150f, 0f);
		// The Exit popup focuses No first and the Continue popup focuses Continue.
		Selected(menu._CanvasExit, Child(menu._CanvasExit.gameObject, "ButtonExitNo"), menu._BTNAI, panelMenu);
		Selected(menu._CanvasContinue, Child(menu._CanvasContinue.gameObject, "ButtonContinue"), menu._BTNAI, panelMenu);
	}

	static void BuildTvGame(SceneGame scene, BoardScript board, GameObject area) {
		GameObject canvas = scene.gameObject;
		_Cursor = Hidden(Make("Cursor", canvas, typeof(Image)));
		scene._HilightTV = Hidden(Make("HilightTV", area, typeof(Image)));
		// RenderCamera is a root object, not under the canvas.
		scene._RenderCamera = Make("RenderCamera", null, typeof(Camera));
		scene._Screen1 = Make("Screen1", canvas).GetComponent<RectTransform>();
		scene._Screen2 = Make("Screen2", canvas).GetComponent<RectTransform>();
		Btn("CancelButton", canvas, "Cancel", scene, "CancelButton").gameObject.AddComponent<CancelButton>()._BS = board;

		// the control tutorial: a page per toggle; submit goes to the next, the last closes it
		scene._CanvasTutorial = Popup("CanvasTutorial", canvas);
		GameObject tutorial = scene._CanvasTutorial.gameObject;
		TutorialControlHandler handler = tutorial.AddComponent<TutorialControlHandler>();
		handler._MainCanvas = canvas.GetComponent<Canvas>();
		GameObject pages = Make("Pages", tutorial);
		GameObject toggles = Make("Toggles", tutorial, typeof(ToggleGroup));
		string[] texts = {
			"Move the joystick to choose a piece.",
			"Press A to pick it up, and A again where it goes.",
			"Press B or Cancel to choose another piece.",
		};
		// Pages Page0 to Page2 start hidden. The toggles below match them by index, with
		// PageToggle0 on at the start.
		handler._Pages = texts.Select((text, i) => Hidden(Label("Page" + i, pages, text).gameObject)).ToArray();
		handler._Toggles = texts.Select((text, i) => {
			Toggle toggle = MakeToggle("PageToggle" + i, toggles, "");
			toggle.group = toggles.GetComponent<ToggleGroup>();
			toggle.isOn = i == 0;
			ToggleControlTutorial page = toggle.gameObject.AddComponent<ToggleControlTutorial>();
			page._Value = i;
			toggle.onValueChanged.AddPersistentListener(page, "OnValueChange");
			return toggle;
		}).ToArray();
		// The first page toggle is the tutorial's first focus.
		handler._SelectedEnable = handler._Toggles[0].gameObject;
		Btn("ControlsButton", canvas, "Controls", scene, "ShowPopup", scene._CanvasTutorial);

		// settings: the first button focused; left and right switch a setting
		SelectedHandler settings = scene._CanvasSettings.gameObject.AddComponent<SelectedHandler>();
		settings._SelectedEnable = Focusable(Child(scene._CanvasSettings.gameObject, "ButtonResume"));
		settings._MainCanvas = canvas.GetComponent<Canvas>();
		// Music, Effects and Number get SelectedCustomOnOff; Vibration does not. ToggleNumber gets
		// NUMBER and the other two SOUND.
		foreach (string name in new[] { "ToggleMusic", "ToggleEffects", "ToggleNumber" }) {
			SelectedCustomOnOff onOff = Child(scene._CanvasSettings.gameObject, name).AddComponent<SelectedCustomOnOff>();
			onOff._ToggleType = name == "ToggleNumber" ? ToggleType.NUMBER : ToggleType.SOUND;
		}
	}
}
