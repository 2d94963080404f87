/*
 * Runs the main menu scene. Awake checks whether the sound manager is already set up. On a first
 * visit it plays the intro and starts a remote notice check; on a return visit it opens the menu
 * directly. Either way it then applies the stored Mak theme and fills the labels. Button handlers
 * build two PlayerData entries, call Game.instance.NewGameBoard and load a game scene chosen from
 * the current scene name, or open a continue popup when a save exists. _IsAIMode, set by
 * ContinueAI or ContinuePlayer, decides which save ContinueCancel clears and LoadGame resumes. For
 * two players on "MenuLandscape", ShowControllerSetting arms joystick detection, Update marks each
 * pad ready, and LoadTV loads once both are ready.
 */
using UnityEngine;
using UnityEngine.UI;
using dml;
using System.Collections;

public class SceneMenu : MonoBehaviour {

	public GameObject _MainMenu;
	public Canvas _CanvasExit;
	public GameObject _Block;
	public Canvas _CanvasContinue;

	public GameObject _BTNAI;
	public GameObject _BTNTWO;

	public Canvas _CanvasRateUs;
	public GameObject _MoreSettings;
	public GameObject _BtnPlay;
	public GameObject _TwoControl;

	public Canvas _CanvasTutorial;

	public bool _CanExit = true;
	private bool _IsAIMode = true;

	public int _MakTheme = 0;
	public Canvas _CanvasTheme;
	public CapsTheme _Menu;
	public CapsTheme _AiOption1;
	public CapsTheme _AiOption2;
	public ThemeSetting _ThemeSetting;
	public UnityEngine.EventSystems.EventSystem _EventSystem;

	public UnityEngine.UI.Text _Joy1Text;
	public UnityEngine.UI.Text _Joy2Text;
	public UnityEngine.UI.Toggle _Joy1Toggle;
	public UnityEngine.UI.Toggle _Joy2Toggle;

	public Canvas _CanvasConfirmBuyMak;

	public UnityEngine.UI.Text _TxtExit;
	public UnityEngine.UI.Text _TxtContinue;
	public UnityEngine.UI.Text _TxtRateUs;
	public UnityEngine.UI.Text _TxtOneJoy;

	void Awake()
	{
		// The _IsInit flag tells a first menu visit from a return. Only the first visit fires the
		// "PlayOnStart" trigger and starts NoticeCheckVersion.
		if (!Game.instance.GetSoundManager()._IsInit) {
			Game.instance.GetSoundManager().Init();
			GetComponentInChildren<Animator>().SetTrigger("PlayOnStart");
			Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.WELCOME);
			Cosub.StartCosub(this, NoticeCheckVersion());
		} else {
			// On a return visit the animator and canvas group go straight to their on, interactive
			// state, and focus moves to the AI button for controller navigation.
			GetComponentInChildren<Animator>().SetBool("On",true);
			GetComponentInChildren<CanvasGroup>().interactable = true;
			GetComponentInChildren<CanvasGroup>().blocksRaycasts = true;
			Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.WELCOME_BACK);
			Helper.SetFirstSelected(_BTNAI);
		}

		// Runs on every Awake, so the three CapsTheme pieces always reflect the theme index stored
		// in PlayerPrefs.
		ChangeMakTheme();

		//Update Texts
		if(_TxtExit != null) _TxtExit.text = GameText.TXT_EXIT_GAME;
		// Each label reference is optional; a null one is skipped.
		if(_TxtContinue != null) _TxtContinue.text = GameText.TXT_CONTINUE;
		if(_TxtRateUs != null) _TxtRateUs.text = GameText.TXT_RATE_US;
		// The joystick labels start at their default text; Update compares against that text to
		// swap in the ready text only once.
		if(_Joy1Text != null) _Joy1Text.text = _Joy1TextDefault;
		if(_Joy2Text != null) _Joy2Text.text = _Joy2TextDefault;
		if(_TxtOneJoy != null) _TxtOneJoy.text = GameText.TXT_ONE_JOY;
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		//reset rate_us
		if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.R)){
			// With Left Alt and Left Ctrl held, R writes 1 to the rate-us key. The Q, T and M
			// chords below work the same way on other PlayerPrefs keys, and each is tested
			// independently every frame.
			PlayerPrefs.SetInt(Const.RATEUS, 1);
			print("Rate Us Reset");
		}
		//reset fb
		if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Q)){
			PlayerPrefs.SetInt(Const.FACEBOOK_LOGIN, Const.FACEBOOK_LOGIN_DEFAULT);
			print("fb reset");
		}
		//reset tutorial
		if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.T))
		{
			PlayerPrefs.SetInt(Const.TUTORIAL, 0);
			print("Tutorial Reset");
		}
		//reset mak own
		if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.M))
		{
			// Removes the ownership record and resets the stored theme to index 0 in the same
			// step.
			PlayerPrefs.DeleteKey(Const.MAK_OWN);
			PlayerPrefs.SetInt(Const.MAK_THEME, 0);
			print("Mak Own Delete");
		}
		//back for close popup
		if (Input.GetKeyDown(KeyCode.Escape) && _MainMenu.GetComponent<Animator>().GetBool("On") && _CanExit) {
			// Escape toggles the exit popup only while the main menu animator is "On" and _CanExit
			// is true. _CanExit is false while the continue popup is open, so Escape closes that
			// popup instead.
			if(_CanvasExit.isActiveAndEnabled) {
				Helper.ClearSelected();
				HidePopup(_CanvasExit);
			} else {
				ShowPopup(_CanvasExit);
			}
		}
		//back for close popupandroid
		if (Input.GetKeyDown(KeyCode.Escape) && _CanvasRateUs.isActiveAndEnabled) {
			Helper.ClearSelected();
			HidePopup(_CanvasRateUs);
			// The more-settings SwapBoardsESC is re-armed 0.3 s later by CanSwap, not in this
			// frame.
			StartCoroutine("CanSwap");
		}
		//back for close popup tutorial
		if (Input.GetKeyDown(KeyCode.Escape) && _CanvasTutorial.isActiveAndEnabled) {
			Helper.ClearSelected();
			HidePopup(_CanvasTutorial);
			StartCoroutine("CanSwap");
		}

		//back for close popup continue game
		if (Input.GetKeyDown(KeyCode.Escape) && _CanvasContinue.isActiveAndEnabled) {
			Helper.ClearSelected();
			HidePopup(_CanvasContinue);
			// The exit check already ran earlier in this frame, so setting _CanExit back to true
			// here does not also open the exit popup on the same Escape press.
			_CanExit = true;
		}

		//detect joy controller
		if(Application.loadedLevelName.Equals("MenuLandscape"))
		{
			// Joystick handling runs only in "MenuLandscape". The toggles mirror the ready flags
			// every frame.
			_Joy1Toggle.isOn = _Joy1Ready;
			_Joy2Toggle.isOn = _Joy2Ready;
			
			// A button-0 press counts only while "TwoControl" has focus and _JoyDetectKey is
			// armed. Once both pads are ready, detection is disarmed before LoadTVTwoPlayer, so
			// the load starts only once.
			if(_EventSystem.currentSelectedGameObject != null && _EventSystem.currentSelectedGameObject.name.Equals("TwoControl") && _JoyDetectKey)
			{
				if(!_Joy1Ready && Input.GetKeyDown(KeyCode.Joystick1Button0))
				{
					_Joy1Ready = true;
				}
				if(!_Joy2Ready && Input.GetKeyDown(KeyCode.Joystick2Button0))
				{
					_Joy2Ready = true;
				}
				if(_Joy1Ready && _Joy2Ready)
				{
					_JoyDetectKey = false;
					LoadTVTwoPlayer(true);
				}
			}
			// The label changes only while it still holds its default text, so the fixed string is
			// written once per detection round. ShowControllerSetting and CloseTvTwoPlayer restore
			// the default.
			if(_Joy1Ready && _Joy1Text.text.Equals(_Joy1TextDefault))
			{
				_Joy1Text.text = "จอย 1 พร้อม";
			}
			if(_Joy2Ready && _Joy2Text.text.Equals(_Joy2TextDefault))
			{
				_Joy2Text.text = "จอย 2 พร้อม";
			}
		}
	}

	void FriendPlay()
	{
		//named
		Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK);
		// Starts a fresh game for two humans: player 1 gets Const.BLACK and player 2 gets
		// Const.WHITE.
		Game.PlayerData p1 = new Game.PlayerData(Game.PlayerType.PLAYER, GameText.TXT_PLAYER+" 1", Const.BLACK, Resources.Load<Sprite> ("_ui/_player/user1"));
		Game.PlayerData p2 = new Game.PlayerData(Game.PlayerType.PLAYER, GameText.TXT_PLAYER+" 2", Const.WHITE, Resources.Load<Sprite> ("_ui/_player/user2"));
		//create new gameboard
		Game.instance.NewGameBoard(p1, p2);
		//load game
		if(IsAndroidTV()) {
			// In any scene other than "Menu", _Load = false makes LoadTV start this new board
			// instead of a save, after the controller setup step.
			_Load = false;
			ShowControllerSetting();	//setup 2players joystick
		} else {
			Application.LoadLevel("Game");
		}
	}

	public void StartGame()
	{
		//get settings
		int checker = PlayerPrefs.GetInt(Const.CHECKER, Const.CHECKER_DEFAULT_VALUE);
		// checker 0 gives the human Const.BLACK and the AI Const.WHITE; any other value swaps
		// them. ai_lev must be a valid index into Game.instance._AILV and AIDB.
		int ai_lev = PlayerPrefs.GetInt(Const.AI_LEVEL, Const.AI_LEVEL_DEFAULT_VALUE);
		Game.instance._SelectedAI = Game.instance._AILV[ai_lev];
		//start game
		Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK);
		//named
		Game.PlayerData p1 = new Game.PlayerData(Game.PlayerType.PLAYER, GameText.TXT_PLAYER, checker == 0 ? Const.BLACK : Const.WHITE, Resources.Load<Sprite> ("_ui/_player/user1"));
		Game.PlayerData p2 = new Game.PlayerData(Game.PlayerType.AI, AIDB.GetName(ai_lev), checker == 0 ? Const.WHITE : Const.BLACK, Resources.Load<Sprite> (AIDB.GetImageProfile(ai_lev)));
		//create new gameboard
		Game.instance.NewGameBoard(p1, p2);
		//load game
		if(IsAndroidTV()) {
			// "Menu" leads to "Game"; any other menu scene leads to "GameLandscape".
			Application.LoadLevel("GameLandscape");
		} else {
			Application.LoadLevel("Game");
		}
	}

	//popups
	public void ShowPopup(Canvas canvasPopup)
	{
		// Every popup in this menu is shown and hidden together with the shared _Block object.
		Helper.ShowPopup(canvasPopup ,_Block);
	}
	public void HidePopup(Canvas canvasPopup)
	{
		Helper.HidePopup(canvasPopup ,_Block);
	}

	//Exit
	public void ExitGame()
	{
		Application.Quit();
	}
	//Continue
	public void ContinueAI()	//btn play
	{
		// Does nothing without an AI save. With one, it stops the AI button's board swap, records
		// AI mode and opens the continue popup with _CanExit false.
		if(PlayerPrefs.HasKey(Const.SAVE_GAME_AI))
		{
			_BTNAI.GetComponent<SwapBoards>()._Swap = false;
			_IsAIMode = true;
			ShowPopup(_CanvasContinue);
			_CanExit = false;
		}
	}
	public void ContinuePlayer()
	{
		// Without a two-player save this goes straight to FriendPlay. The two-player button's swap
		// is suppressed only on "MenuLandscape".
		if(PlayerPrefs.HasKey(Const.SAVE_GAME_PLAYER))
		{
			if(Application.loadedLevelName.Equals("MenuLandscape"))
			{
				_BTNTWO.GetComponent<SwapBoards>()._Swap = false;
			}
			_IsAIMode = false;
			ShowPopup(_CanvasContinue);
			_CanExit = false;
		} else {
			FriendPlay();	//new game
		}
	}

	public void ContinueCancel()
	{
		// Discards the save for the mode in _IsAIMode and closes the popup. It then finishes the
		// suppressed board swap, except for two-player mode outside "MenuLandscape", which starts
		// a new game at once.
		_CanExit = true;
		if(_IsAIMode) {
			Game.instance.ClearSaveGame(Const.SAVE_GAME_AI);
			HidePopup(_CanvasContinue);
			_BTNAI.GetComponent<SwapBoards>()._Swap = true;
			_BTNAI.GetComponent<SwapBoards>().Swap();
			Helper.SetFirstSelected(_BtnPlay);
		} else {
			Game.instance.ClearSaveGame(Const.SAVE_GAME_PLAYER);
			HidePopup(_CanvasContinue);
			if(Application.loadedLevelName.Equals("MenuLandscape"))
			{
				_BTNTWO.GetComponent<SwapBoards>()._Swap = true;
				_BTNTWO.GetComponent<SwapBoards>().Swap();
				Helper.SetFirstSelected(_TwoControl);
			}
			else
			{
				FriendPlay();	//new game
			}
		}
	}
	public void LoadGame()
	{
		//load game
		if(IsAndroidTV()) {
			_CanvasContinue.GetComponent<PopupSelected>().SetChangeScene(true);
			if(_IsAIMode)
			{
				Game.instance.LoadGame(Const.SAVE_GAME_AI, "GameLandscape");
			}
			else
			{
				_Load = true;
				ShowControllerSetting();
			}
		} else {
			if(_IsAIMode)
			{
				Game.instance.LoadGame(Const.SAVE_GAME_AI, "Game");
			}
			else
			{

				Game.instance.LoadGame(Const.SAVE_GAME_PLAYER, "Game");
			}
		}
	}

	//picture
	public void StartLoadImage(string url)
	{
		StartCoroutine("LoadImage",url);	
	}
	/// <summary>
	/// The parameter is object because the coroutine is started by name with a single argument. On
	/// a download error nothing changes; on success the whole texture becomes player 1's sprite,
	/// pivoted at its centre.
	/// </summary>
	IEnumerator LoadImage(object url)
	{
		WWW www = new WWW((string)url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			yield break;
		}

		Texture2D texture = www.texture;
		Game.instance._P1ImgGS = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		Game.instance.UpdateP1Data();
	}

	//Rate Us
	public void RateUs()
	{
		// RateUs and SendEmail both close the rate-us popup and re-arm the more-settings swap
		// before handing off to Helper.
		Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK);
		Helper.RateUs();
		Helper.ClearSelected();
		HidePopup(_CanvasRateUs);
		_MoreSettings.GetComponent<SwapBoardsESC>()._Swap = true;
	}

	//More Settings
	public void ShowMoreSettingsPopup(Canvas canvas)
	{
		Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK);
		// The more-settings SwapBoardsESC swap is off while a settings popup is open;
		// HideMoreSettingsPopup turns it back on.
		_MoreSettings.GetComponent<SwapBoardsESC>()._Swap = false;
		ShowPopup(canvas);
	}
	public void HideMoreSettingsPopup(Canvas canvas)
	{
		Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK_BACK);
		Helper.ClearSelected();
		HidePopup(canvas);
		_MoreSettings.GetComponent<SwapBoardsESC>()._Swap = true;
	}

	public void SendEmail()
	{
		Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK);
		Helper.ClearSelected();
		HidePopup(_CanvasRateUs);
		_MoreSettings.GetComponent<SwapBoardsESC>()._Swap = true;
		Helper.SendEmail();
	}

	IEnumerator CanSwap()
	{
		yield return new WaitForSeconds(.3f);
		_MoreSettings.GetComponent<SwapBoardsESC>()._Swap = true;
	}

	public bool IsAndroidTV()
	{
		// Returns true for any loaded scene other than "Menu", including "MenuLandscape". The rest
		// of the class uses this to choose landscape scenes.
		if(Application.loadedLevelName != "Menu") return true;
		return false;
	}

	IEnumerator NoticeCheckVersion()
	{
		WWW www = new WWW("https://checkers-game.example/news/version.json");
		yield return www;

		// A download error, JSON that isn't an object, or an "android" value that isn't a string
		// ends the check without showing anything.
		if (!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }

        IDictionary json = MiniJSON.Json.Deserialize(www.text) as IDictionary;
        if (json == null)
        {
            yield break;
        }

        IDictionary portrait = json["portrait"] as IDictionary;
        IDictionary landscape = json["landscape"] as IDictionary;
        // The version is read from "portrait" when the scene is "Menu" and from "landscape"
        // otherwise.
        string version = Application.loadedLevelName.Equals("Menu") ? portrait["android"] as string : landscape["android"] as string;
        if (version == null)
        {
            yield break;
        }
		
		bool tv = !Application.loadedLevelName.Equals("Menu");

		yield return NoticeSetup(version, tv);
	}

    IBundleLoader _NoticeLoader;
	IEnumerator NoticeSetup(string version, bool tv)
	{
        //for update objects
		string notice_name;
		// Both branches build the same bundle location from version; only the prefab name differs,
		// with "notice_tv.prefab" used for tv.
		if(!tv)
		{
			_NoticeLoader = new RemoteBundleLoader("https://cdn.example/checkers/news/"+version);
			notice_name = "notice.prefab";
		}
		else
		{
			_NoticeLoader = new RemoteBundleLoader("https://cdn.example/checkers/news/"+version);
			notice_name = "notice_tv.prefab";
		}
        // The progress callback is empty, so setup progress is ignored.
        yield return _NoticeLoader.Setup((float progress, int current_step, int total_step) => {
	    });
		if (_NoticeLoader.IsReady())
        {
            yield return _NoticeLoader.LoadMainAsset("notice", notice_name, typeof(UnityEngine.Object), (UnityEngine.Object asset) => {
				if(asset != null){
					// The scene is checked again because the load finishes asynchronously and the
					// menu may have been left by then. For tv, focus moves to the notice's button
					// by its hierarchy path.
					if(   Application.loadedLevelName.Equals("Menu") 
					   || Application.loadedLevelName.Equals("MenuLandscape")) {
						Instantiate(asset);
						if(tv) {
							Helper.SetFirstSelected(GameObject.Find("notice_tv(Clone)/Panel/Button").gameObject);
						}
					}
				}
			});
            _NoticeLoader.Unload(false);
        }
	}

	//mak set theme
	private bool _Load;
	/// <summary>
	/// _Load decides in LoadTV between resuming the two-player save (true) and loading the new
	/// board (false). The ready flags are set in Update.
	/// </summary>
	private bool _Joy1Ready;
	private bool _Joy2Ready;
	public void SetMakTheme(int theme)
	{
		// Only stores the value; PlayerPrefs and ChangeMakTheme are untouched.
		_MakTheme = theme;
	}
	public void OpenThemeSetting()
	{
		_ThemeSetting.SetToggleFirst();
		ShowPopup(_CanvasTheme);
	}

	public void ChangeMakTheme()
	{
		// The stored index is copied into Game.instance first, then each CapsTheme piece is asked
		// to refresh.
		Game.instance._MakThemeIdx = PlayerPrefs.GetInt(Const.MAK_THEME, Const.MAK_THEME_DEFAULT);
		_Menu.ChangeMak();
		_AiOption1.ChangeMak();
		_AiOption2.ChangeMak();
	}

	private string _Joy1TextDefault = GameText.TXT_JOY1_PRESS_A;
	private string _Joy2TextDefault = GameText.TXT_JOY2_PRESS_A;
	private bool _JoyDetectKey;
	public void ShowControllerSetting()
	{
		// Hides the continue popup, forces the two-player board swap, focuses TwoControl and
		// resets labels, flags and toggles. It then arms detection 0.1 s later through JoyDetect.
		HidePopup(_CanvasContinue);
		_BTNTWO.GetComponent<SwapBoards>()._Swap = true;
		_BTNTWO.GetComponent<SwapBoards>().Swap();
		Helper.SetFirstSelected(_TwoControl);
		//update joy all
		_Joy1Text.text = _Joy1TextDefault;
		_Joy2Text.text = _Joy2TextDefault;
		_Joy1Ready = false;
		_Joy2Ready = false;
		_Joy1Toggle.isOn = _Joy1Ready;
		_Joy2Toggle.isOn = _Joy2Ready;
		StartCoroutine(JoyDetect());
	}

	public void LoadTVTwoPlayer(bool two_joy)
	{
		// The joystick mode is stored in Game.instance before the delayed scene load.
		Game.instance._UseTwoControl = two_joy;
		StartCoroutine(LoadTV());
	}

	IEnumerator LoadTV()
	{
		yield return new WaitForSeconds(0.1f);
		// After a 0.1 s wait, either resumes the two-player save or loads "GameLandscape2"
		// directly.
		if(_Load) {
			Game.instance.LoadGame(Const.SAVE_GAME_PLAYER, "GameLandscape2");
		} else {
			Application.LoadLevel("GameLandscape2");
		}
	}

	public void CloseTvTwoPlayer()
	{
		// Resets the same state ShowControllerSetting sets and disarms detection immediately.
		HidePopup(_CanvasContinue);
		_Joy1Text.text = _Joy1TextDefault;
		_Joy2Text.text = _Joy2TextDefault;
		_Joy1Ready = false;
		_Joy2Ready = false;
		_Joy1Toggle.isOn = _Joy1Ready;
		_Joy2Toggle.isOn = _Joy2Ready;
		_JoyDetectKey = false;
	}

	IEnumerator JoyDetect()
	{
		yield return new WaitForSeconds(0.1f);
		_JoyDetectKey = true;
	}

	public void ConfirmBuyMak(int index){
		// The index is kept for GetBuyMakIndex and given to the confirm popup before it is shown.
		_BuyMakIndex = index;
		_CanvasConfirmBuyMak.GetComponent<ConfirmBuyMak>().Init(index);
		ShowPopup(_CanvasConfirmBuyMak);
	}
	private int _BuyMakIndex;

	public int GetBuyMakIndex()
	{
		return _BuyMakIndex;
	}
}
