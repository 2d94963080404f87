/*
 * Scores a board from black's side, higher being better for black: material with a per-square
 * bonus for pawns, a bonus for pawns near the far row with a free path, and a large swing when one
 * side has no pieces left. White terms are computed like black's but mirrored, so the two sides
 * are valued symmetrically.
 */
namespace checker
{
	/**
	 * 評価関数クラス
	 * AI通称 "こんぴー" (^q^)
	 */
	public class OpenPathEval : IEval
	{
		private const int OPEN_PATH_1 = 80;
		private const int OPEN_PATH_2 = 55;

		/// <summary>
		/// 32 entries, one per playable square, read through index / 2; white reads it by i / 2 and
		/// black by (63 - i) / 2, so each side sees the table from its own end.
		/// </summary>
		private int[] POSITION_SCORE = new int[32] {
				4,  4,  6, -1, -2, 0, 0, 0,  0, 2,  2, -2, 0, 1, 5, 0,
				2,  3,  3,  2, -3, 4, 4, 2,  0, 0,  0,-10, 0, 0, 0, 0,
			};

		/* 局面を数値化して、どちらがより有利かを算出する
		 * 黒が有利なら大きく、白が有利なら小さくなる
		 * */
		public int CalculateScore (Board b) {
			byte[] board = b.GetTiles ();
			int score = 0;
			
			int my_king = 0;
			int my_pawn = 0;
			int enemy_king = 0;
			int enemy_pawn = 0;
			
			for (int i = 0; i < board.Length; i++) {
				switch (board [i]) {
				case Board.BLACK:
						// For example, a black pawn at 40 reads entry 23 / 2 = 11 and a white pawn
						// at 23 also reads 11, so the two get the same value of -2.
						score += POSITION_SCORE[(63-i)/2] + 1000;
						my_pawn += 1;
						break;
				case Board.BLACK_KING:
						// Kings get a flat 1900 with no position term, worth nearly two pawns.
						score += 1900;
						my_king += 1;
						break;
				case Board.WHITE:
						score -= POSITION_SCORE[i/2] + 1000;
						enemy_pawn += 1;
						break;
				case Board.WHITE_KING:
						score -= 1900;
						enemy_king += 1;
						break;
				}
			}
			
			int my_path = 0;
			// A black pawn on row 1 earns 80 when at least one forward diagonal cell on row 0
			// holds no white piece; square 8 sits on the left edge, so only cell 1 is checked.
			if (board [8] == Board.BLACK) {
				if (!Board.IsWhite (board [1])) {
					score += OPEN_PATH_1;
				}
			}
			if (board [10] == Board.BLACK) {
				if (!Board.IsWhite (board [1]) || !Board.IsWhite (board [3])) {
					score += OPEN_PATH_1;
				}
			}
			if (board [12] == Board.BLACK) {
				if (!Board.IsWhite (board [3]) || !Board.IsWhite (board [5])) {
					score += OPEN_PATH_1;
				}
			}
			if (board [14] == Board.BLACK) {
				if (!Board.IsWhite (board [5]) || !Board.IsWhite (board [7])) {
					score += OPEN_PATH_1;
				}
			}
			
			// A black pawn on row 2 earns 55 only when some two-step diagonal route to row 0 is
			// free of white pieces.
			if (board [17] == Board.BLACK) {
				if (!Board.IsWhite (board [1])) {
					if (!Board.IsWhite (board [8]) || (!Board.IsWhite (board [10]) && !Board.IsWhite (board [3]))) {
						score += OPEN_PATH_2;
					}
				}
			}
			if (board [19] == Board.BLACK) {
				if (!Board.IsWhite (board [3])) {
					if ((!Board.IsWhite (board [10]) && !Board.IsWhite (board [1])) || (!Board.IsWhite (board [12]) && !Board.IsWhite (board [5]))) {
						score += OPEN_PATH_2;
					}
				}
			}
			if (board [21] == Board.BLACK) {
				if (!Board.IsWhite (board [5])) {
					if ((!Board.IsWhite (board [12]) && !Board.IsWhite (board [3])) || (!Board.IsWhite (board [14]) && !Board.IsWhite (board [7]))) {
						score += OPEN_PATH_2;
					}
				}
			}
			if (board [23] == Board.BLACK) {
				if (!Board.IsWhite (board [7]) && !Board.IsWhite (board [14]) && !Board.IsWhite (board [5])) {
					score += OPEN_PATH_2;
				}
			}
			
			int enemy_path = 0;
			// White's paths mirror black's: white pawns on row 6 look at row 7 and those on row 4
			// look two rows ahead, and each subtracts the same amount.
			if (board [49] == Board.WHITE) {
				if (!Board.IsBlack (board [56]) || !Board.IsBlack (board [58])) {
					score -= OPEN_PATH_1;
				}
			}
			if (board [51] == Board.WHITE) {
				if (!Board.IsBlack (board [58]) || !Board.IsBlack (board [60])) {
					score -= OPEN_PATH_1;
				}
			}
			if (board [53] == Board.WHITE) {
				if (!Board.IsBlack (board [60]) || !Board.IsBlack (board [62])) {
					score -= OPEN_PATH_1;
				}
			}
			if (board [55] == Board.WHITE) {
				if (!Board.IsBlack (board [62])) {
					score -= OPEN_PATH_1;
				}
			}
			
			if (board [40] == Board.WHITE) {
				if (!Board.IsBlack (board [56]) && !Board.IsBlack (board [49]) && !Board.IsBlack (board [58])) {
					score -= OPEN_PATH_2;
				}
			}
			if (board [42] == Board.WHITE) {
				if (!Board.IsBlack (board [58])) {
					if (!Board.IsBlack (board [49]) && !Board.IsBlack (board [56]) || (!Board.IsBlack (board [51]) && !Board.IsBlack (board [60]))) {
						score -= OPEN_PATH_2;
					}
				}
			}
			if (board [44] == Board.WHITE) {
				if (!Board.IsBlack (board [60])) {
					if (!Board.IsBlack (board [51]) && !Board.IsBlack (board [58]) || (!Board.IsBlack (board [53]) && !Board.IsBlack (board [62]))) {
						score -= OPEN_PATH_2;
					}
				}
			}
			if (board [46] == Board.WHITE) {
				if (!Board.IsBlack (board [62])) {
					if (!Board.IsBlack (board [53]) && !Board.IsBlack (board [60]) || !Board.IsBlack (board [55])) {
						score -= OPEN_PATH_2;
					}
				}
			}
			
			score = score + my_path - enemy_path;
			if (b.GetColor () == Board.BLACK) {
				if (my_path > 0) {
					score += 15;
				}
			} else {
				if (enemy_path > 0) {
					score -= 15;
				}
			}
			// No pieces left for one of the players!
			if (my_pawn + my_king == 0) {
				score -= 100000;
			}
			if (enemy_pawn + enemy_king == 0) {
				score += 100000;
			}
			return score;
		}
	}
}
