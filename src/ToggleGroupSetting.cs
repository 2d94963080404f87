/*
 * Makes this toggle one option of a single saved choice. Each toggle holds a _ToggleValue and
 * turns on at Start if that equals the value saved under _PlayerPrefsName. When selected, it turns
 * itself on, saves its value and plays a click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(Toggle))]
public class ToggleGroupSetting : MonoBehaviour , IEventSystemHandler , ISelectHandler
{
	private Toggle _Toggle;
	
	public int _ToggleValue;
	public int _DefalutValue;
	public string _PlayerPrefsName;

	void Start () 
	{
		
		_Toggle = GetComponent<Toggle>();
		int loadValue = PlayerPrefs.GetInt(_PlayerPrefsName,_DefalutValue);
		_Toggle.isOn = (_ToggleValue == loadValue);
		// The animator is synced at Start only in the Menu scene; after that, OnValueChanged keeps
		// it in step.
		if(Application.loadedLevelName.Equals("Menu"))
		{
			_Toggle.animator.SetBool("IsOn",_Toggle.isOn);
		}
	}
	
	public void OnValueChanged()
	{
		_Toggle = GetComponent<Toggle>();
		if(_Toggle.isOn)
		{
			_Toggle.animator.SetBool("IsOn",true);
		}
		else
		{
			_Toggle.animator.SetBool("IsOn",false);
		}
	}
	
	
	
	private void SavePlayerPrefs()
	{
		PlayerPrefs.SetInt(_PlayerPrefsName , _ToggleValue);
		Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK_MINOR);
	}
	
	/// <summary>
	/// Selection by keyboard or controller navigation also turns the toggle on and saves, so moving
	/// focus changes the setting.
	/// </summary>
	public void OnSelect(BaseEventData eventData)
	{
		_Toggle.isOn = true;
		SavePlayerPrefs();
	}
}
