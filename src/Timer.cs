/*
 * A per-frame clock for one side. While the current board's color matches this side, it lights
 * _Hilight and, unless time is paused, adds the frame time to Game's P1 or P2 total. It then shows
 * that total as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour 
{
	public Text _Time;
	public GameObject _Hilight;
	public bool _IsBlack = true;
	public bool _P1 = true;
	
	void Start()
	{
		// _IsBlack is flipped when the player plays white, so the inspector value is relative to
		// the player's color.
		if(!Game.instance.IsPlayerPlayBlack())
		{
			_IsBlack = !_IsBlack;
		}
	}
	
	void Update () 
	{
		if(_IsBlack && Game.instance.current_board.GetColor() == Const.BLACK)
		{
			if(!_Hilight.activeInHierarchy)
			{
				_Hilight.SetActive(true);
			}
			if(!Game.instance._IsTimePaused)
			{
				if(_P1)
				{
					Game.instance._P1Time += Time.deltaTime;
				}
				else
				{
					Game.instance._P2Time += Time.deltaTime;
				}
			}
		}
		else if(!_IsBlack && Game.instance.current_board.GetColor() == Const.WHITE)
		{
			if(!_Hilight.activeInHierarchy)
			{
				_Hilight.SetActive(true);
			}
			if(!Game.instance._IsTimePaused)
			{
				if(_P1)
				{
					Game.instance._P1Time += Time.deltaTime;
				}
				else
				{
					Game.instance._P2Time += Time.deltaTime;
				}
			}
		}
		else
		{
			if(_Hilight.activeInHierarchy)
			{
				_Hilight.SetActive(false);
			}
		}
		
		// The text is refreshed every frame, even while this side's clock is not running.
		if(_P1)
		{
			 _Time.text = Helper.TimeText(Game.instance._P1Time);
		}
		else
		{
			 _Time.text = Helper.TimeText(Game.instance._P2Time);
		}
	}
}
