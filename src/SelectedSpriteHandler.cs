/*
 * Sets _ChangeObject's Image to _ChangeSprite on selection and back to _Sprite on deselection.
 * SetSprite lets other code apply the selected look directly.
 */
using UnityEngine;

public class SelectedSpriteHandler : MonoBehaviour, UnityEngine.EventSystems.ISelectHandler, UnityEngine.EventSystems.IDeselectHandler {

	public GameObject _ChangeObject;
	public Sprite _Sprite;
	public Sprite _ChangeSprite;
	
	public void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
	{
		SetSprite();
	}
	public void SetSprite()
	{
		_ChangeObject.GetComponent<UnityEngine.UI.Image>().sprite = _ChangeSprite;
	}

	public void OnDeselect(UnityEngine.EventSystems.BaseEventData eventData)
	{
		_ChangeObject.GetComponent<UnityEngine.UI.Image>().sprite = _Sprite;
	}
}
