/*
 * Holds the state of one checkers match in a single lazily created instance: the two players, the
 * chosen AI preset, the current board and a history stack of earlier boards with their move
 * counters. Scene code passes each new board to NextTurn, which pushes the outgoing board and
 * counters onto the history. Undo pops entries back off that stack. SaveGame and LoadGame
 * round-trip the same state as a JSON string stored under a PlayerPrefs key. The class also keeps
 * the player clocks, P1 name and image overrides, and helpers for a point balance stored in
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class Game {
	public enum PlayerType {
		PLAYER = 0, AI = 1, NETWORK = 2
	};

	/// <summary>
	/// One seat in the match: who controls it, its display name, the piece colour it plays (a Const
	/// colour value) and its profile sprite.
	/// </summary>
	public class PlayerData {
		public PlayerType _Type;
		public string _Name;
		public int _Color;
		public Sprite _Image;
		
		public PlayerData(PlayerType _type, string _name, int _color, Sprite _image) {
			_Type = _type;
			_Name = _name;
			_Color = _color;
			_Image = _image;
		}
	}
	
	/// <summary>
	/// One AI difficulty preset; the constructor copies its arguments straight into the fields, and
	/// LoadGame picks a preset from _AILV by the stored level index.
	/// </summary>
	public class AIData {
		public bool _EasyMode;
		public int _Random;
		public int _Time;
		public int _Depth;
		public int _RandomTurn;
		
		public AIData(bool _easy_mode, int _random, int _time, int _depth, int _randomturn) {
			_EasyMode = _easy_mode;
			_Random = _random;
			_Time = _time;
			_Depth = _depth;
			_RandomTurn = _randomturn;
		}
	}
	
	/// <summary>
	/// Snapshot pushed by NextTurn: the board before the move plus the counters current at that
	/// moment, so Undo can restore all four together.
	/// </summary>
	public class HistoryEntry {
		public checker.Board _Board;
		public int _DrawCount;
		public int _LastMove;
		public int _EatCount;
	}

	public enum ControlType
	{
		REMOTE = 0,
		JOY = 1
	};
	/// <summary>
	/// LoadGame sets this from _AILV using the level index read from PlayerPrefs.
	/// </summary>
	public AIData _SelectedAI;
	/// <summary>
	/// True only from an Undo until the next NextTurn; MakScript.Setup reads it to show kings
	/// without the promotion animation.
	/// </summary>
	public bool _UndoUsed = false;
	/// <summary>
	/// -1 until a move is made; MakScript.Move sets it to each destination tile.
	/// </summary>
	public int _LastMove = -1;
	/// <summary>
	/// MakScript.Move increments this on each capture, and its value selects the capture sound and
	/// the effect strength.
	/// </summary>
	public int _EatCount = 0;
	/// <summary>
	/// Counts consecutive NextTurn calls flagged hos_move; any other move resets it to 0, and
	/// Helper.ShowDrawCount counts down from 32 against it.
	/// </summary>
	public int _DrawCount = 0;
	public float _P1Time = 0.0F;
	public float _P2Time = 0.0F;
	public bool _IsTimePaused = false;
	/// <summary>
	/// The default match is a human playing black against AI level 1 playing white.
	/// </summary>
	public PlayerData _P1 = new PlayerData(PlayerType.PLAYER, GameText.TXT_PLAYER, Const.BLACK, Resources.Load<Sprite>("_ui/_player/user1"));
	public PlayerData _P2 = new PlayerData(PlayerType.AI, AIDB.GetName(1), Const.WHITE, Resources.Load<Sprite>(AIDB.GetImageProfile(1)));
	/// <summary>
	/// Six presets indexed by level 0 to 5, the same range Helper.AILevelToByte maps; LoadGame
	/// indexes this list with a PlayerPrefs value, so a stored level outside 0 to 5 throws there.
	/// </summary>
	public List<AIData> _AILV = new List<AIData>{						
			new AIData(true, 100, 2, 0, 2),
			new AIData(true, 0, 2, 0, 2),
			new AIData(false, 0, 2, 2, 2),
			new AIData(false, 0, 2, 6, 2),
			new AIData(false, 0, 3, 40, 2),
			new AIData(false, 0, 5, 40, 2),
	};
	/// <summary>
	/// Created on the first read of instance and then kept in a static field, so match state
	/// outlives scene loads.
	/// </summary>
	static Game instance_ = null;
	public static Game instance {
		get {
			if (instance_ == null) {
				instance_ = new Game();
			}
			return instance_;
		}
	}
	public string _P1NameGS = string.Empty;
	public string _P1NameFB = string.Empty;
	public Sprite _P1ImgGS;
	public Sprite _P1ImgFB;
	/// <summary>
	/// Whether any undo happened in the whole match, unlike the per-turn _UndoUsed; NewGameBoard
	/// resets it and SaveGame persists it.
	/// </summary>
	public bool _GameUndoUsed;
	public bool _EnemyNoHos;
	public bool _ChangeTurn;
	public ControlType _ControlType = ControlType.REMOTE;
	public int  _MakThemeIdx = 0;
	public int _UndoFree = 0;
	public int _TutorialState = 0;
	public bool _UseTwoControl = false;

	/// <summary>
	/// NextTurn and Undo swap in a different board object rather than editing this one, and history
	/// entries keep references to the earlier boards.
	/// </summary>
	checker.Board _Board = new checker.Board();
	List<HistoryEntry> _History = new List<HistoryEntry>();
	SoundManager _SoundManager = new SoundManager();

	public bool IsPlayWithPlayer() {
		return _P2._Type == PlayerType.PLAYER;
	}
	public bool IsPlayWithAI() {
		return _P2._Type == PlayerType.AI;
	}
	public bool IsPlayerPlayBlack() {
		return _P1._Color == Const.BLACK;
	}
	public SoundManager GetSoundManager() {
		return _SoundManager;
	}
	/// <summary>
	/// Returns the live list, so any change a caller makes alters what Undo and SaveGame see.
	/// </summary>
	public List<HistoryEntry> GetHistory() {
		return _History;
	}

	public checker.Board current_board {
		get {
			return _Board;
		}
	}

	/// <summary>
	/// Starts a match by replacing both players, zeroing the clocks, clearing the history and
	/// creating a fresh board; _DrawCount, _LastMove and _EatCount are left as they are.
	/// </summary>
	public void NewGameBoard(PlayerData _p1, PlayerData _p2) {
		_P1 = _p1;
		_P2 = _p2;
		_P1Time = 0.0F;
		_P2Time = 0.0F;
		_Board = new checker.Board();
		_History.Clear();
		_GameUndoUsed = false;
		_EnemyNoHos = true;
	}

	/// <summary>
	/// Stores _DrawCount in the entry before changing it, so an undo restores the count from before
	/// the move. Example: with _DrawCount at 3 and hos_move true, the entry keeps 3 and the live
	/// count becomes 4; with hos_move false the live count becomes 0. _LastMove and _EatCount are
	/// copied as they are, since MakScript.Move updates them.
	/// </summary>
	public void NextTurn(checker.Board new_board, bool hos_move = false) {
		_UndoUsed = false;
		HistoryEntry _entry = new HistoryEntry();
		_entry._Board = _Board;
		_entry._DrawCount = _DrawCount;
		
		if (hos_move == false) {
			_DrawCount = 0;
		} else {
			_DrawCount++;
		}
		
		_entry._LastMove = _LastMove;
		_entry._EatCount = _EatCount;
		_History.Add(_entry);
		_Board = new_board;
	}
	
	/// <summary>
	/// Undo needs at least one entry; against the AI with P1 not playing black, a history of
	/// exactly one entry is refused.
	/// </summary>
	public bool CanUndo() {
		if (_History.Count > 0) {
			if (IsPlayWithAI() && _History.Count == 1 && !IsPlayerPlayBlack()) {
				return false;
			} else {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Walks back from the newest entry to the first whose stored board passes CheckUndo, restores
	/// that entry's board and counters, then removes it and every later entry. Against a human the
	/// newest entry matches at i=1, so one move is undone; against the AI the rewind continues to a
	/// board whose colour is P1's. Example: with 5 entries and a match at i=2, entry 3 is restored
	/// and RemoveRange(3, 2) drops entries 3 and 4. If nothing matches, _step stays at Count and
	/// everything rewinds to entry 0.
	/// </summary>
	public void Undo() {
		if (CanUndo() == false) {
			return;
		}
		_UndoUsed = true;
		_GameUndoUsed = true;
		int _end = _History.Count;
		int _step = _end;
		for (int i=1; i<=_end; i++) {
			if (CheckUndo(_History[_end - i]._Board.GetColor())) {
				_step = i;
				break;
			}
		}
		
		_Board = _History[_end - _step]._Board;
		_DrawCount = _History[_end - _step]._DrawCount;
		_LastMove = _History[_end - _step]._LastMove;
		_EatCount = _History[_end - _step]._EatCount;
		
		_History.RemoveRange(_end - _step, _step);
		
		instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK);
	}
	
	/// <summary>
	/// In AI games only boards whose GetColor equals P1's colour are rewind targets; in other games
	/// any entry is.
	/// </summary>
	bool CheckUndo(int color) {
		if (IsPlayWithAI()) {
			return color == _P1._Color;
		} else {
			return true;
		}
	}	

	/// <summary>
	/// Only P1's colour and P2's type identify the players, because LoadGame rebuilds names and
	/// images from these two values. History entries are written oldest first, in list order.
	/// </summary>
	public void SaveGame(string save_name) {
		Dictionary<string, object> _one = new Dictionary<string, object>();
		_one.Add("p1_color", _P1._Color);
		_one.Add("p2_type", _P2._Type);
		_one.Add("p1_time", _P1Time);
		_one.Add("p2_time", _P2Time);
		_one.Add("board", current_board.Save());
		
		ArrayList _all = new ArrayList();
		
		for (int _i=0; _i<_History.Count; _i++) {
			Dictionary<string, object> _h = new Dictionary<string, object>();
			
			_h.Add("board", _History[_i]._Board.Save());
			_h.Add("draw_count", _History[_i]._DrawCount);
			_h.Add("last_move", _History[_i]._LastMove);
			_h.Add("eat_count", _History[_i]._EatCount);
			
			_all.Add(_h);
		}
		_one.Add("history", _all);
		_one.Add("undo_used", _GameUndoUsed);
		_one.Add("cur_draw_count", _DrawCount);
		_one.Add("cur_last_move", _LastMove);
		_one.Add("cur_eat_count", _EatCount);
		_one.Add("cur_change_turn", _ChangeTurn);

		string _json = Json.Serialize(_one);

		PlayerPrefs.SetString(save_name, _json);
		PlayerPrefs.GetString(save_name);
	}
	
	/// <summary>
	/// Reverses SaveGame: it rebuilds the players (P2 gets the colour opposite P1), restores the
	/// clocks, board, history and counters, requests the scene and then deletes the save key, so a
	/// save can be resumed only once. For a NETWORK type the current _P1 and _P2 are kept. Numbers
	/// go through ToString and Parse, which accepts whatever numeric type the deserializer returns.
	/// </summary>
	public void LoadGame(string save_name, string scene) {
		IDictionary _one = Json.Deserialize(PlayerPrefs.GetString(save_name)) as IDictionary;
		
		PlayerType _p2_type = (PlayerType)Enum.Parse(typeof(PlayerType), _one["p2_type"].ToString());
		int _p1_color = int.Parse(_one["p1_color"].ToString());
		
		if (_p2_type == PlayerType.PLAYER) {
			_P1 = new PlayerData(PlayerType.PLAYER, GameText.TXT_PLAYER + " 1", _p1_color, Resources.Load<Sprite>("_ui/_player/user1"));
			_P2 = new PlayerData(PlayerType.PLAYER, GameText.TXT_PLAYER + " 2", _p1_color == Const.BLACK ? Const.WHITE : Const.BLACK, Resources.Load<Sprite>("_ui/_player/user2"));
		} else if (_p2_type == PlayerType.AI) {
			// The AI level comes from PlayerPrefs, not from the save, so a resumed game uses the
			// level that is selected now.
			int _cur_ai_lv = PlayerPrefs.GetInt(Const.AI_LEVEL, Const.AI_LEVEL_DEFAULT_VALUE);
			_SelectedAI = _AILV[_cur_ai_lv];

			_P1 = new PlayerData(PlayerType.PLAYER, GameText.TXT_PLAYER + " 1", _p1_color, Resources.Load<Sprite>("_ui/_player/user1"));
			_P2 = new PlayerData(PlayerType.AI, AIDB.GetName(_cur_ai_lv), _p1_color == Const.BLACK ? Const.WHITE : Const.BLACK, Resources.Load<Sprite>(AIDB.GetImageProfile(_cur_ai_lv)));
		}
		
		_P1Time = float.Parse(_one["p1_time"].ToString());
		_P2Time = float.Parse(_one["p2_time"].ToString());
		
		_Board = checker.Board.Load(_one["board"].ToString());
		
		_History = new List<HistoryEntry>();
		// The history is rebuilt in its stored order, which puts the oldest entry back at index 0
		// as Undo expects.
		List<object> _all = _one["history"] as List<object>;
		foreach (object _temp in _all) {
			IDictionary _h = _temp as IDictionary;
			HistoryEntry _entry = new HistoryEntry();
			_entry._Board = checker.Board.Load(_h["board"].ToString());
			_entry._DrawCount = int.Parse(_h["draw_count"].ToString());
			_entry._LastMove = int.Parse(_h["last_move"].ToString());
			_entry._EatCount = int.Parse(_h["eat_count"].ToString());
			_History.Add(_entry);
		}
		
		_GameUndoUsed = (bool)_one["undo_used"];
		_DrawCount = int.Parse(_one["cur_draw_count"].ToString());
		_LastMove = int.Parse(_one["cur_last_move"].ToString());
		_EatCount = int.Parse(_one["cur_eat_count"].ToString());
		_ChangeTurn = (bool)_one["cur_change_turn"];

		Application.LoadLevel(scene);
		
		ClearSaveGame(save_name);
	}
	
	public void ClearSaveGame(string save_name) {
		PlayerPrefs.DeleteKey(save_name);
	}

	/// <summary>
	/// Applies non-empty values from _P1NameGS and _P1ImgGS to P1, then redraws P1's PlayerLayout
	/// when a Game scene's Canvas is found; any missing object along the way skips the redraw.
	/// </summary>
	public void UpdateP1Data() {

		if (string.IsNullOrEmpty(_P1NameGS) == false) {
			_P1._Name = _P1NameGS;
		}
		if (_P1ImgGS != null) {
			_P1._Image = _P1ImgGS;
		}
		if (Application.loadedLevelName.Equals("Game") || Application.loadedLevelName.Equals("GameLandscape")) {
			GameObject obj = GameObject.Find("Canvas");
			if (obj != null) {
				SceneGame scene = obj.GetComponent<SceneGame>();
				if (scene != null) {
						scene._P1.GetComponent<PlayerLayout>().UpdateData();
				}
			}
		}
	}

	/// <summary>
	/// Passes the URL to whichever menu or game scene is loaded, found by canvas name; in any other
	/// scene, or when the canvas or component is missing, nothing happens.
	/// </summary>
	public void LoadUserImage(string url){
		if (Application.loadedLevelName.Equals("Menu") || Application.loadedLevelName.Equals("MenuLandscape")) {
			GameObject obj = GameObject.Find("CanvasMain");
			if (obj != null) {
				SceneMenu scene = obj.GetComponent<SceneMenu>();
				if (scene != null) {
					scene.StartLoadImage(url);
				}
			}
		} else if (Application.loadedLevelName.Equals("Game") || Application.loadedLevelName.Equals("GameLandscape")) {
			GameObject obj = GameObject.Find("Canvas");
			if (obj != null) {
				SceneGame scene = obj.GetComponent<SceneGame>();
				if (scene != null) {
					scene.StartLoadImage(url);
				}
			}
		}
	}

	/// <summary>
	/// Tells whether adding point, where a negative point is a cost, keeps the stored balance at 0
	/// or above. It returns false when no balance key exists yet, even for a positive point.
	/// Example: a balance of 10 with point -15 gives -5, so the result is false.
	/// </summary>
	public bool CheckUsePoint(int point){
		if (PlayerPrefs.HasKey(Const.POINT)) {
			int prevPoint = PlayerPrefs.GetInt(Const.POINT, Const.POINT_DEFAULT);
			if (prevPoint + point >= 0) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Adds point to the stored balance, starting from Const.POINT_DEFAULT when the key is absent,
	/// with no lower bound, which is why spending is checked with CheckUsePoint first.
	/// </summary>
	public void UpdatePoint(int point){
		int prevPoint = PlayerPrefs.GetInt(Const.POINT, Const.POINT_DEFAULT);
		PlayerPrefs.SetInt(Const.POINT, point + prevPoint);
	}
}
