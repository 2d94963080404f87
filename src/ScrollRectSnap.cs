/*
 * Makes a ScrollRect snap to evenly spaced pages. Start builds one normalized point per screen and
 * jumps to the index saved in PlayerPrefs. OnEndDrag or ClickScreen picks a target point, and
 * Update eases toward it each frame. OnDrag cancels any easing in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectSnap : MonoBehaviour, IDragHandler, IEndDragHandler {

	public string _PlayerPrefsname;
	public int _DefaultValue;
	
    public int _Screens = 1;
    public int _SnapSpeed = 10;

    public bool SnapInH = true;
    public bool _SnapInV = true;

    private ScrollRect _Scroll;
    private float[] _Points;
    private float _StepSize;

    private bool _LerpH;
	private float _TargetH;

	private bool _LerpV;
    private float _TargetV;


	// Use this for initialization
	void Start () {
		_Scroll = GetComponent<ScrollRect>();
		// With inertia off the content stops where it is released, and only the snap easing moves
		// it afterwards.
		_Scroll.inertia = false;

		//calculate the screen point
		if (_Screens > 1) {
			_Points = new float[_Screens];
            // For example, _Screens = 5 gives a step of 0.25 and points 0, 0.25, 0.5, 0.75, 1.
            // With 1 or fewer screens the only point is 0.
            _StepSize = 1f / (_Screens - 1);
            for (int i=0; i<_Screens; i++) {
                _Points[i] = i * _StepSize;
            }
        }else {
            _Points = new float[1];
            _Points[0] = 0;
        }

        //get last saved index from playerprefs
		int defaultValue = PlayerPrefs.GetInt(_PlayerPrefsname, _DefaultValue);
        // The saved value is used as an index into _Points, so it must be below the number of
        // points.
        _Scroll.horizontalNormalizedPosition = _Points[defaultValue];
	}
	
	// Update is called once per frame
	void Update () {
		//if the lerph add on drag, will be lerph in middle screen then will be tween to next screen
		if (_LerpH) {
            // The per-frame factor is _SnapSpeed × elasticity × deltaTime. For example, 10 × 0.1 /
            // 60 fps moves about 1.7% of the remaining distance each frame, until
            // Mathf.Approximately ends the easing.
            _Scroll.horizontalNormalizedPosition = Mathf.Lerp(_Scroll.horizontalNormalizedPosition, _TargetH, _SnapSpeed * _Scroll.elasticity * Time.deltaTime);
            if (Mathf.Approximately(_Scroll.horizontalNormalizedPosition, _TargetH))
		        _LerpH = false;
        }

		if (_LerpV) {
            _Scroll.verticalNormalizedPosition = Mathf.Lerp(_Scroll.verticalNormalizedPosition, _TargetV, _SnapSpeed * _Scroll.elasticity * Time.deltaTime);
            if (Mathf.Approximately(_Scroll.verticalNormalizedPosition, _TargetV))
		        _LerpV = false;
        }
	}

	public void OnDrag(PointerEventData eventData) {
        _LerpH = false;
		_LerpV = false;
    }

	public void OnEndDrag(PointerEventData eventData) {
        if (_Scroll.horizontal && SnapInH) {
        	_TargetH = _Points[FindNearest(_Scroll.horizontalNormalizedPosition, _Points)];
        	_LerpH = true;
		}
       	if (_Scroll.vertical && _SnapInV) {
       		// Vertical snapping uses the same _Points as horizontal.
       		_TargetV = _Points[FindNearest(_Scroll.verticalNormalizedPosition, _Points)];
        	_LerpV = true;
       	}

       	Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK_MINOR);
    }

	//it find what is the point is nearest lerph to
    int FindNearest(float f, float[] array) {
        float distance = Mathf.Infinity;
        int output = 0;
        for (int index = 0; index < array.Length; index++) {
            if (Mathf.Abs(array[index] - f) < distance) {
                distance = Mathf.Abs(array[index] - f);
                output = index;
            }
        }
        return output;
	}

	public void ClickScreen(int index) {
		// Horizontal only; index must be within _Points.
		_TargetH = _Points[index];
        _LerpH = true;

       	Game.instance.GetSoundManager().playAudioClip(SoundManager.SoundType.CLICK_MINOR);
	}

}
