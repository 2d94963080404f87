/*
 * Switches the Animator between the "CustomHighlighted" and "CustomNormal" bools as the object
 * gains or loses UI selection. SetAnim is public so other code can force the highlight without a
 * select event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectedAnimHandler : MonoBehaviour, ISelectHandler, IDeselectHandler {

	public void OnSelect(BaseEventData eventData)	//Anim Highlighted
	{
		//animation
		SetAnim();
	}
	public void SetAnim()
	{
		GetComponent<Animator>().SetBool("CustomNormal",false);
		GetComponent<Animator>().SetBool("CustomHighlighted",true);
	}
	public void OnDeselect(BaseEventData eventData)	//Anim Normal
	{
		//animation
		GetComponent<Animator>().SetBool("CustomHighlighted",false);
		GetComponent<Animator>().SetBool("CustomNormal",true);
	}
}
