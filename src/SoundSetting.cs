/*
 * Re-applies the saved music and effects preferences to the game's SoundManager on every click or
 * submit, turning each one fully on when its stored int is nonzero and fully off when it is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SoundSetting : MonoBehaviour, ISubmitHandler, IPointerClickHandler
{
    public void OnPointerClick (PointerEventData eventData)
	{
		SetSound();
	}

	public void OnSubmit (BaseEventData eventData)
	{
		SetSound();
	}

	public void SetSound()
	{
		
		SoundManager soundmanager = Game.instance.GetSoundManager();

		
		int music = PlayerPrefs.GetInt(Const.MUSIC,Const.MUSIC_DEFAULT_VALUE);
		if(music != 0)
		{
			soundmanager.MusicVolumnOn();
		}
		else
		{
			soundmanager.MusicVolumnOff();
		}
		int sound_effects = PlayerPrefs.GetInt(Const.SOUND_EFFECTS,Const.SOUND_EFFECTS_DEFAULT_VALUE);
		if(sound_effects != 0)
		{
			soundmanager.EffectsVolumnOn();
		}
		else
		{
			soundmanager.EffectsVolumnOff();
		}
	}
}
