/*
 * Shows a theme's name and its black and white piece sprites for confirmation, then on purchase
 * marks that theme as owned in a saved string of '0'/'1' flags and refreshes the theme list. Init
 * receives the index directly, while BuyMak reads it from the SceneMenu on _Main.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmBuyMak : MonoBehaviour
{
	public Text _Name;
	public Image _Black;
	public Image _White;

	public GameObject _Main;
	public GameObject _MakParent;

	public void Init (int index)
	{
		//----- Set Name ----- //
		_Name.text = MakDB.GetName(index);

		//----- Set Image ----- //
		MakTheme theme = MakDB.GetMak(index)._Theme.GetComponent<MakTheme>();
		_Black.sprite = theme.black;
		_White.sprite = theme.white;
	}

	public void BuyMak()
	{
		int index = _Main.GetComponent<SceneMenu>().GetBuyMakIndex();
		string mass = PlayerPrefs.GetString(Const.MAK_OWN, "1");
		int MakCount = MakDB._DBMak.Count;

		//----- Check index out of range/condition ----- //
		if (index >= 0 && index < mass.Length) {
			char[] chars = mass.ToCharArray();
			chars[index] = '1';
			string changed = new string(chars);
			PlayerPrefs.SetString (Const.MAK_OWN, changed);
		}
		else if(index >= mass.Length && index < MakCount) {
			// A saved string shorter than the theme database is first padded with '0' up to
			// MakCount. For example, saved "1" with three themes and index 2 becomes "100" and
			// then "101".
			char[] chars = new char[MakCount];
			for(int i=0; i<MakCount; i++) {
				if(i>=mass.Length) {
					chars[i] = '0';
				} else {
					chars[i] = mass[i];
				}
			}
			chars[index] = '1';
			string changed = new string(chars);
			PlayerPrefs.SetString (Const.MAK_OWN, changed);
		}

		//----- Refresh theme and status ----- //
		_MakParent.transform.GetChild(index).GetComponent<CheckerPurchaseInit>().ChangeTheme();
		_MakParent.GetComponent<PurchaseCheckerDisplay>().CheckAllMakStatus();
	}

}
