/*
 * Shows the stored point total, with group separators, when the object starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseChecker : MonoBehaviour
{
    public Text _TxtPoints;

    private void Start()
    {
        _TxtPoints.text = PlayerPrefs.GetInt(Const.POINT, Const.POINT_DEFAULT).ToString("n0");
    }
}
