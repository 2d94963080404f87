/*
 * On Start, labels an AI choice with the name and the off-state image that AIDB gives for
 * _AILevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleAI : MonoBehaviour 
{
	public int _AILevel;
	public Text _AIText;
	public GameObject _AIImage;
	
	void Start () 
	{
		_AIText.text = AIDB.GetName(_AILevel);
		_AIImage.GetComponent<Image>().sprite = Resources.Load<Sprite>(AIDB.GetImageUIOff(_AILevel));
	}
}
