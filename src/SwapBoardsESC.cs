/*
 * Lets the Escape key undo a board swap. When this object's Animator has On set and _Swap is true,
 * it hides itself and stops taking input, brings _TargetOn in with Left set, and plays the swap
 * sound.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class SwapBoardsESC : MonoBehaviour
{

	public GameObject _TargetOn;
	public GameObject _SelectedEnable;
	public bool _Swap = true;

	void Update () 
	{
		// Only a board whose own On flag is set reacts, so Escape acts on the board that is shown.
		if(Input.GetKeyDown(KeyCode.Escape) && GetComponent<Animator>().GetBool("On") && _Swap)
		{
			GetComponent<Animator>().SetBool("On",false);
			GetComponent<Animator>().SetBool("Left",false);
			GetComponent<CanvasGroup>().interactable = false;
			GetComponent<CanvasGroup>().blocksRaycasts = false;
			_TargetOn.GetComponent<Animator>().SetBool("On",true);
			_TargetOn.GetComponent<Animator>().SetBool("Left",true);
			_TargetOn.GetComponent<CanvasGroup>().interactable = true;
			_TargetOn.GetComponent<CanvasGroup>().blocksRaycasts = true;
			Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.BOARD_SWAP);
			// _SelectedEnable is selected only in the MenuLandscape scene, and only when it is
			// set.
			if(Application.loadedLevelName.Equals("MenuLandscape") && _SelectedEnable != null)
			{
				Helper.SetFirstSelected(_SelectedEnable);
			}
		}
		
	}
}
