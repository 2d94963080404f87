/*
 * Drives one board square. Each highlight method sets the overlay sprite, its alpha and a
 * _MoveType that decides what a click or submit does, and clicks call back into the BoardScript
 * given to Setup. The square's number comes from the object's name. Setup must run before any
 * highlight method, since they all use _SelectionImage. A submit also records this tile on the
 * board as the last selection when it is a plain source.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class TileScript : MonoBehaviour, ISubmitHandler , IPointerClickHandler , IPointerEnterHandler , IPointerExitHandler
{

	/// <summary>
	/// Records why the tile is highlighted; it is kept apart from _MoveType, which is what clicks
	/// use.
	/// </summary>
	public enum HilightType
	{
		None, Source, Destination, LastMoveSrc,LastMoveDst , Step, PlayerSource,PlayerDestination , PlayerSelectTV, HintSource , HintDestination
	}
	
	/// <summary>
	/// Chooses which BoardScript call DoClick makes; each highlight method sets it.
	/// </summary>
	private enum MoveType 
	{
		None, Source, Destination, CancelSource, Step , Show
	}
	
	public GameObject _SelectFilter;
	public HilightType _HilightType;
	
	private BoardScript _BoardScript;
	private Image _SelectionImage;
	private MoveType _MoveType = MoveType.None;
	
	private Sprite _AllSourceSprite;
	private Sprite _SelectionSourceSprite;
	private Sprite _LastMoveSprite;
	private Sprite _LastMoveSpriteEnd;
	private Sprite _HintSrcSprite;
	private Sprite _HintDstSprite;

	void Awake()
	{
		// Sprites are loaded from Resources once per tile, and Resources.Load leaves a field null
		// if its path is missing.
		_AllSourceSprite = Resources.Load<Sprite>("_ui/_table/tile3");
		_SelectionSourceSprite = Resources.Load<Sprite>("_ui/_table/tile4");
		_LastMoveSprite = Resources.Load<Sprite>("_ui/_table/tile7");
		_LastMoveSpriteEnd = Resources.Load<Sprite>("_ui/_table/tile5");
		_HintSrcSprite = Resources.Load<Sprite>("_ui/_table/src");
		_HintDstSprite = Resources.Load<Sprite>("_ui/_table/dst");
	}
	
	public void Setup(BoardScript bs)
	{
		_BoardScript = bs;
		_SelectionImage = _SelectFilter.GetComponent<Image>();
	}

	/// <summary>
	/// With move_none false only the overlay is hidden, so the tile keeps its click behaviour and
	/// its highlight kind.
	/// </summary>
	public void ResetAttribure(bool move_none = true)
	{
		_SelectFilter.SetActive(false);
		if(move_none)
		{
			_MoveType = MoveType.None;
			_HilightType = HilightType.None;
		}
	}
	
	/// <summary>
	/// Hides the overlay but leaves the tile clickable as a source.
	/// </summary>
	public void ResetMoveCancel()
	{
		_SelectFilter.SetActive(false);
		_MoveType = MoveType.Source;
	}
	
	public void SetAllSource()
	{
		_SelectFilter.SetActive(true);
		_MoveType = MoveType.Source;
		_SelectionImage.sprite = _AllSourceSprite;
		_SelectionImage.color = new Color(1,1,1,1.0f);
		_HilightType = HilightType.Source;
	}
	
	public void SetSelectionSource(bool cancel = false)
	{
		_SelectFilter.SetActive(true);
		_MoveType = MoveType.Source;
		// Outside the Game scene, cancel makes a click call ShowSelectionSource instead of showing
		// destinations. In Game the tile always stays a plain source.
		if(!Application.loadedLevelName.Equals("Game"))
		{
			_MoveType = (cancel) ? MoveType.CancelSource : MoveType.Source;
		}
		_SelectionImage.sprite = _SelectionSourceSprite;
		_SelectionImage.color = new Color(1,1,1,1.0f);
		_HilightType = HilightType.Source;
	}
	
	public void SetSelectionDestination(Sprite sp)
	{
		_SelectFilter.SetActive(true);
		_MoveType = MoveType.Destination;
		_SelectionImage.sprite = sp;
		// Destination overlays are drawn at half alpha, while source overlays use full alpha.
		_SelectionImage.color = new Color(1,1,1,0.5f);
		_HilightType = HilightType.Destination;
	}
	
	public void SetSelectionStep(Sprite sp)
	{
		_SelectFilter.SetActive(true);
		_MoveType = MoveType.Step;
		_SelectionImage.sprite = sp;
		_SelectionImage.color = new Color(1,1,1,0.5f);
		_HilightType = HilightType.Step;
	}
	
	public void SetLastMoveSource()
	{
		_SelectFilter.SetActive(true);
		// Last-move marks are for display only, so a click on them falls into the None branch.
		_MoveType = MoveType.None;
		_SelectionImage.sprite = _LastMoveSprite;
		_SelectionImage.color = new Color(1,1,1,1.0f);
		_HilightType = HilightType.LastMoveSrc;
	}
	
	public void SetLastMoveDestination()
	{
		_SelectFilter.SetActive(true);
		_MoveType = MoveType.None;
		_SelectionImage.sprite = _LastMoveSpriteEnd;
		_SelectionImage.color = new Color(1,1,1,1.0f);
		_HilightType = HilightType.LastMoveDst;
	}
	
	public void SetPlayerSource()
	{
		_SelectFilter.SetActive(true);
		_MoveType = MoveType.Show;
		_SelectionImage.sprite = _SelectionSourceSprite;
		_SelectionImage.color = new Color(1,1,1,1.0f);
		_HilightType = HilightType.PlayerSource;
	}
	
	public void SetPlayerDestination(Sprite sp)
	{
		_SelectFilter.SetActive(true);
		_MoveType = MoveType.Show;
		_SelectionImage.sprite = sp;
		_SelectionImage.color = new Color(1,1,1,0.5f);
		_HilightType = HilightType.PlayerDestination;
	}
	
	/// <summary>
	/// Hint highlights leave _MoveType as it was, so the tile's earlier click behaviour stays in
	/// force.
	/// </summary>
	public void SetHintSrc()
	{
		_SelectFilter.SetActive(true);
		_SelectionImage.sprite = _HintSrcSprite;
		_SelectionImage.color = new Color(1,1,1,1.0f);
		_HilightType = HilightType.HintSource;
	}
	
	public void SetHintDst()
	{
		_SelectFilter.SetActive(true);
		_SelectionImage.sprite = _HintDstSprite;
		_SelectionImage.color = new Color(1,1,1,1.0f);
		_HilightType = HilightType.HintDestination;
	}
	
	/// <summary>
	/// Changes only the alpha, to 0.6; the sprite and move type stay as they are.
	/// </summary>
	public void SetFade()
	{
		_SelectionImage.color = new Color(1,1,1,0.6f);
	}

	public void OnPointerEnter (PointerEventData eventData)
	{

	}

	public void OnPointerExit (PointerEventData eventData)
	{

	}


	public void OnPointerClick (PointerEventData eventData)
	{
		DoClick();
	}

	public void OnSubmit (BaseEventData eventData)
	{
		DoClick();
		// _MoveType is read after DoClick, so any change the board calls made to this tile decides
		// what gets recorded.
		switch(_MoveType)
		{
			case MoveType.Source:
				_BoardScript.SetLestSelect(gameObject);
			break;
			
			default:
				_BoardScript.SetLestSelect(null);
			break;
		}
		
	}

	/// <summary>
	/// Parses the text after the tile prefix, so tile12 gives 12. Names without the prefix give -1,
	/// and a non-numeric suffix makes int.Parse throw.
	/// </summary>
	public int GetPosistion()
	{
		if(!name.StartsWith("tile"))
		{
			return -1;
		}
		
		return int.Parse(name.Substring(4));
	}
	
	void DoClick()
	{
		switch(_MoveType)
		{
			case MoveType.Source:
				// Offsets SELECT_1 by a random value from Random.NextInt(0,3) so repeated
				// selections vary their sound.
				Game.instance.GetSoundManager().playAudioClip((int)SoundManager.SoundType.SELECT_1 + Random.NextInt(0,3));
				_BoardScript.ShowSelectionDestination(GetPosistion());
				_BoardScript.SetPlayerSelect(-1);
			break;
			
			case MoveType.Destination:
			    _BoardScript.Move(GetPosistion());
			break;
			
			case MoveType.CancelSource:
				_BoardScript.ShowSelectionSource();
			break;
			
			case MoveType.Step:
				_BoardScript.MoveStep(GetPosistion());
			break;
			
			case MoveType.Show:
				_BoardScript.ResetShow(GetPosistion());
			break;
			
			// A tile that is not a move target calls ShowKapib, then re-shows the sources if the
			// board has destinations shown, and in games against the AI shows this square's step
			// moves.
			case MoveType.None:

				_BoardScript.ShowKapib();
				
				if(_BoardScript.GetShowDst())
				{
				    _BoardScript.ShowSelectionSource();
					_BoardScript.SetShowDst(false);
				}
				
				if(Game.instance.IsPlayWithAI())
				{
					_BoardScript.SetPlayerSelect(GetPosistion());
					_BoardScript.ShowMoveStep(GetPosistion());
				}
			break;
		}
	}

}
