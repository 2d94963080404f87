/*
 * Reads the Toggle on this object after a click or submit and broadcasts ShowOrHideNumber with its
 * isOn value to _Board and all of its children.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShowNumberSettings : MonoBehaviour, ISubmitHandler, IPointerClickHandler
{
	public GameObject _Board;

	public void OnPointerClick (PointerEventData eventData)
	{
		SetNumber();
	}

	public void OnSubmit (BaseEventData eventData)
	{
		SetNumber();
	}

	public void SetNumber()
	{
		Toggle toggle = GetComponent<Toggle>();
		if(toggle.isOn)
		{
			_Board.BroadcastMessage("ShowOrHideNumber",true);
		}
		else
		{
			_Board.BroadcastMessage("ShowOrHideNumber",false);
		}
	}
}
