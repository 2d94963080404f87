/*
 * Scoring contract for the checker code: one method that turns a Board into an integer score.
 */
namespace checker
{
	public interface IEval
	{
		int CalculateScore(Board b);
	}
}
