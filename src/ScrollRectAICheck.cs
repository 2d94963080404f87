/*
 * A 2D trigger marks the AI item under it. While an item's collider stays inside, the item gets
 * its "on" sprite and width 100, the label shows that AI's name and the level is saved. On exit
 * only the "off" sprite is restored.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectAICheck : MonoBehaviour {
	public GameObject _Txt;

	void OnTriggerStay2D(Collider2D other) {
		int index = other.transform.GetSiblingIndex();
		other.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite> (AIDB.GetImageUIOn(index));
		other.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(100,other.gameObject.GetComponent<RectTransform>().sizeDelta.y);
		_Txt.GetComponent<Text>().text = AIDB.GetName(index);
		PlayerPrefs.SetInt(Const.AI_LEVEL, index);
	}
	void OnTriggerExit2D(Collider2D other) {
		
		int index = other.transform.GetSiblingIndex();
		other.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite> (AIDB.GetImageUIOff(index));
	}
}
