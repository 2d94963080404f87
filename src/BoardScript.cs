/*
 * Drives the on-screen 8x8 board for a two-sided piece game whose state lives in the shared Game
 * singleton: it builds tile and piece objects, highlights legal sources and destinations, applies
 * player moves and single jump steps, plays AI moves one hop at a time, scatters captured pieces
 * into side areas, and detects end and draw conditions. Init must run first (after SetPixel and
 * SetDieArea, whose values it uses for layout). Each move then goes through Game.NextTurn with the
 * new board, UpdateBoard to recompute move lists and highlights, and UpdateMak to animate pieces
 * and check for an ending. The public NextTurn advances turns: it either starts an AI search,
 * which Update polls every frame, or shows selections for the human. The board, Game.instance's
 * _LastMove, _EatCount, _ChangeTurn and _DrawCount, and the fields _CurrentAllMove,
 * _CurrentAllJump and _SourcePosition are shared across these methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using checker;

/// <summary>
/// Tiles and pieces are indexed by square 0..63, with row = index / 8 and column = index % 8; the
/// same index addresses _Tile, board tiles and move src/dst values.
/// </summary>
public class BoardScript : MonoBehaviour
{
	/// <summary>
	/// Board side length; loops cover BOARDSIZE*BOARDSIZE = 64 squares.
	/// </summary>
	private const int BOARDSIZE = 8;
	
	public GameObject _BlackTile;
	public GameObject _WhiteTile;
	public GameObject _MakParent;
	public GameObject _MakTile;
	
	private Game _Game;
	/// <summary>
	/// One TileScript per square, filled in Init in square order, so _Tile[i] is square i.
	/// </summary>
	private TileScript[] _Tile;
	/// <summary>
	/// Legal moves for the side to move, recomputed by UpdateBoard from either the current board or
	/// a mid-jump board; moves with a non-empty middle list are jumps with intermediate landing
	/// squares.
	/// </summary>
	private List<Move> _CurrentAllMove;
	private List<Move> _CurrentAllJump;
	/// <summary>
	/// Square whose moves are currently shown, or -1 when none; Move and MoveStep do nothing while
	/// it is -1.
	/// </summary>
	private int _SourcePosition;
	/// <summary>
	/// Live piece objects on the board; captured ones are removed from here and added to the black
	/// or white die list.
	/// </summary>
	private List<GameObject> _ListMak;
	/// <summary>
	/// Captured piece objects kept in the side areas; UpdateMak() trims them so pieces on board
	/// plus captured never exceed 12 per color.
	/// </summary>
	private List<GameObject> _ListWhiteDie;
	private List<GameObject> _ListBlackDie;
	/// <summary>
	/// Centers of the side areas where captured pieces land; _MaxRDie is the width and height of
	/// the random scatter around them.
	/// </summary>
	private Vector3 _WhiteDie;
	private Vector3 _BlackDie;
	private Vector2 _MaxRDie;
	/// <summary>
	/// Side length of one tile in UI units, used for piece placement, sizes and the tile number
	/// font.
	/// </summary>
	private int _Pixel;
	public Sprite _BlackDestination;
	public Sprite _WhiteDestination;	
	public Sprite _BlackKingDestination;	
	public Sprite _WhiteKingDestination;	
	private AIThread _AI;
	private AIThread _AIHint;
	/// <summary>
	/// True from the moment the AI's turn begins until its whole move has been committed; Update
	/// polls the AI thread only while this is set.
	/// </summary>
	private bool _WaitingForResult;
	/// <summary>
	/// Set by UpdateMak when the last applied move removed at least one piece.
	/// </summary>
	private bool _DieThisTurn;
	/// <summary>
	/// True while destination squares are shown for a selected source; affects undo availability
	/// outside the "Game" scene.
	/// </summary>
	private bool _ShowDST;
	/// <summary>
	/// Landing square and board of the last human jump step, consumed by
	/// SetShowSelectionDestination to continue the same jump; -1 and null when nothing is pending.
	/// </summary>
	private int _NextStepDST;
	private Board _NextStepBoard;
	private bool _GameEnd;
	private bool _Draw;
	/// <summary>
	/// Gate for playing AI jump steps one at a time: Update clears it when it plays a step, and
	/// NextTurn or Undo sets it again so the next step can be played.
	/// </summary>
	private bool _AIReady;
	/// <summary>
	/// Squares left by earlier steps of the current multi-step jump, kept highlighted as last-move
	/// sources until a full move clears the list.
	/// </summary>
	private List<int> _LastmoveStep;
	/// <summary>
	/// Index of the next hop to play within the AI move's middle list; a value equal to
	/// middle.Count means the final hop to move.dst.
	/// </summary>
	private int _AIStep;
	/// <summary>
	/// Source of the AI's final hop once it has been played step by step, or -1; when set, Update
	/// skips animating the committed move because the steps already moved the piece.
	/// </summary>
	private int _AISRC;
	private bool _CanUndo;
	/// <summary>
	/// Seconds since the last move; above 3 the last-move highlights start fading.
	/// </summary>
	private float _TurnTime;
	/// <summary>
	/// Whether the mak type of the moving piece is above 1; passed to Game.NextTurn with the
	/// committed board.
	/// </summary>
	private bool _HosMove;
	/// <summary>
	/// Square picked while it was not selectable, or -1; NextTurn uses it to show destinations or a
	/// move preview once the turn changes.
	/// </summary>
	private int _PlayerSelect;
	private float _HmmTime;
	private bool _GameStart;
	private EventSystem _EventSystem;
	private GameObject _LastSelect;
	/// <summary>
	/// Collects candidate tiles across CalSelectMak calls until the expected count is reached, then
	/// SelectMak picks the one to focus.
	/// </summary>
	private List<int> _Selectable;
	private SceneGame _SceneGame;
	/// <summary>
	/// Selected object from the previous frame, used in GameLandscape to detect focus leaving a
	/// tile.
	/// </summary>
	private GameObject _LastSelectedGameObject;

    /// <summary>
    /// Hint search state: _WaitForHint makes Update poll _AIHint, and _CanUseHint limits ShowHint
    /// to one search per human turn.
    /// </summary>
    private bool _WaitForHint;
    private bool _CanUseHint;

    public bool GetDieThisTurn() {
		return _DieThisTurn;
	}
	
	public bool GetShowDst() {
		return _ShowDST;
	}
	
	public bool GetAiThink() {
		return _WaitingForResult;
	}
	
	/// <summary>
	/// Undo needs both the local flag and the game history to allow it; outside the "Game" scene it
	/// is also refused while destinations are shown.
	/// </summary>
	public bool GetCanUndo() {
		if (Application.loadedLevelName.Equals("Game")) {
			return _CanUndo && Game.instance.CanUndo();
		} else {
			return _CanUndo && Game.instance.CanUndo() && !_ShowDST;
		}
	}
	
	public bool GetEndGame() {
		return _GameEnd || _Draw;
	}
	
	/**
	 * SET
	 */
	public void SetPixel(int p) {
		_Pixel = p;
	}
	
	public void SetDieArea(Vector3 black, Vector3 white, Vector2 area) {
		_BlackDie = black;
		_WhiteDie = white;
		_MaxRDie = area;
	}
	
	public void SetShowDst(bool set) {
		_ShowDST = set;
	}
	
	public void SetPlayerSelect(int set) {
		_PlayerSelect = set;
	}
	
	public void SetEndGame(bool set) {
		_GameEnd = set;
	}
	
	public void SetGameStart(bool set) {
		_GameStart = set;
	}
	
	public void SetLestSelect(GameObject set) {
		_LastSelect = set;
	}
	
	/// <summary>
	/// Loads default destination sprites from Resources; SetMakTheme, called from Init, overwrites
	/// them with the theme's versions when the theme has the needed components.
	/// </summary>
	void Awake(){
		_BlackDestination = Resources.Load<Sprite>("_ui/_mak/black");
		_WhiteDestination = Resources.Load<Sprite>("_ui/_mak/white");
		_BlackKingDestination = Resources.Load<Sprite>("_ui/_mak/black_king");
		_WhiteKingDestination = Resources.Load<Sprite>("_ui/_mak/white_king");
	}
	
	/// <summary>
	/// Sets up the board for a new or resumed game and decides who moves first. SetPixel must
	/// already have been called, since tile fonts and piece positions are computed from _Pixel
	/// here.
	/// </summary>
	public void Init(EventSystem es) {
		_Game = Game.instance;
        _Game._UndoUsed = false;
        RectTransform rt = GetComponent<RectTransform>();
		_ListMak = new List<GameObject>();
		_ListWhiteDie = new List<GameObject>();
		_ListBlackDie = new List<GameObject>();
        SetMakTheme();
		_GameEnd = false;
		_Draw = false;
		_AIReady = true;
		_AISRC = -1;
		_LastmoveStep = new List<int>();
		_AIStep = 0;
		_CanUndo = true;
		_TurnTime = 0;
		_HosMove = false;
		_PlayerSelect = -1;
		_HmmTime = 0;
		_GameStart = false;
        _WaitForHint = false;
        
		_EventSystem = es;
		// SceneGame sits three transform levels above the board; it may be absent, so its uses are
		// null-checked in most places.
		_SceneGame = transform.parent.parent.parent.GetComponent<SceneGame>();
		_Selectable = new List<int>();

        // An empty history means a fresh game, so per-turn counters are reset; in
        // player-versus-player with P1 on white, _ChangeTurn starts true, matching the rule
        // NextTurn uses for which side is to move.
        List<Game.HistoryEntry> historyList = Game.instance.GetHistory();
        if (historyList.Count == 0)
        {
            Game.instance._LastMove = 0;
            Game.instance._EatCount = 0;
            Game.instance._DrawCount = 0;
            Game.instance._ChangeTurn = false;
            if (Game.instance.IsPlayWithPlayer() && Game.instance._P1._Color == Const.WHITE)
            {
                Game.instance._ChangeTurn = true;
            }
        }
		
		_Tile = new TileScript[64];

		// When the human plays white, the grid fills from the lower right so the board is seen
		// from the other side; AddMak mirrors piece positions the same way.
		if (!_Game.IsPlayerPlayBlack()) {
			GridLayoutGroup grid = transform.GetComponent<GridLayoutGroup>();
			grid.startCorner = GridLayoutGroup.Corner.LowerRight;
		}
        
        if (Application.loadedLevelName.Equals("GameLandscape2"))
        {
            ChangeControl();
        }
        
        // Creates all 64 tiles; each tile is named "tile"+index, which SelectMak later parses back
        // with Substring(4).
        for (int i=0; i<BOARDSIZE*BOARDSIZE; i++) {
			GameObject go = Instantiate(IsBlackTile(i) ? _BlackTile : _WhiteTile);
			go.name = "tile"+i;
			Transform t = go.transform.Find("Number");
			if (t != null) {
				// Number label shared by each pair of squares: i=0 and i=1 both show 1, i=2 shows
				// 2, i=9 shows 5, giving labels 1..32.
				t.GetComponent<Text>().text = (Mathf.Ceil((i+1)/2f)).ToString();
				t.GetComponent<Text>().fontSize = Mathf.CeilToInt(_Pixel/3f);
			}
			RectTransform trans = go.GetComponent<RectTransform>();
			trans.SetParent(rt,false);
			TileScript script = go.GetComponent<TileScript>();
			script.Setup(this);
			_Tile[i] = script;
			// Pieces are created with play set to true so they run their appearing animation at
			// start.
			AddMak(Helper.BoardToMakType(_Game.current_board.GetTile(i)), i, true);
		}
		
		// Falls back to the first AI level when none was chosen.
		if (_Game._SelectedAI == null){
			_Game._SelectedAI = _Game._AILV[0];
		}
		// Easy levels use SimpleNegamax with BasicEval, others IterativeNegamax with OpenPathEval;
		// a positive _Random wraps either search in AIRandom.
		if (_Game._SelectedAI._EasyMode) {
			if (_Game._SelectedAI._Random > 0) {
				_AI = new AIThread(new AIRandom(new SimpleNegamax(new BasicEval(), _Game._SelectedAI._Time, _Game._SelectedAI._Depth, _Game._SelectedAI._RandomTurn, true), _Game._SelectedAI._Random));
			} else {
				_AI = new AIThread(new SimpleNegamax(new BasicEval(), _Game._SelectedAI._Time, _Game._SelectedAI._Depth, _Game._SelectedAI._RandomTurn, true));
			}
		} else {
			if (_Game._SelectedAI._Random > 0) {
				_AI = new AIThread(new AIRandom(new IterativeNegamax(new OpenPathEval(), _Game._SelectedAI._Time, _Game._SelectedAI._Depth, _Game._SelectedAI._RandomTurn, true), _Game._SelectedAI._Random));
			} else {
				_AI = new AIThread(new IterativeNegamax(new OpenPathEval(), _Game._SelectedAI._Time, _Game._SelectedAI._Depth, _Game._SelectedAI._RandomTurn, true));
			}
		}

        // If the human is to move, hints are enabled and the turn feedback plays now; otherwise
        // the AI's first search starts from WaitAiStartGame after a delay.
        if (Game.instance.IsPlayWithAI()) {
            if ((Game.instance.IsPlayerPlayBlack() && Game.instance.current_board.GetColor() == Const.BLACK) ||
                        (!Game.instance.IsPlayerPlayBlack() && Game.instance.current_board.GetColor() == Const.WHITE))
            {
                _CanUseHint = true;
                _WaitingForResult = false;
                if (_SceneGame != null) {
                    _SceneGame._AITime.SetActive(false);
                    _SceneGame._AITime.GetComponent<CanvasGroup>().blocksRaycasts = false;
                    if (Helper.CheckShowDrawCount())
                    {
                        _SceneGame._TurnStatus.GetComponent<Animator>().SetTrigger("NextTurn");
                        _SceneGame._TurnStatus.GetComponentInChildren<Text>().text = string.Format(GameText.TXT_NOTIFY_SAME_TRICK, Helper.ShowDrawCount());
                        SetTutorialStateSameTrick();
                    }
                }
                FeedBackTurn(true);
            }
            else
            {
                _CanUseHint = false;
                StartCoroutine("WaitAiStartGame");
            }
		} else if (Game.instance.IsPlayWithPlayer()) {
            _CanUseHint = true;
            if (_SceneGame != null)
            {
                if (Helper.CheckShowDrawCount())
                {
                    _SceneGame._TurnStatus.GetComponent<Animator>().SetTrigger("NextTurn");
                    _SceneGame._TurnStatus.GetComponentInChildren<Text>().text = string.Format(GameText.TXT_NOTIFY_SAME_TRICK, Helper.ShowDrawCount());
                    SetTutorialStateSameTrick();
                }
            }
            FeedBackTurn(true);
        }
        // Always started, including when the AI moves first, so the board and source highlights
        // are refreshed after the same 0.8 second delay.
        StartCoroutine("WaitStartGame");
	}
	
	/// <summary>
	/// Per frame: advances idle timers, plays AI moves as they arrive, shows hint results, and
	/// keeps controller focus visuals in landscape scenes. Nothing runs until a start coroutine
	/// sets _GameStart.
	/// </summary>
	void Update() {
		if (!_GameStart) {
			return;
		}
		// Timers only run during an unfinished, unpaused game; _HmmTime plays one of the HMM clips
		// every 15 seconds without input.
		if (!_GameEnd && !_Draw && !Game.instance._IsTimePaused) {
            _TurnTime += Time.deltaTime;
            _HmmTime += Time.deltaTime;
            if (_TurnTime > 3f)
            {
                FadeLastMove();
            }
            if (_HmmTime > 15f)
            {
                _Game.GetSoundManager().playAudioClip(SoundManager.SoundType.HMM1 + Random.NextInt(0, 2));
                _HmmTime = 0f;
            }
		}
		// While paused, AI results stay queued in the thread and are picked up on a later frame.
		if (Game.instance.IsPlayWithAI()) {
            if (Game.instance._IsTimePaused) {
                return;
            }
			if (_WaitingForResult) {
				Move move = _AI.GetResult();
				if (move != null) {
					// A jump with intermediate squares is played hop by hop: one hop per _AIReady
					// cycle, and once _AIStep passes middle.Count the else branch commits the full
					// move.
					if (move.middle != null && _AIStep <= move.middle.Count) {
						if (_AIReady) {
							_AIReady = false;
							Move selectMove = null;
							_TurnTime = 0f;
							_HmmTime = 0f;
							// Picks the hop for this step. With middle = [20, 29]: step 0 is src
							// to 20, step 1 is 20 to 29, step 2 is 29 to move.dst and records 29
							// in _AISRC; step 3 then falls to the else branch.
							int src = move.src;
							int dst = move.middle[0];
							if (_AIStep > 0) {
								src = move.middle[_AIStep-1];
								if (_AIStep == move.middle.Count) {
									dst = move.dst;
									_AISRC = src;
								} else {
									dst = move.middle[_AIStep];
								}
							}
							// The hop is looked up among single hops from src so that the board
							// after just this hop can be shown and animated.
							List<Move> allPath = _Game.current_board.GetJump(src, true);
							foreach (Move m in allPath) {
								if (m.dst.Equals(dst)) {
									selectMove = m;
									_AIStep++;
									break;
								}
							}
							// If no hop matches, _AIReady stays false and nothing more happens for
							// this move on later frames.
							if (selectMove == null) {
								return;
							}
							
							_Game.NextTurn(selectMove.board, false);
							UpdateBoard(selectMove);
							UpdateMak(selectMove, selectMove.board, allPath.Count);
						}
					} else {
						// Commits the AI's whole move: for plain moves this also animates the
						// piece; for stepped jumps the pieces already moved, so only draw and end
						// checks run.
						_TurnTime = 0f;
						_HmmTime = 0f;
						if (_SceneGame != null) {
							_SceneGame._AITime.SetActive(false);
							_SceneGame._AITime.GetComponent<CanvasGroup>().blocksRaycasts = false;
						}
                        List<Move> allPath = _Game.current_board.GetJump(move.src, false);

						if (Helper.BoardToMakType(_Game.current_board.GetTile(move.src))>1) {
							_HosMove = true;
						} else {
							_HosMove = false;
						}

                        // Stepped AI jumps reduce _EatCount by one before the final board is
                        // committed.
                        if (_AISRC != -1 && Game.instance._EatCount > 0)
                        {
                            Game.instance._EatCount--;
                        }
                        _Game.NextTurn(move.board, _HosMove);
						UpdateBoard(null);
						if (_AISRC == -1) {
							UpdateMak(move, null, allPath.Count);
						} else {
							checkDraw();
							if (_CurrentAllMove.Count == 0) {
								_GameEnd = true;
							}
						}
						_WaitingForResult = false;
					}
				}
			}
		}

        // A hint shows the move's source and its first landing square: middle[0] for jumps, dst
        // otherwise.
        if (_WaitForHint) {
            if (Game.instance._IsTimePaused) {
                return;
            }
            Move move = _AIHint.GetResult();
            if (move != null) {
                if (move.middle != null) {
                    _Tile[move.src].SetHintSrc();
                    _Tile[move.middle[0]].SetHintDst();
                }
                else {
                    _Tile[move.src].SetHintSrc();
                    _Tile[move.dst].SetHintDst();
                }
                _WaitForHint = false;
            }
        }

        // In both landscape scenes a highlight object follows whichever tile has controller focus
        // and hides when focus is elsewhere.
        if (Application.loadedLevelName.Equals("GameLandscape") || Application.loadedLevelName.Equals("GameLandscape2")) {
            if (_EventSystem.currentSelectedGameObject != null && _EventSystem.currentSelectedGameObject.name.StartsWith("tile")) {
				_SceneGame._HilightTV.SetActive(true);
				_SceneGame._HilightTV.transform.position = _EventSystem.currentSelectedGameObject.transform.position;
				_SceneGame._HilightTV.transform.localScale = Vector3.one;
			} else {
				_SceneGame._HilightTV.SetActive(false);
			}
		}

		// In GameLandscape, when focus moves from a tile to the menu or cancel button and undo is
		// allowed, focus is sent to the undo button instead. The early return skips this while
		// focus is unchanged.
		if (Application.loadedLevelName.Equals("GameLandscape") && _EventSystem.currentSelectedGameObject != null) {
			if (_LastSelectedGameObject != null) {
				if (_LastSelectedGameObject == _EventSystem.currentSelectedGameObject) {
					return;
				} else {
					if (_EventSystem.currentSelectedGameObject.gameObject.name.Equals("MenuButton")
					    || _EventSystem.currentSelectedGameObject.gameObject.name.Equals("CancelButton")) {
						if (_LastSelectedGameObject.name.StartsWith("tile") && GetCanUndo()) {
							_EventSystem.SetSelectedGameObject(_SceneGame._UndoButton);
						}
					}
				}
			}
			_LastSelectedGameObject = _EventSystem.currentSelectedGameObject;
		}
	}

	/// <summary>
	/// Clears selection highlights (keeping last-move and hint marks), disables every tile button,
	/// and then enables only the valid sources for the side to move. In AI mode nothing is enabled
	/// on the AI's turn.
	/// </summary>
	public void ShowSelectionSource() {
		_ShowDST = false;
		for(int i=0; i<BOARDSIZE*BOARDSIZE; i++) {
			if (_Tile[i]._HilightType != TileScript.HilightType.LastMoveSrc 
                && _Tile[i]._HilightType != TileScript.HilightType.LastMoveDst
                && _Tile[i]._HilightType != TileScript.HilightType.HintSource
                && _Tile[i]._HilightType != TileScript.HilightType.HintDestination)
            {
				_Tile[i].ResetAttribure(true);
			}
			_Tile[i].gameObject.GetComponent<Button>().enabled = false;
		}

		if (Game.instance.IsPlayWithAI()) {
			if (_Game.current_board.GetColor() == (_Game.IsPlayerPlayBlack() ? Const.BLACK : Const.WHITE)) {
                SelectSource();
			}
		} else {
			if (Game.instance.IsPlayWithPlayer()) {
                SelectSource();
			}
		}
	}

    /// <summary>
    /// Marks the squares the human can start from, using _CurrentAllMove. A non-zero _LastMove
    /// restricts candidates to moves starting on that square. If every candidate shares one source,
    /// its destinations are shown at once; otherwise each source is marked for selection.
    /// </summary>
    private void SelectSource() {
        int checkSameSourceIdx = -1;
        bool isSameSourceIdx = true;
        bool isAtIdxSrcNoJump = true;
        int countIdxSrc = 0;
        // With only one legal move there is nothing to hint, so hints are turned off.
        if (_CurrentAllMove.Count == 1) {
            _CanUseHint = false; 
        }
        // First pass only counts candidates, so CalSelectMak in the second pass knows when it has
        // collected all of them.
        foreach (Move move in _CurrentAllMove) {
            if (Game.instance._LastMove != 0)
            {
                if (move.src != Game.instance._LastMove)
                {
                    continue;
                }
            }
            countIdxSrc++;
        }
        foreach (Move move in _CurrentAllMove)
        {
            if (Game.instance._LastMove != 0)
            {
                if (move.src != Game.instance._LastMove)
                {
                    continue;
                }
            }
            // Enables each candidate source's button and records whether all candidates share one
            // source and whether any of them is a jump.
            _Tile[move.src].gameObject.GetComponent<Button>().enabled = true;
            if (CheckSelectMak()) {
                CalSelectMak(countIdxSrc, move.src, true, true);
            }

            if (move.middle != null) {
                isAtIdxSrcNoJump = false;
            }
            if (checkSameSourceIdx == -1) {
                checkSameSourceIdx = move.src;
            } else {
                if (checkSameSourceIdx != move.src) {
                    isSameSourceIdx = false;
                }
            }
        }
        // A single source with jumps shows each first hop as a step target plus any plain moves as
        // destinations; a single source without jumps shows every destination directly.
        if (isSameSourceIdx) {
            if (!isAtIdxSrcNoJump) {
                foreach (Move move in _CurrentAllMove)
                {
                    if (Game.instance._LastMove != 0)
                    {
                        if (move.src != Game.instance._LastMove)
                        {
                            continue;
                        }
                    }
                    // Single hops from the shared source; the matching jump's full path is walked
                    // later one hop at a time through MoveStep.
                    List<Move> tempList = _Game.current_board.GetJump(move.src, true);
                    if (move.src == checkSameSourceIdx && move.middle != null && move.middle.Count > 0)
                    {
                        foreach (Move mmove in tempList)
                        {
                            _Tile[mmove.src].SetSelectionSource(false);
                            _SourcePosition = mmove.src;
                            int typeSRC = _Game.current_board.GetTile(mmove.src);
                            SelectStep(typeSRC, mmove.dst);
                        }
                    }
                }
                foreach (Move move in _CurrentAllMove) {
                    if (Game.instance._LastMove != 0)
                    {
                        if (move.src != Game.instance._LastMove)
                        {
                            continue;
                        }
                    }
                    if (move.src == checkSameSourceIdx)
                    {
                        if (move.middle == null || move.middle.Count == 0)
                        {
                            _Tile[move.src].SetSelectionSource(false);
                            _SourcePosition = move.src;
                            int typeSRC = _Game.current_board.GetTile(move.src);
                            SelectDestination(typeSRC, move.dst);
                        }
                    }
                }
            }
            else {
                foreach (Move move in _CurrentAllMove) {
                    if (Game.instance._LastMove != 0)
                    {
                        if (move.src != Game.instance._LastMove)
                        {
                            continue;
                        }
                    }
                    _Tile[move.src].SetSelectionSource(false);
                    _SourcePosition = move.src;
                    int typeSRC = _Game.current_board.GetTile(move.src);
                    SelectDestination(typeSRC, move.dst);
                }
            }
        }
        else {
            // Several sources: each is marked and the player must pick one first.
            foreach (Move move in _CurrentAllMove)
            {
                if (Game.instance._LastMove != 0)
                {
                    if (move.src != Game.instance._LastMove)
                    {
                        continue;
                    }
                }
                _Tile[move.src].SetAllSource();
            }
        }
    }
	
	/// <summary>
	/// Shows where the piece on src can go. board_ is the mid-jump board when continuing a jump;
	/// otherwise the current board is used. Jump hops are marked as steps and plain moves as
	/// destinations, and src becomes _SourcePosition.
	/// </summary>
	public void ShowSelectionDestination(int src, Board board_ = null) {
		_ShowDST = true;
		int countIdxSrcAndHaveMove = 0;
		Board usingBoard = _Game.current_board;
		if (board_ != null) {
			usingBoard = board_;
		}
		
		for(int i=0; i<BOARDSIZE*BOARDSIZE; i++) {
			_Tile[i].gameObject.GetComponent<Button>().enabled = false;
			// Only src and, below, the reachable squares stay clickable; a previous source
			// highlight is reset with false, other highlights except last-move and hint marks with
			// true.
			_Tile[src].gameObject.GetComponent<Button>().enabled = true;
			if (_Tile[i]._HilightType == TileScript.HilightType.Source) {
				_Tile[i].ResetAttribure(false);
			} else {
                if (_Tile[i]._HilightType != TileScript.HilightType.LastMoveSrc 
                    && _Tile[i]._HilightType != TileScript.HilightType.LastMoveDst
                    && _Tile[i]._HilightType != TileScript.HilightType.HintSource
                    && _Tile[i]._HilightType != TileScript.HilightType.HintDestination)
                {
					_Tile[i].ResetAttribure(true);
				}
			}
		}
		
		// Counting first gives CalSelectMak the number of entries to collect before choosing
		// focus.
		foreach (Move move in _CurrentAllJump) {
			if (move.src.Equals(src) && move.middle != null && move.middle.Count > 0) {
				countIdxSrcAndHaveMove++;
			}
		}
		foreach (Move move in _CurrentAllJump) {
			if (move.src.Equals(src) && move.middle != null && move.middle.Count > 0) {
				List<Move> tempList = usingBoard.GetJump(src, true);
				foreach (Move m in tempList) {
					int typeSRC = usingBoard.GetTile(move.src);
					_Tile[m.dst].gameObject.GetComponent<Button>().enabled = true;
					if (CheckSelectMak()) {
						CalSelectMak(countIdxSrcAndHaveMove, m.dst);
					}
					SelectStep(typeSRC, m.dst);
				}
			}
		}

		// The counter is reused for plain moves, so focus is chosen separately for jumps and for
		// plain moves.
		countIdxSrcAndHaveMove = 0;
		foreach (Move move in _CurrentAllMove) {
			if (move.src.Equals(src)) {
				if (move.middle == null || move.middle.Count == 0) {
					countIdxSrcAndHaveMove++;
				}
			}
		}
		foreach (Move move in _CurrentAllMove) {
			if (move.src.Equals(src)) {
				if (move.middle == null || move.middle.Count == 0) {
					int typeSRC = usingBoard.GetTile(move.src);
					_Tile[move.dst].gameObject.GetComponent<Button>().enabled = true;
					if (CheckSelectMak()) {
						CalSelectMak(countIdxSrcAndHaveMove, move.dst);
					}
					SelectDestination(typeSRC, move.dst);
				}
			}
		}
		// Moving the selection from one source to another resets the old source's cancel state.
		_Tile[src].SetSelectionSource(true);
		if (src != _SourcePosition && _SourcePosition >= 0) {
			_Tile[_SourcePosition].ResetMoveCancel();
		}
		_SourcePosition = src;
	}

	/// <summary>
	/// Marks dst as a final destination using the sprite for the moving piece's type; types outside
	/// the four cases mark nothing.
	/// </summary>
	private void SelectDestination(int type, int dst) {
		switch (type) {
		case Const.BLACK: _Tile[dst].SetSelectionDestination(_BlackDestination);
			break;
		case Const.WHITE: _Tile[dst].SetSelectionDestination(_WhiteDestination);
			break;
		case Const.BLACK_KING: _Tile[dst].SetSelectionDestination(_BlackKingDestination);
			break;
		case Const.WHITE_KING: _Tile[dst].SetSelectionDestination(_WhiteKingDestination);
			break;
		}
	}
	
	/// <summary>
	/// Same sprite choice as SelectDestination but marks dst as an intermediate jump step.
	/// </summary>
	private void SelectStep(int type, int dst) {
		switch (type) {
		case Const.BLACK: _Tile[dst].SetSelectionStep(_BlackDestination);
			break;
		case Const.WHITE: _Tile[dst].SetSelectionStep(_WhiteDestination);
			break;
		case Const.BLACK_KING: _Tile[dst].SetSelectionStep(_BlackKingDestination);
			break;
		case Const.WHITE_KING: _Tile[dst].SetSelectionStep(_WhiteKingDestination);
			break;
		}
	}
	
	/// <summary>
	/// Same sprite choice but marks dst in the out-of-turn preview shown by ShowMoveStep.
	/// </summary>
	private void SelectPlayerDestination(int type, int dst) {
		switch (type) {
		case Const.BLACK: _Tile[dst].SetPlayerDestination(_BlackDestination);
			break;
		case Const.WHITE: _Tile[dst].SetPlayerDestination(_WhiteDestination);
			break;
		case Const.BLACK_KING: _Tile[dst].SetPlayerDestination(_BlackKingDestination);
			break;
		case Const.WHITE_KING: _Tile[dst].SetPlayerDestination(_WhiteKingDestination);
			break;
		}
	}
	
	/// <summary>
	/// Plays a full move from _SourcePosition to dst if it is in _CurrentAllMove, committing it and
	/// ending the turn's checks; an unmatched dst is ignored.
	/// </summary>
	public void Move(int dst) {
		if (_SourcePosition == -1) {
			return;
		}
		Move m = null;
		_TurnTime = 0f;
		_HmmTime = 0f;
		foreach (Move move in _CurrentAllMove) {
			if (move.src.Equals(_SourcePosition) && move.dst.Equals(dst)) {
				m = move;
				break;
			}
		}

		// The number of full jump paths from the source is passed to UpdateMak as the jump count
		// for the piece animation.
		List<Move> allPath = _Game.current_board.GetJump(_SourcePosition, false);
		if (Helper.BoardToMakType(_Game.current_board.GetTile(_SourcePosition))>1) {
			_HosMove = true;
		} else {
			_HosMove = false;
		}
		
		// Timers are already reset and _HosMove set even when no move matches.
		if (m == null) {
			return;
		}
		_WaitForHint = false;
		
		_Game.NextTurn(m.board, _HosMove);
		UpdateBoard(null);
		UpdateMak(m, null, allPath.Count);
	}
	
	/// <summary>
	/// Plays one hop of a jump from _SourcePosition to dst. The board after the hop is committed
	/// with false, and UpdateBoard(m) records the hop so SetShowSelectionDestination can continue
	/// from m.dst.
	/// </summary>
	public void MoveStep(int dst) {
		if (_SourcePosition == -1) {
			return;
		}
		Move m = null;
		_TurnTime = 0f;
		_HmmTime = 0f;
		// Only single hops from the source are considered, not full moves.
		List<Move> allJump = _Game.current_board.GetJump(_SourcePosition, true);
		foreach (Move move in allJump) {
			if (move.dst.Equals(dst)) {
				m = move;
				break;
			}
		}
		
		if (m == null) {
			return;
		}
		_WaitForHint = false;
		// UpdateMak receives m.board, so no draw or end check runs until the jump's last part is
		// played through Move.
		_Game.NextTurn(m.board, false);
		UpdateBoard(m);
		UpdateMak(m, m.board, allJump.Count);
	}
	
	/// <summary>
	/// Steps the game back, rebuilds all pieces from the restored board, re-enables AI stepping and
	/// re-shows sources. In player-versus-player, _ChangeTurn is recomputed from the side to move
	/// using the same rule as NextTurn.
	/// </summary>
	public void Undo() {
		if (!_Game.CanUndo()) {
			return;
		}
		_Game.Undo();
		// Called without a move: the step list is cleared and the last move is taken from the
		// restored board.
		UpdateBoard();
		UpdateMak();
		ShowSelectionSource();
		_AIReady = true;
		_TurnTime = 0f;
		_HmmTime = 0f;

        if(Game.instance.IsPlayWithPlayer()){
			if (Application.loadedLevelName.Equals("GameLandscape2")) {
				ChangeControl();
			}
			Game.instance._ChangeTurn = _Game.current_board.GetColor() == (_Game.IsPlayerPlayBlack() ? Const.WHITE : Const.BLACK);
		} else if (Game.instance.IsPlayWithAI()){
			Game.instance._ChangeTurn = false;
		}
	}
	
	/// <summary>
	/// Recomputes legal moves and last-move highlights. With a move (a jump hop), the hop's board
	/// is used and its source is added to _LastmoveStep; without one, the current board is used and
	/// the step list is cleared. It also resets _SourcePosition to -1.
	/// </summary>
	private void UpdateBoard(Move move = null) {
		Board usingBoard = _Game.current_board;
		if (move != null) {
			usingBoard = move.board;
		}
		// These lists feed every selection method, so this must run after each board change and
		// before selections are shown.
		_CurrentAllMove = usingBoard.GetAllMove();
		_CurrentAllJump = usingBoard.GetAllJump();
		_SourcePosition = -1;
		// Old last-move sources get a fade animation before being reset; preview highlights from
		// ShowMoveStep are kept.
		for(int i=0; i<BOARDSIZE*BOARDSIZE; i++) {
			if (_Tile[i]._HilightType == TileScript.HilightType.LastMoveSrc) {
                PlayLastMoveFade(i);
            }
            if (_Tile[i]._HilightType == TileScript.HilightType.PlayerSource
                || _Tile[i]._HilightType == TileScript.HilightType.PlayerDestination)
            {
                continue;
            }
			_Tile[i].ResetAttribure(true);
		}
		
		// Earlier hops of the current jump stay marked as sources so the whole path remains
		// visible.
		for (int i=0; i<_LastmoveStep.Count; i++) {
			TileScript script = _Tile[_LastmoveStep[i]];
			script.SetLastMoveSource();
		}

		Move last = usingBoard.GetLastMove();
		int idxSrc = last != null ? last.src : -1;
		int idxDst = last != null ? last.dst : -1;
		if (move != null) {
			idxSrc = move.src;
			idxDst = move.dst;
			_LastmoveStep.Add(idxSrc);
		} else {
			_LastmoveStep.Clear();
		}
		for(int i=0; i<BOARDSIZE*BOARDSIZE; i++) {
			TileScript script = _Tile[i];
			if (i == idxSrc) {
				script.SetLastMoveSource();
			} else if (i == idxDst) {
				script.SetLastMoveDestination();
			}
		}

		// Only a human hop is remembered for continuation; AI hops are played by Update instead.
		if (move != null && !_WaitingForResult) {
			_NextStepDST = move.dst;
			_NextStepBoard = move.board;
		}

		// In AI mode, once the human's opponent has any tile matching the king type, _EnemyNoHos
		// is cleared; nothing here sets it back.
		if (Game.instance.IsPlayWithAI()) {
			int checkWhiteHos = 0;
			int checkBlackHos = 0;
			for (int i=0; i<BOARDSIZE*BOARDSIZE; i++) {
				if (Helper.BoardToMakType(_Game.current_board.GetTile(i))==Helper.BoardToMakType(Const.BLACK_KING)) {
					checkBlackHos++;
				}
				if (Helper.BoardToMakType(_Game.current_board.GetTile(i))==Helper.BoardToMakType(Const.WHITE_KING)) {
					checkWhiteHos++;
				} 
			}
			if ( ( Game.instance.IsPlayerPlayBlack() && checkWhiteHos > 0 ) ||
			    ( !Game.instance.IsPlayerPlayBlack() && checkBlackHos > 0 ) ) {
				Game.instance._EnemyNoHos = false;
			}
		}
	}

	/// <summary>
	/// Creates a piece object for square pos if the type is a black or white variant; empty squares
	/// create nothing. It is placed in _MakParent at the square's center, mirrored when the human
	/// plays white.
	/// </summary>
	private void AddMak(int type, int pos, bool play = false) {
		// Centers use integer math. With _Pixel 80, pos 10 (row 1, column 2) gives (200, -120);
		// the mirrored index 63-10 = 53 (row 6, column 5) gives (440, -520).
		Vector2 vectorPos = new Vector2(_Pixel/2+(pos%8)*_Pixel,-(_Pixel/2)-(pos/8*_Pixel));
		Vector2 vectorPosReverse = new Vector2(_Pixel/2+((63-pos)%8)*_Pixel,-(_Pixel/2)-((63-pos)/8*_Pixel));
		if (type == Helper.BoardToMakType(Const.BLACK) || type == Helper.BoardToMakType(Const.BLACK_KING)) {
			RectTransform rt = _MakParent.GetComponent<RectTransform>();
			GameObject go = Instantiate(_MakTile);
			RectTransform trans = go.GetComponent<RectTransform>();
			trans.SetParent(rt,false);
			if (Game.instance.IsPlayerPlayBlack()) {
				trans.anchoredPosition = vectorPos;
			} else {
				trans.anchoredPosition = vectorPosReverse;
			}
			trans.sizeDelta = new Vector2(_Pixel, _Pixel);
			go.name = "black";
			MakScript script = go.GetComponent<MakScript>();
			script.Setup(pos, type);
			
			// Only the initial setup plays the appearing animation; rebuilds after undo do not.
			if (play) {
				script.Add(trans.position);
			}
			_ListMak.Add(go);
		} else if (type == Helper.BoardToMakType(Const.WHITE) || type == Helper.BoardToMakType(Const.WHITE_KING)) {
			RectTransform rt = _MakParent.GetComponent<RectTransform>();
			GameObject go = Instantiate(_MakTile);
			RectTransform trans = go.GetComponent<RectTransform>();
			trans.SetParent(rt,false);
			if (Game.instance.IsPlayerPlayBlack()) {
				trans.anchoredPosition = vectorPos;
			} else {
				trans.anchoredPosition = vectorPosReverse;
			}
			trans.sizeDelta = new Vector2(_Pixel, _Pixel);
			go.name = "white";
			MakScript script = go.GetComponent<MakScript>();
			script.Setup(pos, type);

			if (play) {
				script.Add(trans.position);
			}
			_ListMak.Add(go);
		} 
	}
	
	/// <summary>
	/// Rebuilds every piece object from the current board, used after undo. It destroys and
	/// recreates all live pieces, then trims captured lists so board plus captured pieces stay at
	/// 12 per color.
	/// </summary>
	private void UpdateMak() {
		int countBlack = 0;
		int countWhite = 0;
		for (int i=0; i<_ListMak.Count; i++) {
			Destroy(_ListMak[i].gameObject);
		}
		_ListMak.Clear();
		for (int i=0; i<BOARDSIZE*BOARDSIZE; i++) {
			int type = Helper.BoardToMakType(_Game.current_board.GetTile(i));
			AddMak(type, i);
			if (type == Helper.BoardToMakType(Const.BLACK) || type == Helper.BoardToMakType(Const.BLACK_KING)) {
				countBlack++;
			}
			if (type == Helper.BoardToMakType(Const.WHITE) || type == Helper.BoardToMakType(Const.WHITE_KING)) {
				countWhite++;
			}
		}
		// Example: after undo 10 black pieces are on board and 3 captured remain, 13 > 12, so the
		// last captured black piece is destroyed.
		if ((countBlack+_ListBlackDie.Count > 12)) {
			for (int i=0; i<(countBlack+_ListBlackDie.Count-12); i++) {
				Destroy(_ListBlackDie[_ListBlackDie.Count-1].gameObject);
				_ListBlackDie.RemoveAt(_ListBlackDie.Count-1);
			}
		}
		if ((countWhite+_ListWhiteDie.Count > 12)) {
			for (int i=0; i<(countWhite+_ListWhiteDie.Count-12); i++) {
				Destroy(_ListWhiteDie[_ListWhiteDie.Count-1].gameObject);
				_ListWhiteDie.RemoveAt(_ListWhiteDie.Count-1);
			}
		}
	}
	
	/// <summary>
	/// Animates the difference between the recorded pieces and usingBoard. The piece on move.src
	/// slides to move.dst with its new type, and every other mismatched piece is treated as
	/// captured. board_ is passed for jump hops, and only a null board_ runs draw and end checks.
	/// </summary>
	private void UpdateMak(Move move, Board board_ = null, int jump = 0) {
		List<int> checkDie = new List<int>();
		int src = move.src;

		_DieThisTurn = false;
		Board usingBoard = _Game.current_board;
		if (board_ != null) {
			usingBoard = board_;
		}
		// A piece is affected when its board tile no longer holds its recorded type.
		for (int i=0; i<_ListMak.Count; i++) {
			MakScript ms = _ListMak[i].GetComponent<MakScript>();
			if (Helper.BoardToMakType(usingBoard.GetTile(ms._Data._Tile)) != (int)ms._Data._Type) {	
				Vector3 die = Vector3.zero;
				if (ms._Data._Tile.Equals(src)) {
					_ShowDST = false;
					// The new type is read from the destination, so a type change on arrival is
					// animated with the move.
					_ListMak[i].GetComponent<MakScript>().Move(move.dst, _Tile[move.dst].GetComponent<RectTransform>().position, Helper.BoardToMakType(usingBoard.GetTile(move.dst)), jump);
				} else {
					if (!ms._Data._Tile.Equals(src)) {
						_DieThisTurn = true;
						_Game._DrawCount = 0;
						// Any capture resets _DrawCount, restarting the no-capture draw count
						// checked by checkDrawNotEat.
						float randomX = Random.NextInt(Mathf.CeilToInt(-_MaxRDie.x/2), Mathf.CeilToInt(_MaxRDie.x/2)+1);
						float randomY = Random.NextInt(Mathf.CeilToInt(-_MaxRDie.y/2), Mathf.CeilToInt(_MaxRDie.y/2)+1);
						
						// GameLandscape2 draws in hundredths so small scatter areas still give
						// fractional offsets instead of whole units.
						if (Application.loadedLevelName.Equals("GameLandscape2")) {
							randomX = Random.NextInt(Mathf.CeilToInt(-_MaxRDie.x*100/2), Mathf.CeilToInt(_MaxRDie.x*100/2)+1);
							randomY = Random.NextInt(Mathf.CeilToInt(-_MaxRDie.y*100/2), Mathf.CeilToInt(_MaxRDie.y*100/2)+1);
							randomX = randomX/100;
							randomY = randomY/100;
						}
						
						// Black pieces go to the white area when the human plays black and to the
						// black area otherwise; white pieces do the reverse.
						if (_ListMak[i].name == "black") {
							if (Game.instance.IsPlayerPlayBlack()) {
								die = new Vector2(_WhiteDie.x+randomX, _WhiteDie.y+randomY);
							} else {
								die = new Vector2(_BlackDie.x+randomX, _BlackDie.y+randomY);
							}
							_ListBlackDie.Add(_ListMak[i].gameObject);
						} else {
							if (Game.instance.IsPlayerPlayBlack()) {
								die = new Vector2(_BlackDie.x+randomX, _BlackDie.y+randomY);
							} else {
								die = new Vector2(_WhiteDie.x+randomX, _WhiteDie.y+randomY);
							}
							_ListWhiteDie.Add(_ListMak[i].gameObject);
						}
						_ListMak[i].GetComponent<MakScript>().Die(die);
						checkDie.Add(ms._Data._Tile);
					} 
				}
			}
		}
		// Captured pieces are removed from _ListMak by tile after the loop, so the loop's indices
		// stay valid while it runs.
		if (checkDie.Count > 0) {
			for (int i=0; i<checkDie.Count; i++) {
				for (int j=0; j<_ListMak.Count; j++) {
					if (checkDie[i] == _ListMak[j].GetComponent<MakScript>()._Data._Tile) {
						_ListMak.RemoveAt(j);
					}
				}
			}
		}
		// An empty _CurrentAllMove after a full move ends the game; NextTurn then reports the side
		// to move as the losing color argument.
		if (board_ == null) {
			checkDraw();
			if (_CurrentAllMove.Count == 0) {
				_GameEnd = true;
			}
		}
	}
	
	/// <summary>
	/// Forwards end states to SceneGame if one was found in Init.
	/// </summary>
	private void EndGame(int color) {
		if (_SceneGame == null) {
			return;
		}
		_SceneGame.EndGame(color);
	}
	
	private void DrawGame() {
		if (_SceneGame == null) {
			return;
		}
		_SceneGame.DrawGame();
	}
	
	/// <summary>
	/// Dark squares are even columns on even rows and odd columns on odd rows: 0 and 9 are dark, 1
	/// and 8 are light.
	/// </summary>
	private bool IsBlackTile(int pos) {
		if (pos / 8 % 2 == 0) {
			if (pos % 2 == 0) {
				return true;
			} else {
				return false;
			}
		} else {
			if (pos % 2 == 0) {
				return false;
			} else {
				return true;
			}
		}
	}
	
	/// <summary>
	/// Advances to the next turn or the next step of the current one. It ends or draws the game
	/// when flagged, starts an AI search on the AI's turn, updates _ChangeTurn and the per-turn
	/// counters once per change of side, then shows selectable sources and any pending out-of-turn
	/// selection.
	/// </summary>
	public void NextTurn() {
		_EventSystem.SetSelectedGameObject(null);
		// _GameEnd is set when the side to move has no moves, so its color is passed on.
		if (_GameEnd) {
			EndGame(Game.instance.current_board.GetColor());
			FeedBackTurn(false);
			return;
		}
		if (_Draw) {
			DrawGame();
			FeedBackTurn(false);
			return;
		}
		// In AI mode the AI's color is the one the human does not play.
		if (Game.instance.IsPlayWithAI()){
            if ((Game.instance.IsPlayerPlayBlack() && Game.instance.current_board.GetColor() == Const.WHITE) ||
                        (!Game.instance.IsPlayerPlayBlack() && Game.instance.current_board.GetColor() == Const.BLACK))
            {
                _CanUndo = false;
                _CanUseHint = false;
                _WaitingForResult = true;
				// When a step is still pending (_AIReady false), no new search starts; the flag is
				// only re-armed so Update plays the next hop.
				if (_AIReady) {
					_AI.Search(_Game.current_board);
				}
				_AIReady = true;
				if (_SceneGame != null) {
					_SceneGame._AITime.SetActive(true);
					_SceneGame._AITime.GetComponent<CanvasGroup>().blocksRaycasts = true;
				}
				// Counters reset only on the first call of the AI's turn; later calls during its
				// stepped jump leave them alone.
				if (!Game.instance._ChangeTurn) {
					Game.instance._LastMove = 0;
					Game.instance._EatCount = 0;
					Game.instance._ChangeTurn = true;
				}
			}
            else
            {
                // On the human's turn the AI step state is cleared, and _ChangeTurn being true
                // marks the first call after the AI moved.
                FeedBackTurn(true);
				_AIStep = 0;
				_AIReady = true;
				_AISRC = -1;
				if (Game.instance._ChangeTurn) {
                    if (Helper.CheckShowDrawCount())
                    {
                        _SceneGame._TurnStatus.GetComponent<Animator>().SetTrigger("NextTurn");
                        _SceneGame._TurnStatus.GetComponentInChildren<Text>().text = string.Format(GameText.TXT_NOTIFY_SAME_TRICK, Helper.ShowDrawCount());
                        SetTutorialStateSameTrick();
                    }
					Game.instance._LastMove = 0;
					Game.instance._EatCount = 0;
				}
				_CanUndo = true;
                _CanUseHint = true;
                Game.instance._ChangeTurn = false;
			}
		} else {
			// In player-versus-player, _ChangeTurn true means the side not matching
			// IsPlayerPlayBlack is to move; each flip resets _LastMove and _EatCount once, so
			// repeated calls within one multi-step move do not reset them.
			_CanUseHint = true;
			if (Application.loadedLevelName.Equals("GameLandscape2")) {
				ChangeControl();
			}
			if (Game.instance._ChangeTurn) {
				if (_Game.current_board.GetColor() == (_Game.IsPlayerPlayBlack() ? Const.BLACK : Const.WHITE)) {
		            if (Helper.CheckShowDrawCount())
		            {
		                GameObject drawCountNotifyText = _SceneGame._TurnStatus;
		                drawCountNotifyText.GetComponentInChildren<Text>().text = string.Format(GameText.TXT_NOTIFY_SAME_TRICK, Helper.ShowDrawCount());
		                RectTransform textRect = drawCountNotifyText.GetComponentInChildren<Text>().rectTransform;
		                textRect.rotation = Quaternion.Euler(new Vector3(textRect.rotation.x, textRect.rotation.y, 0));
		                textRect.anchoredPosition = new Vector2(textRect.anchoredPosition.x, -10);
		                drawCountNotifyText.GetComponent<Animator>().SetTrigger("NextTurn");
		                SetTutorialStateSameTrick();
		            }
					Game.instance._LastMove = 0;
					Game.instance._EatCount = 0;
					Game.instance._ChangeTurn = false;
					FeedBackTurn(true);
				}
			} else {
				if (_Game.current_board.GetColor() == (_Game.IsPlayerPlayBlack() ? Const.WHITE : Const.BLACK)) {
					if (Helper.CheckShowDrawCount())
					{
						GameObject drawCountNotifyText = _SceneGame._TurnStatus;
						drawCountNotifyText.GetComponentInChildren<Text>().text = string.Format(GameText.TXT_NOTIFY_SAME_TRICK, Helper.ShowDrawCount());
						RectTransform textRect = drawCountNotifyText.GetComponentInChildren<Text>().rectTransform;
						textRect.anchoredPosition = new Vector2(textRect.anchoredPosition.x, -10);
						// Outside GameLandscape2 the notice for the second side is rotated 180
						// degrees and moved up.
						if (!Application.loadedLevelName.Equals("GameLandscape2")) {
							textRect.rotation = Quaternion.Euler(new Vector3(textRect.rotation.x, textRect.rotation.y, 180));
							textRect.anchoredPosition = new Vector2(textRect.anchoredPosition.x, 15);
						}
						drawCountNotifyText.GetComponent<Animator>().SetTrigger("NextTurn");
						SetTutorialStateSameTrick();
					}
					Game.instance._LastMove = 0;
					Game.instance._EatCount = 0;
					Game.instance._ChangeTurn = true;
					FeedBackTurn(true);
				}
			}
		}
			
		// A piece picked out of turn is handled now. If no jumps exist and the square holds a
		// piece, it shows that piece's destinations when it is now a valid source, or keeps
		// showing its preview otherwise.
		if (_PlayerSelect == -1) {
			ShowSelectionSource();
		} else {
			ShowSelectionSource();
            if (_CurrentAllJump != null && _CurrentAllJump.Count == 0 && Helper.BoardToMakType(_Game.current_board.GetTile(_PlayerSelect)) != -1)
            {
				if (_Game.current_board.GetColor() == (_Game.IsPlayerPlayBlack() ? Const.BLACK : Const.WHITE)) {
					if (_Tile[_PlayerSelect]._HilightType == TileScript.HilightType.Source) {
						ShowSelectionDestination(_PlayerSelect);
					 }
					_PlayerSelect = -1;
				} else {
					ShowMoveStep(_PlayerSelect);
				}
			}
		}
			
		// An _EatCount of 1 at turn start switches the tutorial state; in AI mode only on the
		// human's turn.
		if (Game.instance._EatCount == 1) {
			if (Game.instance.IsPlayWithAI()) {
				if (_Game.current_board.GetColor() == (_Game.IsPlayerPlayBlack() ? Const.BLACK : Const.WHITE)) {
					Game.instance._TutorialState = Const.TUT_EAT_IT_ALL;
				}
			} else {
				Game.instance._TutorialState = Const.TUT_EAT_IT_ALL;
			}
		}
	}

	/// <summary>
	/// Continues a human jump from the square and board saved by the last MoveStep, then clears
	/// them so they are used once.
	/// </summary>
	public void SetShowSelectionDestination() {
		if (_NextStepDST != -1 && _NextStepBoard != null) {
			ShowSelectionDestination(_NextStepDST, _NextStepBoard);
		}
		_NextStepDST = -1;
		_NextStepBoard = null;
	}
	
	/// <summary>
	/// Runs the kings-only and no-capture checks; either one can set _Draw, which NextTurn then
	/// reports.
	/// </summary>
	public void checkDraw() {
		checkDrawHos();
		checkDrawNotEat();
	}
	
	/// <summary>
	/// Draw when no jumps exist and the board holds exactly one king-type tile per side and no
	/// other pieces.
	/// </summary>
	public void checkDrawHos() {
		if (_Game.current_board.GetAllJump().Count > 0) {
			return;
		}
		int countBlackHos = 0;
		int countWhiteHos = 0;
		for (int i=0; i<BOARDSIZE*BOARDSIZE; i++) {
			int type = Helper.BoardToMakType(_Game.current_board.GetTile(i));
			switch(type) {
			case (int)MakScript.MakType.BLACK: return;
			case (int)MakScript.MakType.WHITE: return;
			case (int)MakScript.MakType.BLACK_KING: countBlackHos++; break;
			case (int)MakScript.MakType.WHITE_KING: countWhiteHos++; break;
			}
			// A second king of either color rules out this draw, so the scan stops early.
			if (countBlackHos > 1 || countWhiteHos > 1 ) {
				return;
			}
		}
		if (countBlackHos == 1 && countWhiteHos == 1) {
			_Draw = true;
		}
	}
	
	/// <summary>
	/// Draw when the current board equals at least two earlier history entries; the last entry is
	/// left out of the scan.
	/// </summary>
	public void checkDrawRepeat() {
		int count = 0;
		List<Game.HistoryEntry> his = _Game.GetHistory();
		for (int i=0; i<his.Count-1;i++) {
			if (his[i]._Board.Equals(_Game.current_board)) {
				count++;
				if (count >= 2) {
					_Draw = true;
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Draw once _DrawCount reaches 32; UpdateMak resets it on every capture.
	/// </summary>
	public void checkDrawNotEat() {
		if (_Game._DrawCount >= 32) {
			_Draw = true;
		}
	}

    /// <summary>
    /// Plays the turn sound when asked and vibrates when the vibration preference is 1.
    /// </summary>
    private void FeedBackTurn(bool sound=true) {
        if (sound) {
            _Game.GetSoundManager().playAudioClip(SoundManager.SoundType.PLAY_PHASE_TURN);
        }
        if (PlayerPrefs.GetInt(Const.VIBRATION, Const.VIBRATION_DEFAULT_VALUE) == 1)
        {
            pritaza.Native.Vibrate();
        }
    }

	/// <summary>
	/// Used when the AI moves first: after 0.8 seconds the game starts and NextTurn launches the AI
	/// search.
	/// </summary>
	private IEnumerator WaitAiStartGame() {
		yield return new WaitForSeconds(0.8f);
		_GameStart = true;
		NextTurn();
	}
	
	/// <summary>
	/// After 0.8 seconds enables Update and shows the first highlights; it runs for every game
	/// start.
	/// </summary>
	private IEnumerator WaitStartGame() {
		yield return new WaitForSeconds(0.8f);
		_GameStart = true;
		UpdateBoard();
		ShowSelectionSource();
	}
	
	/// <summary>
	/// Spawns the step animation prefab over tile dst with the given step number; -1 means no tile.
	/// </summary>
	public void PlayAnimationStep(int dst, int step) {
		if (dst == -1) {
			return;
		}
		Vector3 pos = _Tile[dst]._SelectFilter.GetComponent<RectTransform>().position;
		GameObject go = Instantiate(Resources.Load("Prefabs/StepAnimation"), pos, Quaternion.identity) as GameObject;
		go.name = "step";
		go.transform.SetParent(transform.parent);
		go.transform.localScale = new Vector3(1f,1f,1f);
		// Sibling index 3 sets its draw order among the board parent's children.
		go.GetComponent<RectTransform>().SetSiblingIndex(3);
		Animator an = go.GetComponent<Animator>();
		an.SetInteger("step", step);
		an.enabled = true;
	}
	
	/// <summary>
	/// Plays an animation on every piece that can capture; does nothing on the AI's turn, and a
	/// non-zero _LastMove limits it to that square.
	/// </summary>
	public void ShowKapib() {
		if(Game.instance.IsPlayWithAI()){
            if ((Game.instance.IsPlayerPlayBlack() && Game.instance.current_board.GetColor() == Const.WHITE) ||
                        (!Game.instance.IsPlayerPlayBlack() && Game.instance.current_board.GetColor() == Const.BLACK))
            {
				return;
			}
		}	
		List<Move> allMove = _Game.current_board.GetAllJump();
		for (int i=0; i<_ListMak.Count; i++) {
			for (int j=0; j<allMove.Count; j++) {
				if (Game.instance._LastMove != 0)
				{
					if (allMove[j].src != Game.instance._LastMove)
					{
						continue;
					}
				}
				if (_ListMak[i].GetComponent<MakScript>()._Data._Tile == allMove[j].src) {
					_ListMak[i].GetComponent<MakScript>().PlayKapib();
					break;
				}
			}
		}
	}

    /// <summary>
    /// Fades every last-move source highlight; Update calls it every frame once _TurnTime passes 3
    /// seconds.
    /// </summary>
    public void FadeLastMove() {
		for (int i=0; i<BOARDSIZE*BOARDSIZE; i++) {
			if (_Tile[i]._HilightType == TileScript.HilightType.LastMoveSrc) {
				_Tile[i].SetFade();
			}
		}
	}
	
	/// <summary>
	/// Shakes the board container: state 1 for a single step, 2 for more; step values below 1
	/// change nothing.
	/// </summary>
	public void PlayAnimationShake(int step) {
		Animator an = transform.parent.parent.GetComponent<Animator>();
		if (step == 1) {
			an.SetInteger("state", 1);
		
		} else if (step > 1) {
			an.SetInteger("state", 2);
		}
	}
	
	/// <summary>
	/// Previews the moves of a piece picked out of turn, only when no jumps are available. The
	/// preview is cleared first; a piece whose type parity matches the human's own color is
	/// skipped.
	/// </summary>
	public void ShowMoveStep(int src) {
		if (_CurrentAllJump == null || _CurrentAllJump.Count > 0) {
			return;
		}
		for (int i=0; i<BOARDSIZE*BOARDSIZE; i++) {
			if (_Tile[i]._HilightType == TileScript.HilightType.PlayerSource || _Tile[i]._HilightType == TileScript.HilightType.PlayerDestination) {
				_Tile[i].ResetAttribure(true);
			}
		}

		// Odd types are skipped when the human plays black and even types when the human plays
		// white.
		int type = Helper.BoardToMakType(_Game.current_board.GetTile(src));
		if ((type % 2 == 1 && _Game.IsPlayerPlayBlack()) || (type % 2 != 1 && !_Game.IsPlayerPlayBlack())) {
			return;
		}
		List<Move> listMove = _Game.current_board.GetMoveStep(src);
		foreach (Move move in listMove) {
			_Tile[move.src].SetPlayerSource();
			int typeSRC = _Game.current_board.GetTile(move.src);
			SelectPlayerDestination(typeSRC, move.dst);
		}
	}
	
	/// <summary>
	/// Clears the out-of-turn preview and selection unless the square is itself a preview
	/// destination.
	/// </summary>
	public void ResetShow(int src) {
		if (_Tile[src]._HilightType == TileScript.HilightType.PlayerDestination) {
			return;
		}
		for (int i=0; i<BOARDSIZE*BOARDSIZE; i++) {
			if (_Tile[i]._HilightType == TileScript.HilightType.PlayerSource || _Tile[i]._HilightType == TileScript.HilightType.PlayerDestination) {
				_Tile[i].ResetAttribure(true);
			}
		}
		_PlayerSelect = -1;
	}

    /// <summary>
    /// Spawns a fade animation over a last-move tile; state 1 if its filter is already below 0.9
    /// alpha, else 2.
    /// </summary>
    private void PlayLastMoveFade(int src) {
        if (src == -1) {
            return;
        }
        int state = (_Tile[src]._SelectFilter.GetComponent<Image>().color.a < 0.90f ? 1 : 2);
        Vector3 pos = _Tile[src]._SelectFilter.GetComponent<RectTransform>().position;
        GameObject go = Instantiate(Resources.Load("Prefabs/FadeAnimation"), pos, Quaternion.identity) as GameObject;
        go.name = "fade";
        go.transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(_Pixel, _Pixel);
        go.transform.SetParent(transform.parent);
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        go.GetComponent<RectTransform>().SetSiblingIndex(3);
        Animator an = go.GetComponent<Animator>();
        an.SetInteger("state", state);
        an.enabled = true;
    }

	/// <summary>
	/// Controller focus handling applies only in the two landscape scenes.
	/// </summary>
	private bool CheckSelectMak() {
		if (Application.loadedLevelName.Equals("GameLandscape") || Application.loadedLevelName.Equals("GameLandscape2")) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Adds src to _Selectable and, once count entries are collected, chooses the focused tile and
	/// clears the list.
	/// </summary>
	private void CalSelectMak(int count, int src, bool last_select = false, bool scale = false) {
		_Selectable.Add(src);
		if (_Selectable.Count == count) {
			SelectMak(count, last_select, scale);
		}
	}
	
	/// <summary>
	/// Focuses the first collected tile for one side and the last for the other, based on the
	/// human's color in AI mode or on the side to move and _ChangeTurn otherwise. If _LastSelect's
	/// tile is among the candidates, focus returns to it.
	/// </summary>
	private void SelectMak(int count, bool last_select, bool scale) {
		if (_Game.IsPlayWithAI()){
			if (_Game.IsPlayerPlayBlack()) {
				_EventSystem.SetSelectedGameObject(null);
				_EventSystem.SetSelectedGameObject(_Tile[_Selectable[0]].gameObject);
			} else {
				_EventSystem.SetSelectedGameObject(null);
				_EventSystem.SetSelectedGameObject(_Tile[_Selectable[count-1]].gameObject);
			}
		} else if (_Game.IsPlayWithPlayer()){
			if (_Game._ChangeTurn) {
				if (_Game.current_board.GetColor() == Const.BLACK) {
					_EventSystem.SetSelectedGameObject(null);
					_EventSystem.SetSelectedGameObject(_Tile[_Selectable[0]].gameObject);
				} else {
					_EventSystem.SetSelectedGameObject(null);
					_EventSystem.SetSelectedGameObject(_Tile[_Selectable[count-1]].gameObject);
				}
			} else {
				if (_Game.current_board.GetColor() == Const.WHITE) {
					_EventSystem.SetSelectedGameObject(null);
					_EventSystem.SetSelectedGameObject(_Tile[_Selectable[count-1]].gameObject);
				} else {
					_EventSystem.SetSelectedGameObject(null);
					_EventSystem.SetSelectedGameObject(_Tile[_Selectable[0]].gameObject);
				}
			}
		}
		
		// _LastSelect names follow "tile"+index, so the index is parsed after the first four
		// characters.
		if (last_select && _LastSelect != null) {
			bool isLast = false;
			int lastIdx = int.Parse(_LastSelect.name.Substring(4));
			for (int i=0; i<_Selectable.Count; i++) {
				if (lastIdx == _Selectable[i]) {
					isLast = true;
					break;
				}
			}
			if (isLast) {
				_EventSystem.SetSelectedGameObject(null);
				_EventSystem.SetSelectedGameObject(_LastSelect);
			}
		}
		_Selectable.Clear();
	}

	/// <summary>
	/// Rearranges the GameLandscape2 layout for the side to move. The camera moves to x -3.38 or
	/// 3.38, and the grid corner, screen offsets and piece rotation change. With two controllers
	/// the input module switches to that player's axes.
	/// </summary>
	public void ChangeControl() {
		if ((Game.instance.IsPlayerPlayBlack() && Game.instance.current_board.GetColor() == Const.BLACK) ||
		    (!Game.instance.IsPlayerPlayBlack() && Game.instance.current_board.GetColor() == Const.WHITE)) {
			_SceneGame._RenderCamera.transform.position = new Vector3(-3.38f,1.16f,-8);
			if (Game.instance.IsPlayerPlayBlack()) {
				_SceneGame._Board.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
			} else {
				_SceneGame._Board.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.LowerRight;
			}
			_SceneGame._Screen1.offsetMin = new Vector2(0, 0);
			_SceneGame._Screen1.offsetMax = new Vector2(0, 0);
			_SceneGame._Screen2.anchoredPosition = new Vector2(658, 0);
			_SceneGame._Mak.transform.localEulerAngles = new Vector3(0f,0f,0f);
			// Axis and button names must exist in the project's input settings for these
			// assignments to take effect.
			if (Game.instance._UseTwoControl) {
				_EventSystem.GetComponent<CustomInputModule>().horizontalAxis = "HorizontalP1";
				_EventSystem.GetComponent<CustomInputModule>().verticalAxis = "VerticalP1";
				_EventSystem.GetComponent<CustomInputModule>().submitButton = "SubmitP1";
				_EventSystem.GetComponent<CustomInputModule>().cancelButton = "CancelP1";
			}
		} else {
			_SceneGame._RenderCamera.transform.position = new Vector3(3.38f,1.16f,-8);
			if (Game.instance.IsPlayerPlayBlack()) {
				_SceneGame._Board.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.LowerRight;
			} else {
				_SceneGame._Board.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
			}
			_SceneGame._Screen1.offsetMin = new Vector2(676, 0);
			_SceneGame._Screen1.offsetMax = new Vector2(676, 0);
			_SceneGame._Screen2.anchoredPosition = new Vector2(-18, 0);
			_SceneGame._Mak.transform.localEulerAngles = new Vector3(0f,0f,180f);
			if (Game.instance._UseTwoControl) {
				_EventSystem.GetComponent<CustomInputModule>().horizontalAxis = "HorizontalP2";
				_EventSystem.GetComponent<CustomInputModule>().verticalAxis = "VerticalP2";
				_EventSystem.GetComponent<CustomInputModule>().submitButton = "SubmitP2";
				_EventSystem.GetComponent<CustomInputModule>().cancelButton = "CancelP2";
			}
		}
	}

    /// <summary>
    /// Copies the selected theme's piece and destination sprites. Returns early if the theme or the
    /// template lacks the needed components, leaving the sprites loaded in Awake.
    /// </summary>
    public void SetMakTheme()
    {
        MakEntry makTheme = MakDB.GetMak(Game.instance._MakThemeIdx);
        MakTheme themeTile = makTheme._Theme.GetComponent<MakTheme>();
        // The sprites are set on the _MakTile template, so only pieces instantiated afterwards use
        // them.
        MakScript makTile = _MakTile.GetComponent<MakScript>();
        if (themeTile == null || makTile == null)
        {
            return;
        }
        makTile._Black = themeTile.black;
        makTile._BlackKing = themeTile.black_king;
        makTile._White = themeTile.white;
        makTile._WhiteKing = themeTile.white_king;
        _BlackDestination = themeTile.black_a;
        _BlackKingDestination = themeTile.black_king_a;
        _WhiteDestination = themeTile.white_a;
        _WhiteKingDestination = themeTile.white_king_a;
    }

    /// <summary>
    /// Sets the same-tricks tutorial state when the shown draw count is 24 or 25 in AI mode, or 25
    /// in player-versus-player.
    /// </summary>
    private void SetTutorialStateSameTrick() {
        bool isAiModeAndTrick24Or25 = (Helper.ShowDrawCount() == 25 || Helper.ShowDrawCount() == 24) && Game.instance.IsPlayWithAI();
        bool isPlayerModeAndTrick25 = (Helper.ShowDrawCount() == 25) && Game.instance.IsPlayWithPlayer();
        if (isAiModeAndTrick24Or25 || isPlayerModeAndTrick25) {
            Game.instance._TutorialState = Const.TUT_SAME_TRICKS;
        }
    }

    /// <summary>
    /// Starts a hint search on the current board with a new IterativeNegamax thread using fixed
    /// settings; Update shows the result. Only one hint per turn, since _CanUseHint is re-enabled
    /// only when a new human turn begins.
    /// </summary>
    public void ShowHint() {
        if (_CanUseHint) {
            _AIHint = new AIThread(new IterativeNegamax(new OpenPathEval(), 5, 40, 0, true));
            _CanUseHint = false;
            _WaitForHint = true;
            _AIHint.Search(Game.instance.current_board);
        }
    }
}
