/*
 * Stateless helpers shared by the scenes for formatting, layout math, popups, UI selection, and
 * conversions between board values, AI levels and display types. Most read Game.instance or Unity
 * globals, such as Screen and the active scene name, and hold no state of their own.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static class Helper {
	/// <summary>
	/// Formats seconds as mm:ss, so 125.7 gives "02:05"; minutes do not wrap, so 3600 gives
	/// "60:00".
	/// </summary>
	public static string TimeText(float t) {
		string _min = Mathf.Floor(t / 60).ToString("00");
		string _sec = (Mathf.FloorToInt(t) % 60).ToString("00");
		return _min + ":" + _sec;
	}
	/// <summary>
	/// Returns -1 for any value that is not one of the four piece constants.
	/// </summary>
	public static int BoardToMakType(int b) {
		switch (b) {
		case Const.BLACK:
			return (int)MakScript.MakType.BLACK;
		case Const.WHITE:
			return (int)MakScript.MakType.WHITE;
		case Const.BLACK_KING:
			return (int)MakScript.MakType.BLACK_KING;
		case Const.WHITE_KING:
			return (int)MakScript.MakType.WHITE_KING;
		default:
			return -1;
		}
	}
	/// <summary>
	/// Interpolates from min to max by the aspect ratio w/h, which is clamped to 0.5625 to 0.75: a
	/// ratio of 0.75 or wider returns min, and 0.5625 or narrower returns max. Example: a ratio of
	/// 0.65625 gives (0.75 - 0.65625) / 0.1875 = 0.5, the midpoint.
	/// </summary>
	public static float YMaxRatio(float min, float max, float w, float h) {
		float _ratio = w / h;
		float _max = 0.5625F;
		float _min = 0.75F;
		
		if (_ratio < _max) {
			_ratio = _max;
		} else if (_ratio > _min) {
			_ratio = _min;
		}
		
		return min + ((max - min) * (((_min - _ratio) / (_min - _max))));
	}
	/// <summary>
	/// Returns the full 120 within 7 pixels of the screen centre and shrinks with distance by a
	/// power curve, exponent 2 in MenuLandscape and 1.1 elsewhere, with a floor of 36. Example:
	/// width 1000 and x 750 give (250/500)^1.1 ≈ 0.47, about 56.
	/// </summary>
	public static float AIScroll(float x) {
		float _mid = Screen.width / 2F;
		float _show = 120F;
		
		float _length = Mathf.Abs(x - _mid);
		
		if (_length <= 7) {
			return _show;
		}
		
		float _ratio = Mathf.Pow(Mathf.Abs(_mid - _length), 1.1F) / Mathf.Pow(Mathf.Abs(_mid), 1.1F);
		if (Application.loadedLevelName.Equals("MenuLandscape")) {
            _ratio = Mathf.Pow(Mathf.Abs(_mid - _length), 2.0F) / Mathf.Pow(Mathf.Abs(_mid), 2.0F);
		}

		if (_ratio < 0.3F) {
			return 0.3F * _show;
		}
		
		return _ratio * _show;	
	}

	/// <summary>
	/// block needs a CanvasGroup, and turning on its raycast blocking stops clicks from reaching
	/// the UI behind the popup.
	/// </summary>
	public static void ShowPopup(Canvas canvasPopup, GameObject block) {
		canvasPopup.gameObject.SetActive(true);

		block.SetActive(true);
		block.GetComponent<CanvasGroup>().blocksRaycasts = true;
	}

	/// <summary>
	/// Also sets the block's alpha to 0.
	/// </summary>
	public static void HidePopup(Canvas canvasPopup, GameObject block) {
		canvasPopup.gameObject.SetActive(false);

		block.SetActive(false);
		block.GetComponent<CanvasGroup>().blocksRaycasts = false;
		block.GetComponent<CanvasGroup>().alpha = 0F;
	}
	public static void RateUs() {
		Application.OpenURL("market://details?id=com.example.checkers");
	}
	
	public static void SendEmail() {
		dml.OpenUrl.SendEmail("support@checkers.example", GameText.TXT_EMAIL_TITLE, GameText.TXT_EMAIL_CONTENT);
	}
	/// <summary>
	/// Maps level n in 0 to 5 to the single bit 1&lt;&lt;n (0 gives 1, 3 gives 8); any other level
	/// gives 0.
	/// </summary>
	public static int AILevelToByte(int level) {
		switch (level){
		case 0:
			return 1;
		case 1:
			return 2;
		case 2:
			return 4;
		case 3:
			return 8;
		case 4:
			return 16;
		case 5:
			return 32;
		}
		
		return 0;
	}

	/// <summary>
	/// True once 25 or fewer draw moves remain, that is, when _DrawCount is 7 or more.
	/// </summary>
	public static bool CheckShowDrawCount(){
		if (Helper.ShowDrawCount() <= 25) {
			return true;
		}
		return false;
	}

	public static int ShowDrawCount(){
		return 32 - Game.instance._DrawCount;
	}	

	/// <summary>
	/// Both selection helpers expect an object named EventSystem in the scene.
	/// </summary>
	public static void SetFirstSelected(GameObject selected){
		GameObject evnSys = GameObject.Find("EventSystem");
		evnSys.GetComponent<EventSystem>().SetSelectedGameObject(selected);
	}
	public static void ClearSelected(){
		GameObject evnSys = GameObject.Find("EventSystem");
		evnSys.GetComponent<EventSystem>().SetSelectedGameObject(null);
	}

	/// <summary>
	/// After 0.1 s, turns the Button on the object named UndoButton off and on again; that object
	/// has to exist.
	/// </summary>
	public static IEnumerator ButtonBug() {
		yield return new WaitForSeconds(0.1F);
		GameObject undo = GameObject.Find("UndoButton");
		undo.GetComponent<Button>().enabled = false;
		undo.GetComponent<Button>().enabled = true;
	}
}
