/*
 * Whenever enabled, focuses _SelectedEnable and applies its highlight animation, sprite and cursor
 * at once. On disable, if _MainCanvas is set, it asks the board to show its selection source
 * again.
 */
using UnityEngine;

public class SelectedHandler : MonoBehaviour {

	public GameObject _SelectedEnable;
	public Canvas _MainCanvas;
	void OnEnable()
	{
		Helper.SetFirstSelected(_SelectedEnable);
		_SelectedEnable.GetComponent<Animator>().SetBool("CustomHighlighted", true);
		_SelectedEnable.GetComponent<SelectedAnimHandler>().SetAnim();
		_SelectedEnable.GetComponent<SelectedSpriteHandler>().SetSprite();
		_SelectedEnable.GetComponent<CursorHandler>().SetCursor();
	}
	void OnDisable()
	{
		if(_MainCanvas != null) _MainCanvas.GetComponent<SceneGame>()._Board.GetComponent<BoardScript>().ShowSelectionSource();
	}
}
