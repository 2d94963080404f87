/*
 * Shows or hides the child "Number". It is always hidden in "GameLandscape2"; otherwise Start
 * follows SHOW_NUMBER (1 shows it, and an unset key shows it), and ShowOrHideNumber applies a
 * passed bool.
 */
using UnityEngine;

public class ShowNumber : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(Application.loadedLevelName.Equals("GameLandscape2")) {
			transform.Find("Number").gameObject.SetActive(false);
		} else {
			if(PlayerPrefs.HasKey(Const.SHOW_NUMBER)) {
				int num = PlayerPrefs.GetInt(Const.SHOW_NUMBER, 1);
				transform.Find("Number").gameObject.SetActive(num == 1);
			} else {
				transform.Find("Number").gameObject.SetActive(true);
			}
		}
	}
	public void ShowOrHideNumber(object obj) {
		if(Application.loadedLevelName.Equals("GameLandscape2")) {
			transform.Find("Number").gameObject.SetActive(false);
		} else {
			// obj must be a boxed bool; true makes the child active.
			bool hideNum = (bool)obj;
			transform.Find("Number").gameObject.SetActive(hideNum);
		}
	}
}
