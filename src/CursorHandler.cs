using UnityEngine;

public class CursorHandler : MonoBehaviour {
	public GameObject _Cursor;

	// Put the TV focus cursor on this object.
	public void SetCursor() {
		_Cursor.SetActive(true);
		_Cursor.transform.position = transform.position;
	}
}
