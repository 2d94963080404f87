/*
 * Boot object for the first scene. It keeps one copy of itself alive across scene loads, and loads
 * the saved piece theme and undo allowance into Game.instance. After a one-second wait it opens
 * the menu scene, choosing the landscape menu when the device reports it is a TV.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameInit : MonoBehaviour {
	public Text _TxtLoading;

	/// <summary>
	/// The static flag survives scene loads, so any later copy of this object destroys itself and
	/// only the first copy persists.
	/// </summary>
	void Awake(){
		if (_GameInited) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		_GameInited = true;

		if (_TxtLoading != null) {
			_TxtLoading.text = GameText.TXT_LOADING;
		}
	}
	bool _AlreadyLoad = false;
	IEnumerator _WaitForLoad;
	static bool	_GameInited = false;

	/// <summary>
	/// A missing theme key is written as 0, so later reads find a stored value instead of the
	/// default.
	/// </summary>
	void Start () {
		// Load MakTheme
		if (PlayerPrefs.HasKey(Const.MAK_THEME)) {
			Game.instance._MakThemeIdx = PlayerPrefs.GetInt(Const.MAK_THEME, Const.MAK_THEME_DEFAULT);
		} else {
			Game.instance._MakThemeIdx = 0;
			PlayerPrefs.SetInt(Const.MAK_THEME, Game.instance._MakThemeIdx);
		}
        if (PlayerPrefs.HasKey(Const.UNDO_FREE))
        {
            Game.instance._UndoFree = 0;
            PlayerPrefs.SetInt(Const.UNDO_FREE, Game.instance._UndoFree);
            Game.instance._UndoFree = PlayerPrefs.GetInt(Const.UNDO_FREE, Const.UNDO_FREE_DEFAULT);
        } else {
			Game.instance._UndoFree = 0;
			PlayerPrefs.SetInt(Const.UNDO_FREE, Game.instance._UndoFree);
		}


		// Start
		_WaitForLoad = WaitForLoad(1.0F);
		StartCoroutine(_WaitForLoad);
	}

	IEnumerator WaitForLoad(float time) {
		yield return new WaitForSeconds(time);
		LoadScene();
	}

	/// <summary>
	/// Resets the control type to REMOTE on each entry to the menu from this path.
	/// </summary>
	void LoadScene(){
		_AlreadyLoad = true;

		if (dml.Native.IsTv()) {
			Application.LoadLevel("MenuLandscape");
		} else {
			Application.LoadLevel("Menu");
		}
		Game.instance._ControlType = Game.ControlType.REMOTE;
	}
}
