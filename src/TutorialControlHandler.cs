/*
 * Holds the tutorial's pages and toggles and a countdown. CanClick becomes true once _Timer
 * reaches zero, SetDelayTimer restarts the countdown at one second, and each enable selects
 * _SelectedEnable after that same delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialControlHandler : MonoBehaviour 
{
	public GameObject[] _Pages;
	public Toggle[] _Toggles;
	
	public GameObject _SelectedEnable;
	
	public Canvas _MainCanvas;
	
	private float _Timer;
	private float _DelayTime = 1.0f;
	
	
	void Update()
	{
		// _Timer keeps falling below zero, since only its sign matters to CanClick.
		_Timer -= Time.deltaTime;
	}
	
	public bool CanClick()
	{
		if(_Timer <= 0)
		{
			return true;
		}
		return false;
	}
	
	public void SetDelayTimer()
	{
		_Timer = _DelayTime;
	}
	
	void OnEnable()
	{
		StartCoroutine("Focus");
	}
	
	void OnDisable()
	{
		// When the popup is disabled, the main canvas's board re-shows its source highlights.
		if(_MainCanvas != null)
		{
			_MainCanvas.GetComponent<SceneGame>()._Board.GetComponent<BoardScript>().ShowSelectionSource();
		}
	}
	
	IEnumerator Focus()
	{
		yield return new WaitForSeconds(_DelayTime);
		Helper.SetFirstSelected(_SelectedEnable);
	}
}
