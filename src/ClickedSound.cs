/*
 * Plays a click sound through the game's sound manager when the attached UI element is clicked
 * with a pointer or submitted, using the back-click sound instead when _ClickBack is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickedSound : MonoBehaviour, ISubmitHandler, IPointerClickHandler
{
	public bool _ClickBack;

	public void OnPointerClick (PointerEventData eventData)
	{
		PlaySound();
	}

	public void OnSubmit (BaseEventData eventData)
	{
		PlaySound ();
	}

	void PlaySound ()
	{
		if (_ClickBack) {
			Game.instance.GetSoundManager().playAudioClip (SoundManager.SoundType.CLICK_BACK);
		} else {
			Game.instance.GetSoundManager().playAudioClip (SoundManager.SoundType.CLICK);
		}
	}
}
