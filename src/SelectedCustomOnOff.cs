/*
 * While this object is the EventSystem's selection, holding A, D, Left or Right flips its Toggle
 * and pushes the change to ToggleSetting. It then also updates SoundSetting or ShowNumberSettings,
 * depending on _ToggleType.
 */
using UnityEngine;
using UnityEngine.UI;


public class SelectedCustomOnOff : MonoBehaviour {
	public ToggleType _ToggleType;
	private float _Timer;
	private float _DelayTime = 0.15f;

	void Update () {
		GameObject go = GameObject.Find("EventSystem");
		if(go.GetComponent<UnityEngine.EventSystems.EventSystem>().currentSelectedGameObject == gameObject) {
			if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D)
			  || Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow)) {
				// _Timer allows one flip per 0.15 s while a key stays held.
				if(_Timer <= 0) {
					Toggle toggle = GetComponent<Toggle>();
					toggle.isOn = !toggle.isOn;
					GetComponent<ToggleSetting>().ChangeValue();
					switch(_ToggleType) {
						case ToggleType.SOUND:
						GetComponent<SoundSetting>().SetSound();
						break;
						case ToggleType.NUMBER:
						if(GetComponent<ShowNumberSettings>() != null) GetComponent<ShowNumberSettings>().SetNumber();
						break;
					}
					_Timer = _DelayTime;
				}
			} 
		}
		// The timer counts down every frame even when this object isn't selected, so the first
		// press after a pause flips at once.
		_Timer -= Time.deltaTime;
	}
}
