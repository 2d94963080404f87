/*
 * Holds an array of audio clips set on the component and has no behaviour of its own.
 */
using UnityEngine;

public class BGM : MonoBehaviour {
	public AudioClip[] _Sound;
}
