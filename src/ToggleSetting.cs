/*
 * Binds a Toggle to a PlayerPrefs int under _PlayerPrefsName, stored as 1 for on and 0 for off,
 * with _On as the default when nothing is saved.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleSetting : MonoBehaviour , ISubmitHandler, IPointerClickHandler
{
	public string _PlayerPrefsName;
	public bool _On;
	
    void Start()
	{
		Toggle toggle = GetComponent<Toggle>();
		toggle.isOn = PlayerPrefs.GetInt(_PlayerPrefsName,_On ? 1 : 0) != 0;
		toggle.animator.SetBool("IsOn",toggle.isOn);
	}

	public void OnPointerClick (PointerEventData eventData)
	{
	    ChangeValue();
	}

	public void OnSubmit (BaseEventData eventData)
	{
		ChangeValue();
	}
	
	/// <summary>
	/// Saves the toggle's current isOn, plays a click and sets the animator's IsOn to match.
	/// </summary>
	public void ChangeValue()
	{
		Toggle toggle = GetComponent<Toggle>();
		PlayerPrefs.SetInt(_PlayerPrefsName,toggle.isOn ? 1 : 0);
		Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK_MINOR);
		toggle.animator.SetBool("IsOn",toggle.isOn);
	}
}
