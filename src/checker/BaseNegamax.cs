/*
 * Picks a move for the side to play by negamax search with alpha-beta pruning over Board
 * positions, scored through an IEval. IterativeSearch deepens two plies at a time until the time
 * budget runs out or a winning score appears; SimpleSearch runs a single pass at the fixed depth.
 * Both share a transposition table indexed by the board hash modulo its size. Negamax writes to it
 * at depth four and deeper, and ReorderMove reads it to try the stored best move first. At depth
 * zero, pending jumps are still searched so that captures are resolved before the position is
 * scored.
 */
using System.Collections.Generic;
using System;

namespace checker
{
	public class BaseNegamax
	{
		private const int INFINITE = 1000000000;
		private const int WIN = 1000000;

		private const int TRANSPOSITION_COUNT = 1048576;

		private TranspositionEntry[] nodeHash;
		private int limit_ttl;
		private int limit_time;
		private bool random_position;
		private DateTime timeout;

		private IEval eval;

		public BaseNegamax(IEval e, int time, int ttl, bool random = true)
		{
			eval = e;
			limit_ttl = ttl;
			limit_time = time;
			random_position = random;
			nodeHash = new TranspositionEntry[TRANSPOSITION_COUNT];
		}

		public Move IterativeSearch(Board root)
		{
			DateTime start = DateTime.Now;
			timeout = start.AddSeconds(limit_time);
			List<Move> ml = root.GetAllMove();

			if (ml.Count == 1)
			{
				return ml[0]; // forced move
			}

			if (random_position)
			{
				// Fisher-Yates shuffle. Ties go to the first move reaching a score, so the shuffle
				// lets equal moves win in varying order.
				int i = ml.Count;
				while (--i >= 1)
				{
					int random = Random.NextInt(i);
					Move tmp = ml[i];
					ml[i] = ml[random];
					ml[random] = tmp;
				}
			}

			int ttl = limit_ttl;
			// FromBoardColor gives 1 for BLACK and -1 otherwise. The sign is flipped because it is
			// applied on the child boards, whose results are negated.
			int color = -FromBoardColor(root.GetColor()); // current color
			if (IsEnding(root))
			{
				// With six or fewer pieces left the depth limit grows by 20; for example, a limit
				// of 8 becomes 28.
				ttl += 20;
			}

			// Requires at least one legal move, since ml[0] is read here.
			Move best_move = ml[0];

			// Searches depths 2, 4, 6 and so on. Each pass reorders moves using table entries left
			// by the previous pass.
			for (int i = 2; i <= ttl; i += 2)
			{
				ReorderMove(root, ml);

				int best = -INFINITE - 1;
				int alpha = -INFINITE;
				Move tmp_best = null;
				foreach (var m in ml)
				{
					int score = -Negamax(m.board, i, -INFINITE, -alpha, color);
					if (score > best)
					{
						best = score;
						tmp_best = m;
					}
					if (score > alpha)
					{
						alpha = score;
					}
				}

				// Time is checked here only after a whole depth finishes. A pass cut short keeps
				// the move from the last completed depth.
				DateTime now = DateTime.Now;
				if (now >= timeout)
				{
					if (best_move == null)
					{
						best_move = tmp_best;
					}
					break;
				}
				best_move = tmp_best;

				// Stops deepening once a forced win is seen.
				if (best >= WIN)
				{
					break;
				}
			}

			return best_move;
		}


		public Move SimpleSearch(Board root)
		{
			DateTime start = DateTime.Now;
			timeout = start.AddSeconds(limit_time);
			List<Move> ml = root.GetAllMove();

			if (ml.Count == 1)
			{
				return ml[0]; // forced move
			}

			if (random_position)
			{
				int i = ml.Count;
				while (--i >= 1)
				{
					int random = Random.NextInt(i);
					Move tmp = ml[i];
					ml[i] = ml[random];
					ml[random] = tmp;
				}
			}

			int ttl = limit_ttl;
			int color = -FromBoardColor(root.GetColor()); // current color

			int high_score = -INFINITE - 1;
			int alpha = -INFINITE;
			const int beta = INFINITE;
			Move best_move = ml[0];

			ReorderMove(root, ml);

			foreach (var m in ml)
			{
				int score = -Negamax(m.board, ttl, -beta, -alpha, color);
				if (score > high_score)
				{
					high_score = score;
					best_move = m;
				}
				if (score > alpha)
				{
					alpha = score;
				}
			}

			return best_move;
		}


		private int Negamax(Board root, int ttl, int alpha, int beta, int color)
		{
			// Kept so the stored entry can be classed as an upper bound when nothing beat the
			// original window.
			int origAlpha = alpha;

			// Transposition table lookup
			ulong key = root.GetHashKey();
			int node_index = (int)(key % TRANSPOSITION_COUNT);
			TranspositionEntry node = nodeHash[node_index];
			if (node != null && node.hash == key)
			{
				// An entry is used only if it was searched at least as deep as the current
				// request.
				if (node.ttl >= ttl)
				{
					switch (node.type)
					{
					case EntryType.EXACT:
						return node.value;
					case EntryType.LOWER:
						if (node.value > alpha)
						{
							alpha = node.value;
						}
						break;
					case EntryType.UPPER:
						if (node.value < beta)
						{
							beta = node.value;
						}
						break;
					}
					if (alpha >= beta)
					{
						return node.value;
					}
				}
			}

			// Quiescence: at depth 0, jump sequences keep being searched, still at depth 0, until
			// no jump remains.
			if (ttl == 0)
			{
				List<Move> jml = root.GetAllJump();
				if (jml.Count > 0)
				{
					int best = -INFINITE;

					// need quiescence search for capture
					foreach (var m in jml)
					{
						int score = -Negamax(m.board, 0, -beta, -alpha, -color);
						if (score > best)
						{
							best = score;
						}
						if (score > alpha)
						{
							alpha = score;
						}
						if (alpha >= beta)
						{
							break;
						}
					}

					return best;
				}
				else
				{
					// The evaluation is from Black's view; color turns it into the view of the
					// side at this node.
					return eval.CalculateScore(root) * color;
				}
			}

			List<Move> ml = root.GetAllMove();

			if (ml.Count == 0)
			{
				// color lose + lose need to wait
				return eval.CalculateScore(root) * color - WIN * ttl;
			}
			// Ordering is skipped near the leaves, where its cost outweighs the gain from pruning.
			if (ttl >= 4)
			{
				ReorderMove(root, ml);
			}

			int best_score = -INFINITE;
			Move best_move = null;
			foreach (var m in ml)
			{
				int score = -Negamax(m.board, ttl - 1, -beta, -alpha, -color);
				if (score > best_score)
				{
					m.board = null; // release unused memory
					best_score = score;
					best_move = m;
				}
				if (score > alpha)
				{
					alpha = score;
				}
				if (alpha >= beta)
				{
					break;
				}
				// At depth 6 and deeper, running out of time returns the best score found so far
				// without storing it.
				if (ttl >= 6)
				{
					DateTime now = DateTime.Now;
					if (now >= timeout)
					{
						return best_score;
					}
				}
			}

			if (ttl >= 4)
			{
				// Transposition table store
				if (node == null)
				{
					node = new TranspositionEntry();
				}
				node.hash = key;
				node.value = best_score;
				node.best_move = best_move;
				node.ttl = ttl;
				if (best_score <= origAlpha)
				{
					node.type = EntryType.UPPER;
				}
				else if (best_score >= beta)
				{
					node.type = EntryType.LOWER;
				}
				else
				{
					node.type = EntryType.EXACT;
				}
				nodeHash[node_index] = node;
			}

			return best_score;
		}

		/// <summary>
		/// Counts WHITE men on tiles 0–15 and BLACK men on tiles 48–63; kings are not counted.
		/// Returns true when more than 10 are still there.
		/// </summary>
		private static bool IsOpening(Board b)
		{
			var tile = b.GetTiles();
			int occupied = 0;
			for (int i = 0; i < 16; ++i)
			{
				if (tile[i] == Board.WHITE)
				{
					++occupied;
				}
				if (tile[63 - i] == Board.BLACK)
				{
					++occupied;
				}
			}

			return occupied > 10;
		}

		/// <summary>
		/// True when six or fewer tiles hold any piece.
		/// </summary>
		private static bool IsEnding(Board b)
		{
			var tile = b.GetTiles();
			int occupied = 0;
			for (int i = 0; i < tile.Length; ++i)
			{
				if (Board.IsOccupied(tile[i]))
				{
					++occupied;
				}
			}
			return occupied <= 6;
		}

		private class TranspositionEntry
		{
			public ulong hash;
			/// <summary>
			/// The depth the stored value was searched to.
			/// </summary>
			public int ttl;
			public EntryType type;
			public int value;
			public Move best_move;
		}

		/// <summary>
		/// EXACT means the value lies inside the window, LOWER that it is at least the value, and
		/// UPPER that it is at most the value.
		/// </summary>
		private enum EntryType
		{
			EXACT,
			LOWER,
			UPPER,
		}

		/// <summary>
		/// Scores each move: +100 when the piece at the destination differs from the one that left
		/// the source, for example after promotion, and +10 when the moved piece is not a king. If
		/// the reply allows jumps, it gets -80 when some jump chain ends in a worse evaluation for
		/// the side from root.GetColor(), otherwise +80.
		/// </summary>
		private void ReorderMove(Board root, List<Move> ml)
		{
			bool calculated = false;
			int score = 0;
			int color = 0;

			foreach (var m in ml)
			{
				int order = 0;

				// Order Heuristic
				byte src_tile = root.GetTile(m.src);
				byte dst_tile = m.board.GetTile(m.dst);
				if (src_tile != dst_tile)
				{
					order += 100;
				}
				if (!Board.IsKing(dst_tile))
				{
					order += 10;
				}

				List<Move> jml = m.board.GetAllJump();
				if (jml.Count > 0)
				{
					// may cause AI lose
					if (!calculated)
					{
						// The root is evaluated lazily, at most once per call, and only if some
						// move allows a jump.
						calculated = true;
						score = eval.CalculateScore(root);
						color = root.GetColor();
					}
					bool condition;
					if (color == Board.BLACK)
					{
						condition = !AllJumpNotScoreLessThan(jml, score);
					}
					else
					{
						condition = !AllJumpNotScoreMoreThan(jml, score);
					}
					if (condition)
					{
						order -= 80;
					}
					else
					{
						order += 80;
					}
				}

				m.score = order;
			}

			// Transposition table move
			ulong key = root.GetHashKey();
			int node_index = (int)(key % TRANSPOSITION_COUNT);
			TranspositionEntry node = nodeHash[node_index];
			if (node != null && node.hash == key)
			{
				if (node.best_move != null)
				{
					foreach (var m in ml)
					{
						if (m.Equals(node.best_move))
						{
							switch (node.type)
							{
							case EntryType.EXACT:
								m.score += 1000;
								break;
							case EntryType.UPPER:
								m.score += 2;
								break;
							default:
								m.score += 1;
								break;
							}
							break;
						}
					}
				}
			}

			// sort descending
			ml.Sort((Move x, Move y) => y.score - x.score);
		}

		/// <summary>
		/// Follows every jump chain down to positions with no further jump. Returns false as soon
		/// as one of them scores above the threshold.
		/// </summary>
		private bool AllJumpNotScoreMoreThan(List<Move> ml, int score)
		{
			foreach (var m in ml)
			{
				Board b = m.board;
				List<Move> jml = b.GetAllJump();
				if (jml.Count == 0)
				{
					int s = eval.CalculateScore(b);
					if (s > score)
					{
						return false;
					}
				}
				else
				{
					if (!AllJumpNotScoreMoreThan(jml, score))
					{
						return false;
					}
				}
			}
			return true;
		}

		private bool AllJumpNotScoreLessThan(List<Move> ml, int score)
		{
			foreach (var m in ml)
			{
				Board b = m.board;
				List<Move> jml = b.GetAllJump();
				if (jml.Count == 0)
				{
					int s = eval.CalculateScore(b);
					if (s < score)
					{
						return false;
					}
				}
				else
				{
					if (!AllJumpNotScoreLessThan(jml, score))
					{
						return false;
					}
				}
			}
			return true;
		}

		private static int ToBoardColor(int color)
		{
			// Inverse of FromBoardColor: a negative sign gives WHITE and anything else gives
			// BLACK.
			return color < 0 ? Board.WHITE : Board.BLACK;
		}

		private static int FromBoardColor(int color)
		{
			return color == Board.BLACK ? 1 : -1;
		}
	}
}
