/*
 * Applies the black and white sprites of the selected piece theme to two lists of images, once on
 * Start and again whenever ChangeMak is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CapsTheme : MonoBehaviour {

	public List<Image> list_black;
	public List<Image> list_white;

	// Use this for initialization
	void Start () {
		ChangeMak();
	}
	
	public void ChangeMak(){
		MakTheme mt = MakDB.GetMak(Game.instance._MakThemeIdx)._Theme.GetComponent<MakTheme>();

		for(int i=0;i<list_black.Count;i++){
			list_black[i].sprite = mt.black;
		}

		for(int i=0;i<list_white.Count;i++){
			list_white[i].sprite = mt.white;
		}
	}
}
