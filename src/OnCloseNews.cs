/*
 * Moves the first UI selection back to a fixed menu button when the news panel is closed by a
 * click or submit, doing nothing if that button is missing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OnCloseNews : MonoBehaviour, ISubmitHandler, IPointerClickHandler
{

    #region Button Events

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClose();
    }

    public void OnSubmit(BaseEventData eventData)
    {
        OnClose();
    }

    #endregion

    void OnClose()
    {
        // The path is looked up at close time, so renaming or moving any object along it silently
        // skips the reselection.
        GameObject obj = GameObject.Find("CanvasMain/PanelMenu/PanelBoard/ButtonSingle");
        if (obj != null)
            Helper.SetFirstSelected(obj);
    }
}
