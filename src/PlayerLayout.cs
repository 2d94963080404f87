/*
 * Lays out one player's portrait, name, timer and board panel. The scene controller first pushes
 * sizes and positions through the setters and then calls Init. Init fills the picture and name,
 * applies the game singleton's overrides through UpdateData, and in the Game scene resizes and
 * positions the rects from the stored values. SetRotation flips the panel and is applied to the
 * second player in two-player Game scenes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerLayout : MonoBehaviour {
    public bool _P1 = true;
    public RectTransform _ImgRect;
    public RectTransform _NameRect;
    public RectTransform _TimeRect;
    public Image _Image;
    public Text _DisplayName;
    public RectTransform _BoardRect;
    
    private float _TextYPos, _TimeYPos;
    private float _TextSize;
    /// <summary>
    /// Portrait size used until SetimgSize is called; it also sets the board panel's size.
    /// </summary>
    private int _ImgSize = 150;
    private float _Width, _Height;

    public void SetTextYPos(float s)
    {
        _TextYPos = s;
    }
    public void SetTimeYPos(float s)
    {
        _TimeYPos = s;
    }
    public void SettextSize(float s)
    {
        _TextSize = s;
    }
    public void SetimgSize(int s)
    {
        _ImgSize = s;
    }

    public void SetWH(float w, float h)
    {
        _Width = w;
        _Height = h;
    }

    public void Init(Game.PlayerData player)
    {
        _Image.sprite = player._Image;
        _DisplayName.text = player._Name;
        // Runs before the layout step, so overrides from UpdateData replace the PlayerData name
        // and sprite in every scene.
        UpdateData();
        if (Application.loadedLevelName.Equals("Game"))
        {           
            _ImgRect.sizeDelta = new Vector2(_ImgSize, _ImgSize);            
            // The board panel is 1.6 times as wide as the portrait and just as tall: a size of 150
            // gives 240 by 150.
            _BoardRect.sizeDelta = new Vector2(_ImgSize * 1.6f, _ImgSize); 
            _NameRect.sizeDelta = new Vector2(_NameRect.sizeDelta.x, _TextSize);
            _TimeRect.sizeDelta = new Vector2(_TimeRect.sizeDelta.x, _TextSize);
            _NameRect.anchoredPosition = new Vector2(_NameRect.anchoredPosition.x, _TextYPos);
            _TimeRect.anchoredPosition = new Vector2(_TimeRect.anchoredPosition.x, _TimeYPos);
            // The board sits beside the portrait with a 20-unit gap, on the left for P1 and on the
            // right otherwise: with 150 the x is -(150 + 20 + 240/2) = -290.
            if (_P1)
                _BoardRect.anchoredPosition = new Vector2(-_ImgSize - 20 - _BoardRect.sizeDelta.x / 2, _BoardRect.anchoredPosition.y);
            else
                _BoardRect.anchoredPosition = new Vector2(_ImgSize + 20 + _BoardRect.sizeDelta.x / 2, _BoardRect.anchoredPosition.y);
        }
    }

    public void SetRotation()
    {
        // Assumes the portrait rect has a child. That first child is flipped on x, while the board
        // panel is turned 180 degrees on z and pivoted at its bottom edge.
        Transform img = _ImgRect.GetChild(0);
        img.rotation = Quaternion.Euler(new Vector3(180, img.eulerAngles.y, img.eulerAngles.z));
        _BoardRect.rotation = Quaternion.Euler(new Vector3(_BoardRect.eulerAngles.x, _BoardRect.eulerAngles.y, 180));
        _BoardRect.pivot = new Vector2(_BoardRect.pivot.x, 0);        
    } 

    public void UpdateData()
    {
        // Only the first player in AI games takes _P1NameGS and _P1ImgGS, and each only when it is
        // set.
        if (_P1 && Game.instance.IsPlayWithAI())
        {
            if (!string.IsNullOrEmpty(Game.instance._P1NameGS))
                _DisplayName.text = Game.instance._P1NameGS;
            if (Game.instance._P1ImgGS != null)
                _Image.sprite = Game.instance._P1ImgGS;
        }
    }
}
