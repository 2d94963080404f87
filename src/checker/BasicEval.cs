/*
 * Scores a board from Black's side. Each man is worth 1000 and each king 1900, positive for Black
 * and negative for White. A further 100000 goes to the side whose opponent has no pieces left, and
 * both adjustments cancel on an empty board.
 */
namespace checker
{
	public class BasicEval : IEval
	{
		public int CalculateScore(Board b)
		{
			byte[] tiles = b.GetTiles();
			int score = 0;
			int black = 0, white = 0;
			for (int i = 0; i < tiles.Length; i++)
			{
				switch (tiles[i])
				{
				case Board.BLACK:
					score += 1000;
					black++;
					break;
				case Board.BLACK_KING:
					score += 1900;
					black++;
					break;
				case Board.WHITE:
					score -= 1000;
					white++;
					break;
				case Board.WHITE_KING:
					score -= 1900;
					white++;
					break;
				}
			}
			if (black == 0)
			{
				score -= 100000; // black lose
			}
			if (white == 0)
			{
				score += 100000; // white lose
			}
			return score;
		}
	}
}
