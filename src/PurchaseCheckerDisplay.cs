/*
 * Builds one toggle per entry of MakDB._DBMak inside a horizontal layout, sizing the container
 * first so that every entry fits. Each instance joins this object's ToggleGroup and is initialised
 * with its index, and CheckAllMakStatus later asks every child to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseCheckerDisplay : MonoBehaviour
{

    public GameObject _Prefab;
    private int _NumberOfDisplay;
    private float _Width;
    private float _Spacing;

    private void Start()
    {
        _Width = _Prefab.GetComponent<RectTransform>().sizeDelta.x;
        _Spacing = this.GetComponent<HorizontalLayoutGroup>().spacing;
        _NumberOfDisplay = MakDB._DBMak.Count;
        // The total is n widths plus n-1 gaps: 4 entries 100 wide with spacing 10 give 430.
        float totalWidth = _NumberOfDisplay * _Width + (_NumberOfDisplay - 1) * _Spacing;
        this.GetComponent<RectTransform>().sizeDelta = new Vector2(totalWidth, this.GetComponent<RectTransform>().sizeDelta.y);

        InstantiateChecker();
    }

    private void InstantiateChecker()
    {
        for (int i = 0; i < _NumberOfDisplay; i++)
        {
            var item = Instantiate(_Prefab);
            item.transform.SetParent(this.gameObject.transform);
            // The scale is reset because SetParent keeps the world scale by default.
            item.transform.localScale = new Vector3(1, 1, 1);
            item.GetComponent<Toggle>().group = this.GetComponent<ToggleGroup>();
            item.GetComponent<CheckerPurchaseInit>().Init(i);
        }
    }

    public void CheckAllMakStatus()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            // Expects every child to carry CheckerPurchaseInit.
            this.transform.GetChild(i).GetComponent<CheckerPurchaseInit>().CheckMakStatus();
        }
    }
}
