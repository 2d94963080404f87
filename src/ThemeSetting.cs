/*
 * Clears every toggle in _Toggle, then turns on the one at the saved theme index; that value must
 * be a valid index into the list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ThemeSetting : MonoBehaviour {

	public List<Toggle> _Toggle;
	
	private int _Mak;


	public void SetToggleFirst()
	{
		_Mak = PlayerPrefs.GetInt(Const.MAK_THEME,Const.MAK_THEME_DEFAULT);
		for(int i=0;i<_Toggle.Count;i++)
		{
			_Toggle[i].isOn = false;
		}
		_Toggle[_Mak].isOn = true;
	}
}
