/*
 * Drives the match screen across the Game, GameLandscape and GameLandscape2 scenes. Awake switches
 * the music. Start sizes the eight-by-eight board and the player areas from the root rect,
 * configures both PlayerLayouts before their Init, and gives BoardScript its cell size and the
 * areas around _P1Die and _P2Die before its Init. Update sends the Escape key to the settings and
 * tutorial popups, and ShowPopup and HidePopup pause and resume the clock through
 * Game.instance._IsTimePaused. The end, draw, new-game, undo, rating and exit handlers update
 * stored counters and saves, and load the next scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class SceneGame : MonoBehaviour
{
    public Canvas _canvasEndgame;
    public Text _EndgameText;
    public GameObject _MakBlack;
    public GameObject _MakWhite;
    public GameObject _AITime;
    public GameObject _Board;
    public GameObject _Mak;
    public GameObject _P1;
    public GameObject _P2;
    public GameObject _P1Die;
    public GameObject _P2Die;
    public GameObject _TurnStatus;
    public GameObject _BlocksInteract;
    public Canvas _CanvasSettings;
    public GameObject _TableTop;
    public GameObject _TableBottom;
    public Canvas _CanvasRateUs;
    public GameObject _Banner;
    public EventSystem _EventSystem;
    public GameObject _UndoButton;
    public GameObject _HilightTV;
    public GameObject _RenderCamera;
    public RectTransform _Screen1;
    public RectTransform _Screen2;
    public GameObject _TutorialButton;
    public GameObject _Tutorials;
    public Canvas _CanvasTutorial;
    public Text _TxtRateUs;

    private void Awake()
    {
        Game.instance.GetSoundManager().ChangeBGMPlay();
        Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.PLAY_PHASE_START);

        // Only scenes that assign this text field get the rate-us text.
        if(_TxtRateUs != null) {
            _TxtRateUs.text = GameText.TXT_RATE_US;
        }
    }

    private void Start()
    {
        // The board and table sizes are all derived from this object's rect.
        float width = this.transform.GetComponent<RectTransform>().sizeDelta.x;
        float height = this.transform.GetComponent<RectTransform>().sizeDelta.y;
        if (Application.loadedLevelName.Equals("GameLandscape2"))
        {
            // In GameLandscape2 the board takes only part of the width, so the width is divided by
            // 2.3 before the cells are computed.
            width = width / 2.3f;
        }
        // The cell size is floored so that eight whole cells fit: a width of 1080 gives 135 and a
        // 1080 board. GameLandscape uses the height instead.
        int pixel = Mathf.FloorToInt(width / 8);
        if (Application.loadedLevelName.Equals("GameLandscape"))
        {
            pixel = Mathf.FloorToInt(height / 8);
        }
        // The leftover height is split evenly above and below the board: a height of 1920 with a
        // 1080 board leaves 420 for each table.
        float tableHeight = (height - (pixel * 8)) / 2;
        _Board.GetComponent<RectTransform>().sizeDelta = new Vector2(pixel * 8, pixel * 8);
        _Board.GetComponent<GridLayoutGroup>().cellSize = new Vector2(pixel, pixel);
        _Mak.GetComponent<RectTransform>().sizeDelta = new Vector2(pixel * 8, pixel * 8);
        // _HilightTV is sized to one cell everywhere except the Game scene.
        if (!Application.loadedLevelName.Equals("Game"))
        {
            _HilightTV.GetComponent<RectTransform>().sizeDelta = new Vector2(pixel, pixel);
        }

        if (Application.loadedLevelName.Equals("Game"))
        {
            _P1.GetComponent<RectTransform>().sizeDelta = new Vector2(0, tableHeight);
            _P2.GetComponent<RectTransform>().sizeDelta = new Vector2(0, tableHeight);
            // The portrait is three quarters of the table height, floored: 420 gives 315.
            _P1.GetComponent<PlayerLayout>().SetimgSize(Mathf.FloorToInt(tableHeight * 3 / 4));
            _P2.GetComponent<PlayerLayout>().SetimgSize(Mathf.FloorToInt(tableHeight * 3 / 4));
            _TableTop.GetComponent<RectTransform>().sizeDelta = new Vector2(0, tableHeight);
            _TableBottom.GetComponent<RectTransform>().sizeDelta = new Vector2(0, tableHeight);

            // Screens narrower than this width-to-height ratio get the tutorial button lowered;
            // for example, 540 by 1080 gives 0.5.
            if (width / height < 0.5859375f)
            {
                _TutorialButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-5, -110f);
            }

            // These setters must run before Init below, which reads the stored values. Each value
            // comes from Helper.YMaxRatio with the screen width and height.
            _P1.GetComponent<PlayerLayout>().SetTextYPos(Helper.YMaxRatio(10f, 21f, width, height));
            _P2.GetComponent<PlayerLayout>().SetTextYPos(Helper.YMaxRatio(10f, 21f, width, height));
            _P1.GetComponent<PlayerLayout>().SetTimeYPos(Helper.YMaxRatio(-28, -48, width, height));
            _P2.GetComponent<PlayerLayout>().SetTimeYPos(Helper.YMaxRatio(-28, -48, width, height));
            _P1.GetComponent<PlayerLayout>().SettextSize(Helper.YMaxRatio(33f, 50f, width, height));
            _P2.GetComponent<PlayerLayout>().SettextSize(Helper.YMaxRatio(33f, 50f, width, height));
            _P1.GetComponent<PlayerLayout>().SetWH(width, height);
            _P2.GetComponent<PlayerLayout>().SetWH(width, height);
        }
        // Init runs in every scene, but the stored layout values are applied only in Game.
        _P1.GetComponent<PlayerLayout>().Init(Game.instance._P1);
        _P2.GetComponent<PlayerLayout>().Init(Game.instance._P2);

        // In two-player Game scenes the second player's panel is flipped after its Init.
        if (Application.loadedLevelName.Equals("Game") && Game.instance.IsPlayWithPlayer())
        {
            _P2.GetComponent<PlayerLayout>().SetRotation();
        }
        // Board setup runs only when a BoardScript is present, and SetPixel and SetDieArea must
        // come before Init.
        if (_Board.GetComponent<BoardScript>() != null)
        {
            _Board.GetComponent<BoardScript>().SetPixel(pixel);
            // The area is half of _P1Die's rect size by default, 0.44 of it in GameLandscape, and
            // a fixed 1.8 by 0.6 in GameLandscape2. The positions passed are world positions.
            Vector2 areaWidthHeight = new Vector2(_P1Die.GetComponent<RectTransform>().rect.width * 0.5f,
                _P1Die.GetComponent<RectTransform>().rect.height * 0.5f);
            if (Application.loadedLevelName.Equals("GameLandscape"))
            {
                areaWidthHeight = new Vector2(_P1Die.GetComponent<RectTransform>().rect.width * 0.44f,
                _P1Die.GetComponent<RectTransform>().rect.height * 0.44f);
            }
            if (Application.loadedLevelName.Equals("GameLandscape2"))
            {
                areaWidthHeight = new Vector2(1.8f, 0.6f);
            }
            _Board.GetComponent<BoardScript>().SetDieArea(_P1Die.transform.position, _P2Die.transform.position,
                areaWidthHeight);
            _Board.GetComponent<BoardScript>().Init(_EventSystem);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // This branch covers the Game scene and both landscape scenes under joystick control.
            if (Application.loadedLevelName.Equals("Game") ||
                (Application.loadedLevelName.Equals("GameLandscape") && Game.instance._ControlType == Game.ControlType.JOY) ||
                (Application.loadedLevelName.Equals("GameLandscape2") && Game.instance._ControlType == Game.ControlType.JOY))
            {
                // Escape toggles settings. It closes settings if they are open; otherwise it opens
                // them only when no end screen, settings or blocking overlay is active, and in
                // GameLandscape only when no tutorial canvas is active.
                if (_CanvasSettings.isActiveAndEnabled)
                {
                    HidePopup(_CanvasSettings);
                }
                else
                {
                    if (!_canvasEndgame.isActiveAndEnabled &&
                        !_CanvasSettings.isActiveAndEnabled &&
                        !_BlocksInteract.activeInHierarchy)
                    {
                        if (Application.loadedLevelName.Equals("GameLandscape"))
                        {
                            if (!_CanvasTutorial.isActiveAndEnabled)
                                ShowPopup(_CanvasSettings);
                        }
                        else
                            ShowPopup(_CanvasSettings);
                    }
                }

                // The open tutorial popup is the first _Tutorials child whose animator has On set.
                // It is exited only while the tutorial state is above zero.
                if (Game.instance._TutorialState > 0 && IndexTutorialOn() >= 0)
                {
                    GameObject popup = _Tutorials.GetComponent<TutorialHandler>()._Tutorials[IndexTutorialOn()];
                    _Tutorials.GetComponent<TutorialHandler>().ExitTutorial(popup);
                }

                // Closing the tutorial canvas through HidePopup also clears the pause flag.
                if (_CanvasTutorial != null && _CanvasTutorial.isActiveAndEnabled)
                {
                    HidePopup(_CanvasTutorial);
                }

            }
            else
            {
                // The remaining cases take the same steps as the branch above.
                if (_CanvasSettings.isActiveAndEnabled)
                {
                    HidePopup(_CanvasSettings);
                }
                else
                {
                    if (!_canvasEndgame.isActiveAndEnabled &&
                        !_CanvasSettings.isActiveAndEnabled &&
                        !_BlocksInteract.activeInHierarchy)
                    {
                        if (Application.loadedLevelName.Equals("GameLandscape"))
                        {
                            if (!_CanvasTutorial.isActiveAndEnabled)
                                ShowPopup(_CanvasSettings);
                        }
                        else
                            ShowPopup(_CanvasSettings);
                    }
                }

                if (Game.instance._TutorialState > 0 && IndexTutorialOn() >= 0)
                {
                    GameObject popup = _Tutorials.GetComponent<TutorialHandler>()._Tutorials[IndexTutorialOn()];
                    _Tutorials.GetComponent<TutorialHandler>().ExitTutorial(popup);
                }

                if (_CanvasTutorial != null && _CanvasTutorial.isActiveAndEnabled)
                {
                    HidePopup(_CanvasTutorial);
                }
            }
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        // Nothing is saved once the game has ended, or before the history has any entry.
        if (_Board.GetComponent<BoardScript>() != null && _Board.GetComponent<BoardScript>().GetEndGame())
        {
            return;
        }
        if (Game.instance.GetHistory().Count == 0)
        {
            return;
        }
        // Losing focus saves to the AI slot or the two-player slot, depending on mode; regaining
        // focus does nothing.
        if (focusStatus == false)
        {
            if (Game.instance.IsPlayWithAI())
                Game.instance.SaveGame(Const.SAVE_GAME_AI);
            else
                Game.instance.SaveGame(Const.SAVE_GAME_PLAYER);
        }
    }

    public void UndoButton()
    {
        // When _UndoFree is 1, an undo first needs CheckUsePoint to pass for Const.POINT_UNDO,
        // which is then passed to UpdatePoint. If the check fails, the method returns without
        // undoing. Any other value skips the check.
        if (Game.instance._UndoFree == 1)
        {
            if (Game.instance.CheckUsePoint(Const.POINT_UNDO))
            {
                Game.instance.UpdatePoint(Const.POINT_UNDO);
            }
            else
            {
                return;
            }
        }
        _Board.GetComponent<BoardScript>().Undo();
    }

    /// <summary>
    /// color is the losing side. Against the AI the player loses when it matches their colour, and
    /// in two-player games BLACK shows that white wins.
    /// </summary>
    public void EndGame(int color)
    {
        // The save is cleared and the end-game counter raised before anything else, so RatePopup
        // below sees the new count.
        ClearSaveGame();
        CountEndGame();
        ShowPopup(_canvasEndgame);
        if (Game.instance.IsPlayWithAI())
        {
            if ((Game.instance.IsPlayerPlayBlack() && color == Const.BLACK) ||
                (!Game.instance.IsPlayerPlayBlack() && color == Const.WHITE))
            {
                Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.PLAY_PHASE_END_LOSE);
                _EndgameText.text = GameText.TXT_YOU_LOSE;
            }
            else
            {
                Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.PLAY_PHASE_END);
                _EndgameText.text = GameText.TXT_YOU_WIN;
                // The rating prompt can follow only a player win against the AI, or any two-player
                // result.
                RatePopup();
            }
        }
        else if (Game.instance.IsPlayWithPlayer())
        {
            Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.PLAY_PHASE_END);
            if (color == Const.BLACK)
            {
                _EndgameText.text = GameText.TXT_WHITE_WINS;
                _MakBlack.SetActive(false);
                _MakWhite.SetActive(true);
            }
            else
            {
                _EndgameText.text = GameText.TXT_BLACK_WINS;
                _MakBlack.SetActive(true);
                _MakWhite.SetActive(false);
            }
            RatePopup();
        }
        // The result text sits higher in AI games and lower in two-player games, where _MakBlack
        // or _MakWhite is also shown.
        if (Game.instance.IsPlayWithAI())
        {
            _EndgameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 20);
        }
        else if (Game.instance.IsPlayWithPlayer())
        {
            _EndgameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -55f);
        }
        Game.instance._IsTimePaused = true;
    }

    /// <summary>
    /// A draw hides both _MakBlack and _MakWhite, and only two-player draws may bring up the rating
    /// prompt. ShowPopup pauses the clock.
    /// </summary>
    public void DrawGame()
    {
        Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.PLAY_PHASE_END);
        ClearSaveGame();
        CountEndGame();
        _EndgameText.text = GameText.TXT_DRAW;
        _MakBlack.SetActive(false);
        _MakWhite.SetActive(false);
        ShowPopup(_canvasEndgame);
        if (Game.instance.IsPlayWithPlayer())
        {
            RatePopup();
        }
    }

    public void ExitScene(Canvas canvas_popup)
    {
        // The board is marked ended before the scene is left, and OnApplicationFocus returns early
        // when GetEndGame is true.
        _Board.GetComponent<BoardScript>().SetEndGame(true);
        Game.instance.GetSoundManager().ChangeBGMTitle();
        HidePopup(canvas_popup);
        Game.instance._TutorialState = Const.TUT_NONE;
        // Landscape scenes return to MenuLandscape, and every other scene returns to Menu.
        if (Application.loadedLevelName.Equals("GameLandscape") || Application.loadedLevelName.Equals("GameLandscape2"))
        {
            Application.LoadLevel("MenuLandscape");
        }
        else
        {
            Application.LoadLevel("Menu");
        }
    }

    public void NewGame()
    {
        _Board.GetComponent<BoardScript>().SetGameStart(false);
        Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK);
        // Both players swap colours for the next game and keep their type, name and image; the AI
        // and two-player branches do the same.
        if (Game.instance.IsPlayWithAI())
        {
            Game.instance._P1 = new Game.PlayerData(Game.instance._P1._Type, Game.instance._P1._Name,
                (Game.instance._P1._Color == Const.BLACK) ? Const.WHITE : Const.BLACK, Game.instance._P1._Image);
            Game.instance._P2 = new Game.PlayerData(Game.instance._P2._Type, Game.instance._P2._Name,
                (Game.instance._P2._Color == Const.BLACK) ? Const.WHITE : Const.BLACK, Game.instance._P2._Image);
        }
        else if (Game.instance.IsPlayWithPlayer())
        {
            Game.instance._P1 = new Game.PlayerData(Game.instance._P1._Type, Game.instance._P1._Name,
                (Game.instance._P1._Color == Const.BLACK) ? Const.WHITE : Const.BLACK, Game.instance._P1._Image);
            Game.instance._P2 = new Game.PlayerData(Game.instance._P2._Type, Game.instance._P2._Name,
                (Game.instance._P2._Color == Const.BLACK) ? Const.WHITE : Const.BLACK, Game.instance._P2._Image);
        }
        // A new board is set up with the swapped players, and then the current scene is reloaded.
        Game.instance.NewGameBoard(Game.instance._P1, Game.instance._P2);
        Game.instance._IsTimePaused = false;
        if (Application.loadedLevelName.Equals("GameLandscape"))
        {
            Application.LoadLevel("GameLandscape");
        }
        else if (Application.loadedLevelName.Equals("GameLandscape2"))
        {
            Application.LoadLevel("GameLandscape2");
        }
        else
        {
            Application.LoadLevel("Game");
        }
        // Marks the tutorial state as who-plays-first for the reloaded scene.
        Game.instance._TutorialState = Const.TUT_WHO_PLAY_FIRST;
    }

    public void TutorialManage()
    {
        _Tutorials.GetComponent<TutorialHandler>().ShowTutorial();
        _TutorialButton.GetComponent<Animator>().SetBool("On", true);
    }

    /// <summary>
    /// Returns the index of the first _Tutorials child whose animator has On set, or -1 when none
    /// does or _Tutorials is unassigned. Each child needs an Animator.
    /// </summary>
    private int IndexTutorialOn()
    {
        int index = -1;
        if (_Tutorials != null)
        {
            for (int i = 0; i < _Tutorials.transform.childCount; i++)
            {
                if (_Tutorials.transform.GetChild(i).gameObject.GetComponent<Animator>().GetBool("On"))
                {
                    index = i;
                    break;
                }
            }
        }

        return index;
    }

    public void ShowPopup(Canvas canvas_popup)
    {
        // Showing any popup pauses the clock. The banner is shown only for settings in the Game
        // scene.
        Helper.ShowPopup(canvas_popup, _BlocksInteract);
        Game.instance._IsTimePaused = true;
        if (canvas_popup == _CanvasSettings)
        {
            if (Application.loadedLevelName.Equals("Game"))
                _Banner.GetComponent<dmlmakhos.BannerController>().DoShow(true);
        }
    }

    public void HidePopup(Canvas canvas_popup)
    {
        // Hiding any popup clears the selection, resumes the clock and hides the banner, whichever
        // popup it was.
        Helper.ClearSelected();
        Helper.HidePopup(canvas_popup, _BlocksInteract);
        Game.instance._IsTimePaused = false;
        _Banner.GetComponent<dmlmakhos.BannerController>().DoShow(false);
    }

    private void ClearSaveGame()
    {
        if (Game.instance.IsPlayWithAI())
            Game.instance.ClearSaveGame(Const.SAVE_GAME_AI);
        else
            Game.instance.ClearSaveGame(Const.SAVE_GAME_PLAYER);
    }

    private void CountEndGame()
    {
        // Finished games are counted only in the Game scene, and a missing key reads as 0.
        if (Application.loadedLevelName.Equals("Game"))
        {
            int count = PlayerPrefs.GetInt(Const.ENDGAMES);
            PlayerPrefs.SetInt(Const.ENDGAMES, count + 1);
        }
    }

    private void RatePopup()
    {
        if (Application.loadedLevelName.Equals("Game"))
        {
            int endGames = PlayerPrefs.GetInt(Const.ENDGAMES);
            bool rate = PlayerPrefs.GetInt(Const.RATEUS, 1) != 0;
            // The prompt appears from the third counted game onward unless rating was turned off;
            // RATEUS defaults to on.
            if (endGames >= 3 && rate)
            {
                Helper.ShowPopup(_CanvasRateUs, _BlocksInteract);
            }
        }
    }

    public void RateLater()
    {
        Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK);
        // Resetting the count holds back the prompt until three more Game-scene endings.
        PlayerPrefs.SetInt(Const.ENDGAMES, 0);
        _CanvasRateUs.gameObject.SetActive(false);
    }

    public void DoNotRate()
    {
        Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK);
        // Turns the prompt off for good, then calls Helper.SendEmail.
        PlayerPrefs.SetInt(Const.RATEUS, 0);
        _CanvasRateUs.gameObject.SetActive(false);
        Helper.SendEmail();
    }

    public void RateUs()
    {
        Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK);
        Helper.RateUs();
        // Rating turns the prompt off for good as well.
        PlayerPrefs.SetInt(Const.RATEUS, 0);
        _CanvasRateUs.gameObject.SetActive(false);
    }

    public void StartLoadImage(string url)
    {
        // The coroutine is started by name, so the URL arrives as an object and LoadImage casts it
        // back to a string.
        StartCoroutine("LoadImage", url);
    }

    IEnumerator LoadImage(object url)
    {
        WWW www = new WWW((string)url);
        yield return www;
        // On any error the coroutine stops and _P1ImgGS keeps its value.
        if (!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }
        Texture2D texture = www.texture;
        // The sprite covers the whole texture with a centred pivot, and Game.instance.UpdateP1Data
        // is called afterwards.
        Game.instance._P1ImgGS = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
            new Vector2(0.5f, 0.5f));
        Game.instance.UpdateP1Data();
    }

    public void CancelButton()
    {
        _Board.GetComponent<BoardScript>().ShowSelectionSource();
    }

    /// <summary>
    /// Select and deselect drive the same On flag that TutorialManage sets.
    /// </summary>
    public void TutorialButtonSelect()
    {
        _TutorialButton.GetComponent<Animator>().SetBool("On", true);
    }

    public void TutorialButtonDeselect()
    {
        _TutorialButton.GetComponent<Animator>().SetBool("On", false);
    }
}
