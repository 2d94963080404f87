/// <summary>
/// Names two toggle kinds, SOUND and NUMBER.
/// </summary>
public enum ToggleType {
	SOUND, NUMBER
}
