/// <summary>
/// Names four directions: UP, DOWN, LEFT and RIGHT.
/// </summary>
public enum SelectType {
	UP, DOWN, LEFT, RIGHT
}
