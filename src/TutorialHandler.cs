/*
 * Shows the tutorial panel at index Game.instance._TutorialState − 1, skipping out-of-range
 * states, by activating it and setting its Animator's On flag. ExitTutorial undoes both for a
 * given panel.
 */
using UnityEngine;

public class TutorialHandler : MonoBehaviour {
	public GameObject[] _Tutorials;

	public void ShowTutorial() {
		int index = Game.instance._TutorialState - 1;
		if (index < 0 || index >= _Tutorials.Length) {
			return;
		}
		_Tutorials[index].SetActive(true);
		_Tutorials[index].GetComponent<Animator>().SetBool("On", true);
	}

	public void ExitTutorial(GameObject tutorial) {
		tutorial.GetComponent<Animator>().SetBool("On", false);
		tutorial.SetActive(false);
	}
}
