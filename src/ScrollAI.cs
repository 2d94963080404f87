/*
 * Each AI choice item in a scroll list resizes itself every frame into a square sized by
 * Helper.AIScroll from its x position. On click (only in "Menu") or on selection, it asks the
 * ScrollRectSnap on its grandparent to snap to its sibling index. Selection also saves that index
 * as the AI level.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollAI : MonoBehaviour, IPointerClickHandler, ISelectHandler {

	private RectTransform _Rect;

	// Use this for initialization
	void Start () {
		_Rect = transform.GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		float size = Helper.AIScroll(transform.position.x);
		_Rect.sizeDelta = new Vector2(size,size);
	}

	void ChangeAILevel(int index)
	{
		// The grandparent must carry ScrollRectSnap. The sibling index is used as the snap point
		// index, so item order must match that component's points.
		GameObject go = transform.parent.parent.gameObject;
    	ScrollRectSnap srs = go.GetComponent<ScrollRectSnap>();
    	srs.ClickScreen(index);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if(Application.loadedLevelName.Equals("Menu")) {
			int index = transform.GetSiblingIndex();
			ChangeAILevel(index);
		}
	}

	public void OnSelect (BaseEventData eventData)
	{
		int index = transform.GetSiblingIndex();
		ChangeAILevel(index);
		PlayerPrefs.SetInt(Const.AI_LEVEL, index);
	}
}
