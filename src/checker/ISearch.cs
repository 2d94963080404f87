/*
 * Search contract for picking a move: given a root Board it returns a Move; AIRandom both
 * implements and wraps it, and AIThread runs it on a background thread.
 */
namespace checker
{
	public interface ISearch
	{
		Move Search(Board root);
	}
}
