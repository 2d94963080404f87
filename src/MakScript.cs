/*
 * Drives one piece on the board UI: it picks sprites for the piece's colour and king state, and
 * animates its entry, moves and captures with iTween. Move records the destination and type, and
 * the tween's oncomplete calls WaitSetup, which applies them through Setup and advances the turn
 * unless a piece dies this turn. A captured piece's Die tween ends in NextTurn instead. Moves
 * update Game.instance's last move and capture count, which choose the sounds and effect strength,
 * and scene lookups expect SceneGame four parents above the piece.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MakScript : MonoBehaviour {
	public enum MakType {
		BLACK = 0, WHITE = 1, BLACK_KING = 2, WHITE_KING = 3
	};
	
	/// <summary>
	/// _Tile is the board tile this piece sits on, and _Type is its current kind.
	/// </summary>
	public class MakData {
		public int _Tile;
		public MakType _Type;
	}
	public MakData _Data = new MakData();
	
	public Sprite _Black;
	public Sprite _White;
	public Sprite _BlackKing;
	public Sprite _WhiteKing;
	public Image _Pic;
	public Image _King;
	public Animator _Anim;
	
	/// <summary>
	/// _WaitType and _WaitDST hold Move's arguments until the tween ends and WaitSetup applies
	/// them.
	/// </summary>
	int _WaitType;
	int _WaitDST;
	bool _Die = false;
	/// <summary>
	/// The type before the latest Setup, which tells a fresh promotion apart from a piece that was
	/// already a king.
	/// </summary>
	MakType _BackupType;

	/// <summary>
	/// type must be a MakType value, such as the result of Helper.BoardToMakType; any other value
	/// logs an error and leaves the sprites as they are, though _Tile and _BackupType still update.
	/// For kings, _Pic switches to the king sprite at once only if the piece was already that king
	/// or an undo was just made. Otherwise the animator is enabled and a sound from HORSE_1 plus a
	/// random offset plays, and MakChange can set the sprite later.
	/// </summary>
	public void Setup(int tile, int type) {
		_Data._Tile = tile;
		_BackupType = _Data._Type;
		switch (type) {
		case (int)MakType.BLACK:
			_Data._Type = MakType.BLACK;
			_Pic.sprite = _Black;
			_King.sprite = _BlackKing;
			break;
		case (int)MakType.WHITE:
			_Data._Type = MakType.WHITE;
			_Pic.sprite = _White;
			_King.sprite = _WhiteKing;
			break;
		case (int)MakType.BLACK_KING:
			_Data._Type = MakType.BLACK_KING;
			_King.sprite = _Black;

			if (_BackupType == MakType.BLACK_KING || Game.instance._UndoUsed) {
				_Pic.sprite = _BlackKing;
			} else {
				_Anim.enabled = true;
				Game.instance.GetSoundManager().playAudioClip((int)SoundManager.SoundType.HORSE_1 + Random.NextInt(0, 3));
			}
			
			break;
		case (int)MakType.WHITE_KING:
			_Data._Type = MakType.WHITE_KING;
			_King.sprite = _White;

			if (_BackupType == MakType.WHITE_KING || Game.instance._UndoUsed) {
				_Pic.sprite = _WhiteKing;
			} else {
				_Anim.enabled = true;
				Game.instance.GetSoundManager().playAudioClip((int)SoundManager.SoundType.HORSE_1 + Random.NextInt(0, 3));
			}
			break;
		default:
			Debug.LogError("mak no type");
			break;
		}
	}

	/// <summary>
	/// A piece whose GameObject name is the colour opposite P1 starts 1000 units above dst, and
	/// other pieces start 1000 below. The random 0.3 to 0.7 s duration staggers the landings.
	/// </summary>
	public void Add(Vector3 dst) {
		int _from = 1000;
		if (Game.instance.IsPlayerPlayBlack() && transform.name.Equals("white") || !Game.instance.IsPlayerPlayBlack() && transform.name.Equals("black")) {
			_from = -1000;
		}

		iTween.MoveFrom(gameObject, new Vector3(dst.x, dst.y - _from, dst.z), 0.3F + UnityEngine.Random.Range(0F, 0.4F));
	}

	/// <summary>
	/// Raised to last sibling so it draws above other pieces while moving. An odd type (WHITE=1,
	/// WHITE_KING=3) shifts the move sound range by 3, and jump 0 is a plain move while any other
	/// value is a capture. On a capture, an _EatCount of 0, 1 or 2 and above selects sound group
	/// EAT1, EAT2 or EAT3 and step effect 1, 2 or 3, and the count is then incremented.
	/// </summary>
	public void Move(int tile_dst, Vector3 dst, int type, int jump){
		gameObject.GetComponent<RectTransform>().SetAsLastSibling();
		_WaitType = type;
		_WaitDST = tile_dst;
		
		int _offset = 0;
		if (type % 2 == 1) {
			_offset = 3;
		}
		
		if (jump == 0) {
			Game.instance._LastMove = tile_dst;
			Game.instance.GetSoundManager().playAudioClip((int)SoundManager.SoundType.MOVE_D_1 + Random.NextInt(_offset, _offset + 3));
			iTween.MoveTo(gameObject, iTween.Hash("position", dst, "time", 0.4F, "easetype", "easeOutExpoMod", "oncomplete", "WaitSetup"));
		} else {
			Game.instance._LastMove = tile_dst;

			if (Game.instance._EatCount == 0) {
				Game.instance.GetSoundManager().playAudioClip((int)SoundManager.SoundType.EAT1 + Random.NextInt(0, 2));
				StepEffect(1);
			} else if (Game.instance._EatCount == 1) {
				Game.instance.GetSoundManager().playAudioClip((int)SoundManager.SoundType.EAT2 + Random.NextInt(0, 2));
				StepEffect(2);
			} else if (Game.instance._EatCount > 1) {
				Game.instance.GetSoundManager().playAudioClip((int)SoundManager.SoundType.EAT3 + Random.NextInt(0, 2));
				StepEffect(3);
			}

			// The two scale tweens overlap: the piece grows to 1.5 over 0.25 s, and from 0.2 s it
			// shrinks back to 1.
			iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.5F, 1.5F, 1.5F), "time", 0.25F));			
			iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.0F, 1.0F, 1.0F), "time", 0.25F, "delay", 0.2F));
			iTween.MoveTo(gameObject, iTween.Hash("position", dst, "time", 0.4F, "easetype", "easeOutExpoMod", "oncomplete", "WaitSetup"));
			
			PlayShake();
			
			Game.instance._EatCount++;
		}
	}

	/// <summary>
	/// After 0.3 s the captured piece pulses and moves to dst, and its oncomplete calls NextTurn,
	/// so the turn advances from here because WaitSetup skips it while a piece dies. At 1 s, after
	/// the 0.7 s tween, it is raised to the top.
	/// </summary>
	public void Die(Vector3 dst) {
		StartCoroutine("WaitforLastSibling");
		
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.5F, 1.5F, 1.5F), "time", 0.25F, "delay", 0.3F));			
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.0F, 1.0F, 1.0F), "time", 0.25F, "delay", 0.5F));
		iTween.MoveTo(gameObject, iTween.Hash("position", dst, "time", 0.4F, "delay", 0.3F, "easetype", "easeOutExpoMod", "oncomplete", "NextTurn"));
	}

	IEnumerator WaitforLastSibling() {
		yield return new WaitForSeconds(1);
		gameObject.GetComponent<RectTransform>().SetAsLastSibling();
	}

	/// <summary>
	/// The null checks cover a missing SceneGame or BoardScript, not a parent chain shorter than
	/// four levels.
	/// </summary>
	void StepEffect(int step){
		SceneGame scene = transform.parent.parent.parent.parent.GetComponent<SceneGame>();
		if (scene != null) {
			BoardScript board = scene._Board.GetComponent<BoardScript>();
			if (board != null) {
				board.PlayAnimationStep(Game.instance._LastMove, step);
			}
		}
	}

	void WaitSetup() {
		Setup(_WaitDST, _WaitType);

		SceneGame scene = transform.parent.parent.parent.parent.GetComponent<SceneGame>();
		if (scene != null) {
			BoardScript board = scene._Board.GetComponent<BoardScript>();
			if (board != null) {
				if (board.GetDieThisTurn() == false) {
					NextTurn();
				}
			}
		}
	}

	void NextTurn() {
		SceneGame scene = transform.parent.parent.parent.parent.GetComponent<SceneGame>();
		if (scene != null) {
			BoardScript board = scene._Board.GetComponent<BoardScript>();
			if (board != null) {
				board.NextTurn();
				board.SetShowSelectionDestination();
			}
		}
	}
	/// <summary>
	/// Sets the king sprite that Setup left unset for a fresh promotion; non-king types leave _Pic
	/// unchanged.
	/// </summary>
	public void MakChange(){
		if (_Data._Type == MakType.BLACK_KING) {
			_Pic.sprite = _BlackKing;
		} else if (_Data._Type == MakType.WHITE_KING) {
			_Pic.sprite = _WhiteKing;
		}
	}
	void PlayShake(){
		SceneGame scene = transform.parent.parent.parent.parent.GetComponent<SceneGame>();
		if (scene != null) {
			BoardScript board = scene._Board.GetComponent<BoardScript>();
			if (board != null) {
				board.PlayAnimationShake(Game.instance._EatCount);
			}
		}
	}

	/// <summary>
	/// The sound plays and the animator starts only when _Pic's animator is off, so calls made
	/// while it is running do nothing.
	/// </summary>
	public void PlayKapib(){
		if (_Pic.gameObject.GetComponent<Animator>().enabled == false) {
			Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.PLAY_STUCK);
			_Pic.gameObject.GetComponent<Animator>().enabled = true;
		}
	}
}
