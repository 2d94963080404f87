/*
 * On a click or submit, plays the normal click or the back click. When _Swap is set, it also
 * animates _TargetOn in and _TargetOff out, moves interactivity and raycast blocking to _TargetOn,
 * plays the swap sound and selects _Selected.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class SwapBoards : MonoBehaviour, ISubmitHandler , IPointerClickHandler
{

	public GameObject _TargetOn;
	public GameObject _TargetOff;
	public bool _Swap = true;
	public bool _ClickBack = false;
	public bool _TargetOnLeft;
	public bool _TargetOffLeft;
	public GameObject _Selected;
	
	public void OnPointerClick (PointerEventData eventData)
	{
		Swap();
	}

	public void OnSubmit (BaseEventData eventData)
	{
		Swap();
	}
	
	public void Swap()
	{
		// _ClickBack chooses the back sound instead of the normal click.
		if(_ClickBack == true)
		{
			Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK_BACK);
		}
		else
		{
			Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK);
		}
		
		if (_Swap == true)
		{
			_TargetOn.GetComponent<Animator>().SetBool("On", true);
		    _TargetOff.GetComponent<Animator>().SetBool("On", false);
			_TargetOn.GetComponent<Animator>().SetBool("Left", _TargetOnLeft );
		    _TargetOff.GetComponent<Animator>().SetBool("Left", _TargetOffLeft);
			// Interactable and blocksRaycasts are moved together so the board being hidden stops
			// taking any input.
			_TargetOn.GetComponent<CanvasGroup>().interactable = true;
          	_TargetOff.GetComponent<CanvasGroup>().interactable = false;
			_TargetOn.GetComponent<CanvasGroup>().blocksRaycasts = true;
          	_TargetOff.GetComponent<CanvasGroup>().blocksRaycasts = false;
			
			
			Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.BOARD_SWAP);
			Helper.SetFirstSelected(_Selected);
		}
	}
}
