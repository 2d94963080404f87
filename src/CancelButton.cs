/*
 * Each frame, keeps the attached Button's interactable flag in step with the board's GetShowDst
 * result, switching only when the two differ.
 */
using UnityEngine;
using UnityEngine.UI;

public class CancelButton : MonoBehaviour {

	public BoardScript _BS;

	void Update () {
		if(!_BS.GetShowDst() && transform.GetComponent<Button>().interactable){
			transform.GetComponent<Button>().interactable = false;
			StartCoroutine(Helper.ButtonBug());
		}else if(_BS.GetShowDst() && !transform.GetComponent<Button>().interactable){
			transform.GetComponent<Button>().interactable = true;
		}
	}

}
