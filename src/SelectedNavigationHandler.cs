/*
 * On selection, calls OnValueChanged on the NavigationHandler of every listed Selectable; each
 * entry needs one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectedNavigationHandler : MonoBehaviour, ISelectHandler
{
    public Selectable[] _ChangeNavSelectable;
	
	public void OnSelect(BaseEventData eventData)
	{
		for(int i = 0; i < _ChangeNavSelectable.Length; i++) {
            _ChangeNavSelectable[i].GetComponent<NavigationHandler>().OnValueChanged();
        }
    }
}
