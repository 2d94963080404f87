/*
 * Drives one entry in a piece-theme shop list. Init fills in the name, price and sprites for a
 * theme index, and Start sets the toggle and the status display. Turning the toggle on either
 * switches to an owned theme or asks the SceneMenu three parents up to confirm a purchase.
 * Ownership is read from a PlayerPrefs string of '1'/'0' flags indexed by theme, which defaults to
 * "1" so that only index 0 counts as owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckerPurchaseInit : MonoBehaviour {

	public Text _Name;
	public Text _Price;
	public Image _Black;
	public Image _White;
	public GameObject _PriceObj;
	public GameObject _StatusObj;

	/// <summary>
	/// Set only by Init, so Start reads 0 here if Init has not run before it.
	/// </summary>
	private int _Value;
	private Toggle _Toggle;

	public void Init(int index){
		_Value = index;
		MakTheme mt = MakDB.GetMak(index)._Theme.GetComponent<MakTheme>();
		_Black.sprite = mt.black;
		_White.sprite = mt.white;
		_Name.text = MakDB.GetName(index);
		_Price.text = MakDB.GetPrice(index).ToString("n0");
	}

	// Use this for initialization
	void Start () {
		_Toggle = GetComponent<Toggle>();
		// Only the entry whose index matches the saved active theme starts switched on.
		_Toggle.isOn = PlayerPrefs.GetInt(Const.MAK_THEME, Const.MAK_THEME_DEFAULT) == _Value;

		CheckMakStatus();
	}
	
	public void OnValueChange(){
		BuyMak();
	}

	public void CheckMakStatus(){
		if(_Value == PlayerPrefs.GetInt(Const.MAK_THEME, Const.MAK_THEME_DEFAULT)){
			_PriceObj.SetActive (false);
			_StatusObj.SetActive (true);
			_StatusObj.GetComponent<Text>().text = "ใช้งานอยู่";
			_StatusObj.GetComponent<Text>().color = Color.green;
		}else{
			// Example: with "1101", index 3 reads '1' and shows as owned, while index 2 reads '0'
			// and shows its price.
			string sb = PlayerPrefs.GetString(Const.MAK_OWN, "1");
			if(_Value >= 0 && _Value < sb.Length){
				if(sb[_Value] == '1'){
					_PriceObj.SetActive (false);
					_StatusObj.SetActive (true);
					_StatusObj.GetComponent<Text>().text = "มีอยู่แล้ว";
					_StatusObj.GetComponent<Text>().color = Color.yellow;
				}else{
					_PriceObj.SetActive (true);
					_StatusObj.SetActive (false);
				}
			}else{
				_PriceObj.SetActive (true);
				_StatusObj.SetActive (false);
			}
		}
	}

	private void BuyMak(){
		// Turning the toggle off does nothing; only switching it on acts.
		if(_Toggle.isOn){
			string sb = PlayerPrefs.GetString(Const.MAK_OWN, "1");
			// An index past the string's end is treated like a '0' flag and goes to purchase
			// confirmation. A negative index matches neither branch and does nothing.
			if(_Value >= sb.Length){
				transform.parent.parent.parent.GetComponent<SceneMenu>().ConfirmBuyMak(_Value);
			}else if(_Value >= 0 && _Value < sb.Length){
				if(sb[_Value] == '0'){
					transform.parent.parent.parent.GetComponent<SceneMenu>().ConfirmBuyMak(_Value);
				}else{
					ChangeTheme();
					// Refreshes every sibling entry so the previously active theme drops its
					// status text.
					transform.parent.GetComponent<PurchaseCheckerDisplay>().CheckAllMakStatus();
				}
			}
		}
	}

	/// <summary>
	/// Updates the runtime index first, then persists it, then tells the menu to redraw with the
	/// new theme.
	/// </summary>
	public void ChangeTheme(){
		Game.instance._MakThemeIdx = _Value;
		PlayerPrefs.SetInt(Const.MAK_THEME, _Value);
		transform.parent.parent.parent.GetComponent<SceneMenu>().ChangeMakTheme();
	}
}
