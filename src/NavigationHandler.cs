/*
 * Points one explicit navigation direction of this Selectable at an entry of _Selectable, chosen
 * by an int stored in PlayerPrefs, so keyboard or gamepad focus moves to the currently saved
 * option. It runs on Start and needs calling through OnValueChanged again whenever that stored
 * value changes.
 */
using UnityEngine;

public class NavigationHandler : MonoBehaviour {

	public UnityEngine.UI.Selectable[] _Selectable;
	public SelectType _SelectType;
	public string _PlayerPrefsName;
	public int _DefalutValue;
	void Start () {
		OnValueChanged();
	}

	/// <summary>
	/// Copies the four existing targets first, so only the direction named by _SelectType changes.
	/// The stored value indexes _Selectable directly, so it must lie between 0 and the array length
	/// minus 1. Example: a value of 2 with SelectType.DOWN sends Down to _Selectable[2].
	/// </summary>
	public void OnValueChanged() {
		int _value = PlayerPrefs.GetInt(_PlayerPrefsName, _DefalutValue);
		var nav = new UnityEngine.UI.Navigation();
		nav.mode = UnityEngine.UI.Navigation.Mode.Explicit;
		nav.selectOnUp = GetComponent<UnityEngine.UI.Selectable>().navigation.selectOnUp;
		nav.selectOnDown = GetComponent<UnityEngine.UI.Selectable>().navigation.selectOnDown;
		nav.selectOnLeft = GetComponent<UnityEngine.UI.Selectable>().navigation.selectOnLeft;
		nav.selectOnRight = GetComponent<UnityEngine.UI.Selectable>().navigation.selectOnRight;
		
		if (_SelectType == SelectType.UP) {
			nav.selectOnUp = _Selectable[_value];
		} else if (_SelectType == SelectType.DOWN) {
			nav.selectOnDown = _Selectable[_value];
		} else if (_SelectType == SelectType.LEFT) {
			nav.selectOnLeft = _Selectable[_value];
		} else if (_SelectType == SelectType.RIGHT) {
			nav.selectOnRight = _Selectable[_value];
		}
		
		GetComponent<UnityEngine.UI.Selectable>().navigation = nav;
	}
}
