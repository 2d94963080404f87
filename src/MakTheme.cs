/*
 * Sprite set for one piece theme, set in the Inspector: a plain and an _a variant of each piece
 * and king.
 */
using UnityEngine;

public class MakTheme : MonoBehaviour {

	public Sprite black;
	public Sprite black_a;
	public Sprite black_king;
	public Sprite black_king_a;
	public Sprite white;
	public Sprite white_a;
	public Sprite white_king;
	public Sprite white_king_a;

}
