/*
 * Acts as one tab of a tutorial popup: its state shows or hides page _Value of the
 * TutorialControlHandler two levels up. A submit turns on the next toggle, or closes the popup
 * through SceneGame.HidePopup after the last one. It then restarts the handler's delay so that
 * quick repeated submits are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ToggleControlTutorial : MonoBehaviour , ISubmitHandler
{

	public int _Value;
	private Toggle _Toggle;
	
	/// <summary>
	/// Start only shows the page; pages whose toggles start off are not hidden here.
	/// </summary>
	void Start(){
		
		_Toggle = GetComponent<Toggle>();
		if(_Toggle.isOn)
		{
			transform.parent.parent.gameObject.GetComponent<TutorialControlHandler>()._Pages[_Value].SetActive(true);
		}	
	}
	
	public void OnValueChange()
	{
		_Toggle = GetComponent<Toggle>();
		if(_Toggle.isOn)
		{
			transform.parent.parent.gameObject.GetComponent<TutorialControlHandler>()._Pages[_Value].SetActive(true);
		}
		else
		{
			transform.parent.parent.gameObject.GetComponent<TutorialControlHandler>()._Pages[_Value].SetActive(false);
		}
	}

	public void OnSubmit (BaseEventData eventData)
	{
		if(transform.parent.parent.GetComponent<TutorialControlHandler>().CanClick() == true)
		{
			int length = transform.parent.parent.GetComponent<TutorialControlHandler>()._Toggles.Length;
			// With 3 toggles, _Value 2 gives next 3, which is out of range and so closes the
			// popup.
			int next = _Value+1;
			if( next >= 0 && next < length)
			{
				transform.parent.parent.GetComponent<TutorialControlHandler>()._Toggles[next].isOn = true;
				Helper.SetFirstSelected(transform.parent.parent.GetComponent<TutorialControlHandler>()._Toggles[next].gameObject);
			}
			else
			{
				GameObject mainCanvas = transform.parent.parent.GetComponent<TutorialControlHandler>()._MainCanvas.gameObject;
				// The popup's Canvas sits on the same grandparent object as the handler.
				Canvas popupCanvas = transform.parent.parent.gameObject.GetComponent<Canvas>();
				mainCanvas.GetComponent<SceneGame>().HidePopup(popupCanvas);
			}
			
			transform.parent.parent.GetComponent<TutorialControlHandler>().SetDelayTimer();
		}
	}
}
