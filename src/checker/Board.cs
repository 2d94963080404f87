/*
 * Holds a checkers position as 64 bytes, one per square of an 8 by 8 grid indexed y * 8 + x, plus
 * the side to move and the move that led here. Move generation keeps the capture rule: GetAllMove
 * returns only jumps when any exist, and otherwise single diagonal steps. Each complete generated
 * Move carries its own copied Board with the move applied, the turn passed to the other side and
 * that Move stored as the copy's last move, so a search can walk from board to child board. The
 * colour-specific helpers are picked through delegates, and a position can be saved to and loaded
 * from a text form.
 */
using System.Collections.Generic;

namespace checker
{
	public class Board
	{
		public const int BoardSize = 8;

		// The default cell value for the black player.
		public const int BLACK = 0x01;

		// The default cell value for the white player.
		public const int WHITE = 0x02;

		// The default cell value for an empty cell.
		public const int EMPTY = 0x08;

		// Sentinel for invalid cells.
		public const int INVALID = 0x18;

		// The default cell value for the black player's king.
		public const int BLACK_KING = BLACK | KING_BIT;

		// The default cell value for the white player's king.
		public const int WHITE_KING = WHITE | KING_BIT;

		// If a checker is a king, set this bit in its value.
		public const int KING_BIT = 0x04;

		/// <summary>
		/// Side to move, holding either BLACK or WHITE; the hash, equality and the text form all
		/// include it.
		/// </summary>
		private int color;

		/// <summary>
		/// Indexed y * 8 + x; a square with even x + y is INVALID for the board's whole life, so
		/// every diagonal step keeps to playable squares.
		/// </summary>
		private byte[] board;

		/// <summary>
		/// Null on a fresh board or a copy until InvertColorAndUpdateLastMove sets it; ToString
		/// marks its source square.
		/// </summary>
		private Move last_move;

		class MoveDirection {
			public int x, y, d;
		}

		delegate bool CheckMethod (byte cell);

		delegate bool TryJumpMethod (int pos, int org_pos, 
			List<Move> result, List<int> intermediate, bool step);

		delegate bool CanJumpMethod (int pos, ref int p1, ref int p2);

		delegate bool CanMoveMethod (int pos, ref int dst);
		
		delegate bool CanKingJumpMethod (int pos);
		
		/// <summary>
		/// d equals y * 8 + x for each unit step, so (-1,-1) gives -9 and (1,1) gives 9; black
		/// pawns use the first two (upward) and white pawns the last two.
		/// </summary>
		static readonly MoveDirection[] MOVE_DIR = new MoveDirection[] {
			new MoveDirection { x=-1, y=-1, d=-9 },
			new MoveDirection { x=1, y=-1, d=-7 },
			new MoveDirection { x=-1, y=1, d=7 },
			new MoveDirection { x=1, y=1, d=9 },
		};

		public Board() {
			board = new byte [64];
			
			for (int i=0; i<64; i++) {
				// i % 2 equals x % 2 because a row is 8 wide, so this tests x + y even; for
				// example, 40 is (0,5), giving 5, so it is playable and becomes BLACK.
				if ((i / 8 + i % 2) % 2 == 0) {
					board[i] = INVALID;
				} else if (i < 24) {
					board[i] = WHITE;
				} else if (i >= 40) {
					board[i] = BLACK;
				} else {
					board[i] = EMPTY;
				}
			}
			
			color = BLACK;
		}

		/// <summary>
		/// The copy gets its own cell array, so moves applied to it leave this board unchanged;
		/// last_move is not copied and stays null.
		/// </summary>
		public Board(Board from) {
			board = new byte [64];
			for (int i = 0; i < 64; i++) {
				board[i] = from.board[i];
			}
			color = from.color;
		}

		/// <summary>
		/// The string needs a character at every playable index, the highest being 62, so it must
		/// be at least 63 characters long.
		/// </summary>
		public Board (string from, int c) {
			board = new byte [64];
			LoadBoardFromString (from);
			color = c;
		}

		/// <summary>
		/// The new Move's board is pointed back at this board, so last_move.board and the board it
		/// belongs to are the same object.
		/// </summary>
		public Board (string from, int c, int pos_src, int pos_dst) {
			board = new byte [64];
			LoadBoardFromString (from);
			color = c;
			last_move = new Move (pos_src, pos_dst);
			last_move.board = this;
		}

		public Board(string from, int c, Move move) {
			board = new byte [64];
			LoadBoardFromString (from);
			color = c;
			last_move = move;
			if (last_move != null) {
				last_move.board = this;
			}
		}

		/// <summary>
		/// Playable squares take their piece from the character at the same index; characters at
		/// invalid squares are ignored.
		/// </summary>
		private void LoadBoardFromString(string from) {
			for (int i=0; i<64; i++) {
				if ((i / 8 + i % 2) % 2 == 0) {
					board[i] = INVALID;
				} else {
					board[i] = CharToTile(from[i]);
				}
			}
		}

		/// <summary>
		/// Any character other than the four piece letters, including the space that Save writes,
		/// reads as EMPTY.
		/// </summary>
		private static byte CharToTile (char c) {
			byte val;
			switch (c) {
			case 'b': val = BLACK; break;
			case 'B': val = BLACK_KING; break;
			case 'w': val = WHITE; break;
			case 'W': val = WHITE_KING; break;
			default:  val = EMPTY; break;
			}
			return val;
		}

		/// <summary>
		/// Returns complete moves only: every entry's board already has the turn passed to the
		/// opponent.
		/// </summary>
		public List<Move> GetAllMove() {
			List<Move> all_move = new List<Move> ();

			CheckMethod check;
			TryJumpMethod try_jump;
			TryJumpMethod try_king_jump;
			CanMoveMethod can_move_left;
			CanMoveMethod can_move_right;

			// Set the check method, the try jump method, the can move methods
			// according to the current color (player).
			if (color == BLACK) {
				check = new CheckMethod (IsBlack);
				try_jump = new TryJumpMethod (TryBlackJump);
				try_king_jump = new TryJumpMethod (TryBlackKingJump);
				can_move_left = new CanMoveMethod (CanBlackMoveLeft);
				can_move_right = new CanMoveMethod (CanBlackMoveRight);
			} else {
				check = new CheckMethod (IsWhite); 
				try_jump = new TryJumpMethod (TryWhiteJump);
				try_king_jump = new TryJumpMethod (TryWhiteKingJump);
				can_move_left = new CanMoveMethod (CanWhiteMoveLeft);
				can_move_right = new CanMoveMethod (CanWhiteMoveRight);
			}

            //色分け
            for (int i = 0; i < 64; i++) {
				byte cell = board [i];
				// Cells of the other colour, EMPTY and INVALID all fail the check, so only the
				// mover's own pieces start a search.
				if (!check (cell)) {
					continue;
				}

                //キングならキング用のジャンプ
				if (IsKing (cell)) {
					try_king_jump (i, i, all_move, null, false);
				}
                //そうでないならポーン用のジャンプ
				else {
					try_jump (i, i, all_move, null, false);
				}
			}
				
			// If this player has jumps, don't check for other moves.
			if (all_move.Count > 0) {
				return all_move;
			}

			// This player doesn't have any jumps; check for other moves.
			for (int i = 0; i < board.Length; i++) {
				byte cell = board [i];
				if (!check (cell)) {
					continue;
				}

				if (IsKing (cell)) {
					TryKingMove (i, all_move);
				} else {
					int dst = 0;
					if (can_move_left (i, ref dst)) {
						// Each step works on its own copy so that the two sides' options stay
						// independent of each other and of this board.
						Board next = new Board (this);
						next.DoMove (i, dst);
						Move m = new Move (i, dst);
						m.board = next;
						next.InvertColorAndUpdateLastMove (m);
						all_move.Add (m);
					}
					if (can_move_right (i, ref dst)) {
						Board next = new Board (this);
						next.DoMove (i, dst);
						Move m = new Move (i, dst);
						m.board = next;
						next.InvertColorAndUpdateLastMove (m);
						all_move.Add (m);
					}
				}
			}

			return all_move;
		}

		/// <summary>
		/// Same jump search as GetAllMove but without falling back to plain steps, so an empty list
		/// means the side to move cannot capture.
		/// </summary>
		public List<Move> GetAllJump() {
			List<Move> all_move = new List<Move> ();

			CheckMethod check;
			TryJumpMethod try_jump;
			TryJumpMethod try_king_jump;

			// Set the check method, the try jump method according to the current color (player).
			if (color == BLACK) {
				check = new CheckMethod (IsBlack);
				try_jump = new TryJumpMethod (TryBlackJump);
				try_king_jump = new TryJumpMethod (TryBlackKingJump);
			} else {
				check = new CheckMethod (IsWhite);
				try_jump = new TryJumpMethod (TryWhiteJump);
				try_king_jump = new TryJumpMethod (TryWhiteKingJump);
			}

			// 全てのジャンプ操作をかき集める
            for (int i = 0; i < board.Length; i++) {
				byte cell = board [i];
				if (!check (cell)) {
					continue;
				}

				if (IsKing (cell)) {
					try_king_jump (i, i, all_move, null, false);
				} else {
					try_jump (i, i, all_move, null, false);
				}
			}

			return all_move;
		}

        //1手分の選択肢を返す
		public List<Move> GetMoveStep(int pos) {
            //ジャンプできるなら
            List<Move> result = GetJump (pos, true);
			// A piece that can capture is offered only its single jumps, built with step set,
			// whose boards keep this side to move so the next jump can be chosen.
			if (result.Count > 0) {
				return result;
			}

			// can_move_left ... 左
			// can_move_right ... 右
			CanMoveMethod can_move_left, can_move_right;
			byte cell = board [pos];
			if (IsBlack (cell)) {
				can_move_left = new CanMoveMethod (CanBlackMoveLeft);
				can_move_right = new CanMoveMethod (CanBlackMoveRight);
			} else if (IsWhite (cell)) {
				can_move_left = new CanMoveMethod (CanWhiteMoveLeft);
				can_move_right = new CanMoveMethod (CanWhiteMoveRight);
			} else {
				// An empty or invalid square has no moves, and the list from GetJump is empty
				// here.
				return result;
			}

			// Kings go through TryKingMove, whose moves get a board with the turn passed on; the
			// pawn steps below carry only source and destination.
			if (IsKing (cell)) {
				TryKingMove (pos, result);
			} else {
				int dst = 0;
				if (can_move_left (pos, ref dst)) {
					Board next = new Board (this);
					next.DoMove (pos, dst);
					Move m = new Move (pos, dst);
					result.Add (m);
				}
				if (can_move_right (pos, ref dst)) {
					Board next = new Board (this);
					next.DoMove (pos, dst);
					Move m = new Move (pos, dst);
					result.Add (m);
				}
			}

			return result;
		}

        //ジャンプ操作の選択肢を返す
        public List<Move> GetJump(int pos, bool step = false) {
            // try_jump ... 駒をジャンプさせる
			// try_king_jump ... キングのジャンプさせる
			TryJumpMethod try_jump, try_king_jump;
			// The piece's own colour chooses the helpers, so this works whichever side is to move.
			byte cell = board [pos];
			if (IsBlack (cell)) {
				try_jump = new TryJumpMethod (TryBlackJump);
				try_king_jump = new TryJumpMethod (TryBlackKingJump);
			} else if (IsWhite (cell)) {
				try_jump = new TryJumpMethod (TryWhiteJump);
				try_king_jump = new TryJumpMethod (TryWhiteKingJump);
			} else {
				return new List<Move> ();
			}

			List<Move> all_move = new List<Move> ();
			if (IsKing (cell)) {
				try_king_jump (pos, pos, all_move, null, step);
			} else {
				try_jump (pos, pos, all_move, null, step);
			}
			return all_move;
		}

        //手番のプレイヤーがジャンプできるか？
		public bool CanJump () {
			CheckMethod check;
			CanJumpMethod can_jump_left;
			CanJumpMethod can_jump_right;
			CanKingJumpMethod can_king_jump;
			
			// Set the check method, the try jump method according to the current color (player).
			if (color == BLACK) {
				check = new CheckMethod (IsBlack);
				can_jump_left = new CanJumpMethod (CanBlackJumpLeft);
				can_jump_right = new CanJumpMethod (CanBlackJumpRight);
				can_king_jump = new CanKingJumpMethod (CanBlackKingJump);
			} else {
				check = new CheckMethod (IsWhite);
				can_jump_left = new CanJumpMethod (CanWhiteJumpLeft);
				can_jump_right = new CanJumpMethod (CanWhiteJumpRight);
				can_king_jump = new CanKingJumpMethod (CanWhiteKingJump);
			}
			
			for (int i=0; i<board.Length; i++) {
				byte cell = board [i];
				if (!check (cell)) {
					continue;
				}
				
				if (IsKing (cell)) {
					if (can_king_jump (i)) {
						return true;
					}
				} else {
					int dst1 = 0, dst2 = 0;
					if (can_jump_left (i, ref dst1, ref dst2) ||
					    can_jump_right (i, ref dst1, ref dst2)) {
						return true;
					}
				}
			}
			
			return false;
		}
		
        //表示用
		public override string ToString() {
			// With no last move, src is -1 and no square matches, so no square is replaced by "x".
			int src = last_move != null ? last_move.src : -1;
			string res = string.Empty;
			for (int i = 0; i < 64; i++) {
				if (i == src) {
					res += "x";
				} else { 
					switch (board [i]) {
					case INVALID: res += "."; break;
					case EMPTY: res += "#"; break;
					case WHITE: res += "w"; break;
					case BLACK: res += "b"; break;
					case WHITE_KING: res += "W"; break;
					case BLACK_KING: res += "B"; break;
					}
				}
				if (i % 8 == 7) {
					res += "\n";
				}
			}
			res += "Player = " + (color == BLACK ? "BLACK" : "WHITE") + "\n";
			return res;
		}

        //空でないか
        public static bool IsOccupied(byte cell) {
            // True for any of the four piece values, since each carries the BLACK or WHITE bit.
            return (cell & (BLACK | WHITE)) != 0;
        }

        //黒か？
		public static bool IsBlack(byte cell) {
            // 25 is BLACK | INVALID: the test needs the black bit and neither bit of INVALID, so
            // EMPTY (0x08) and INVALID fail while BLACK (0x01) and BLACK_KING (0x05) pass.
            return (cell & 25) == 1;
		}

        //白か？
		public static bool IsWhite(byte cell) {
            // 26 is WHITE | INVALID, the same test as IsBlack for the white bit, so WHITE and
            // WHITE_KING pass and EMPTY or INVALID do not.
            return (cell & 26) == 2;
		}

        //キングか？
		public static bool IsKing(byte cell) {
            return (cell & KING_BIT) != 0;
		}

        //空か？
		public static bool IsEmpty(byte cell) {
			return cell == EMPTY;
		}

		/// <summary>
		/// Black pawns capture upward; y and x must be at least 2 so both the jumped cell (pos - 9)
		/// and the landing cell (pos - 18) stay on the board.
		/// </summary>
		private bool CanBlackJumpLeft(int pos, ref int p1, ref int p2) {
			int x, y;
			Position.Decode (pos, out x, out y);
			if (y <= 1) {
				return false;
			}
			if (x <= 1) {
				return false;
			}
			
			const int dir = -9;
			// p1 and p2 are written before the occupancy test, so callers get the cells even when
			// the result is false.
			p1 = pos + dir;
			p2 = p1 + dir;
			return IsWhite (board [p1]) && IsEmpty (board [p2]);
		}
		
		private bool CanBlackJumpRight(int pos, ref int p1, ref int p2) {
			int x, y;
			Position.Decode (pos, out x, out y);
			if (y <= 1) {
				return false;
			}
			if (x >= 6) {
				return false;
			}
			
			const int dir = -7;
			p1 = pos + dir;
			p2 = p1 + dir;
			return IsWhite (board [p1]) && IsEmpty (board [p2]);
		}
		
		private bool CanWhiteJumpLeft(int pos, ref int p1, ref int p2) {
			int x, y;
			Position.Decode (pos, out x, out y);
			if (y >= 6) {
				return false;
			}
			if (x <= 1) {
				return false;
			}
			
			const int dir = 7;
			p1 = pos + dir;
			p2 = p1 + dir;
			return IsBlack (board [p1]) && IsEmpty (board [p2]);
		}
		
		private bool CanWhiteJumpRight(int pos, ref int p1, ref int p2) {
			int x, y;
			Position.Decode (pos, out x, out y);
			if (y >= 6) {
				return false;
			}
			if (x >= 6) {
				return false;
			}
			
			const int dir = 9;
			p1 = pos + dir;
			p2 = p1 + dir;
			return IsBlack (board [p1]) && IsEmpty (board [p2]);
		}
		
		/// <summary>
		/// The landing cell is checked for promotion, so a pawn that captures onto the far row
		/// arrives as a king.
		/// </summary>
		private void DoJump(int pos, int p1, int p2) {
			byte piece = board [pos];
			if (CanPromote(p2, piece)) {
				piece |= KING_BIT;
			}
			board [p2] = piece;
			board [p1] = EMPTY;
			board [pos] = EMPTY;
		}

		/// <summary>
		/// One-step checks need only a one-cell margin: y &gt; 0 and x &gt; 0 keep pos - 9 on the
		/// board, where the jump checks need two.
		/// </summary>
		private bool CanBlackMoveLeft(int pos, ref int dst) {
			int x, y;
			Position.Decode (pos, out x, out y);
			if (y <= 0) {
				return false;
			}
			if (x <= 0) {
				return false;
			}
			
			const int dir = -9;
			dst = pos + dir;
			return IsEmpty (board [dst]);
		}
		
		private bool CanBlackMoveRight(int pos, ref int dst) {
			int x, y;
			Position.Decode (pos, out x, out y);
			if (y <= 0) {
				return false;
			}
			if (x >= 7) {
				return false;
			}
			
			const int dir = -7;
			dst = pos + dir;
			return IsEmpty (board [dst]);
		}
		
		private bool CanWhiteMoveLeft(int pos, ref int dst) {
			int x, y;
			Position.Decode (pos, out x, out y);
			if (y >= 7) {
				return false;
			}
			if (x <= 0) {
				return false;
			}
			
			const int dir = 7;
			dst = pos + dir;
			return IsEmpty (board [dst]);
		}
		
		private bool CanWhiteMoveRight(int pos, ref int dst) {
			int x, y;
			Position.Decode (pos, out x, out y);
			if (y >= 7) {
				return false;
			}
			if (x >= 7) {
				return false;
			}
			
			const int dir = 9;
			dst = pos + dir;
			return IsEmpty (board [dst]);
		}
		
		private void DoMove(int pos, int dst) {
			byte piece = board [pos];
			if (CanPromote(dst, piece)) {
				piece |= KING_BIT;
			}
			board [dst] = piece;
			board [pos] = EMPTY;
		}

        //黒のジャンプ
		private bool TryBlackJump (int pos, int org_pos, List<Move> result, List<int> intermidiate, bool step) {
			bool found = false;
			int next = 0, jump = 0;
			if (CanBlackJumpLeft (pos, ref next, ref jump)) {
				found = true;

				Board copy = new Board (this);
				copy.DoJump (pos, next, jump);
				List<int> inter = null;
				// The first jump from org_pos adds no landing cell, so single jumps keep middle
				// null.
				if (pos != org_pos) {
					if (intermidiate == null) {
						inter = new List<int> ();
					} else {
						inter = new List<int> (intermidiate);
					}
					inter.Add (pos);
				}
				// The recursive call on copy adds the longer continuations to result itself; its
				// false return means the chain ends here and this move is complete.
				if (step || !copy.TryBlackJump (jump, org_pos, result, inter, false)) {
					Move move = new Move (org_pos, jump);
					move.middle = inter;
					move.board = copy;

					// At this point the move is incomplete 
					// (missing the last jump), so if step is false, invert 
					// the color and update last_move (which was set to null).
					if (!step) {
						copy.InvertColorAndUpdateLastMove (move);
					}

					result.Add (move);
				}
			}

			if (CanBlackJumpRight (pos, ref next, ref jump)) {
				found = true;
				
				Board copy = new Board (this);
				copy.DoJump (pos, next, jump);
				List<int> inter = null;
				if (pos != org_pos) {
					if (intermidiate == null) {
						inter = new List<int> ();
					} else {
						inter = new List<int> (intermidiate);
					}
					inter.Add (pos);
				}
				if (step || !copy.TryBlackJump (jump, org_pos, result, inter, false)) {
					Move move = new Move (org_pos, jump);
					move.middle = inter;
					move.board = copy;

					// At this point the move is incomplete 
					// (missing the last jump), so if step is false, invert 
					// the color and update last_move (which was set to null).
					if (!step) {
						copy.InvertColorAndUpdateLastMove (move);
					}

					result.Add (move);
				}
			}
			
			return found;
		}

        //白のジャンプ
		private bool TryWhiteJump (int pos, int org_pos, List<Move> result, List<int> intermidiate, bool step) {
			bool found = false;
			int next = 0, jump = 0;
			if (CanWhiteJumpLeft (pos, ref next, ref jump)) {
				found = true;
				
				Board copy = new Board (this);
				copy.DoJump (pos, next, jump);
				List<int> inter = null;
				if (pos != org_pos) {
					if (intermidiate == null) {
						inter = new List<int> ();
					} else {
						inter = new List<int> (intermidiate);
					}
					inter.Add (pos);
				}
				if (step || !copy.TryWhiteJump (jump, org_pos, result, inter, false)) {
					Move move = new Move (org_pos, jump);
					move.middle = inter;
					move.board = copy;

					// At this point the move is incomplete 
					// (missing the last jump), so if step is false, invert 
					// the color and update last_move (which was set to null).
					if (!step) {
						copy.InvertColorAndUpdateLastMove (move);
					}

					result.Add (move);
				}
			}
			
			if (CanWhiteJumpRight (pos, ref next, ref jump)) {
				found = true;
				
				Board copy = new Board (this);
				copy.DoJump (pos, next, jump);
				List<int> inter = null;
				if (pos != org_pos) {
					if (intermidiate == null) {
						inter = new List<int> ();
					} else {
						inter = new List<int> (intermidiate);
					}
					inter.Add (pos);
				}
				if (step || !copy.TryWhiteJump (jump, org_pos, result, inter, false)) {
					Move move = new Move (org_pos, jump);
					move.middle = inter;
					move.board = copy;

					// At this point the move is incomplete 
					// (missing the last jump), so if step is false, invert 
					// the color and update last_move (which was set to null).
					if (!step) {
						copy.InvertColorAndUpdateLastMove (move);
					}

					result.Add (move);
				}
			}
			
			return found;
		}

        //黒キングのジャンプ
		private bool TryBlackKingJump (int pos, int org_pos, List<Move> result, List<int> intermidiate, bool step) {
			bool found = false;
			int next, jump;
			for (int i=0; i<MOVE_DIR.Length; i++) {
				int x, y;
				Position.Decode(pos, out x, out y);
				int dir_x = MOVE_DIR[i].x;
				int dir_y = MOVE_DIR[i].y;
				x += dir_x;
				y += dir_y;
				// The jumped cell must have x and y within 1 to 6 so that the landing cell, one
				// more step on, stays inside 0 to 7; for example a king at (1,6) heading (-1,-1)
				// is skipped because x would become 0.
				if (x < 1 || x >= 7 || y < 1 || y >= 7) {
					continue;
				}
				next = Position.Encode (x, y);
				byte next_cell = board [next];
				if (next_cell == EMPTY) {
					continue;
				}
				if (!IsWhite (next_cell)) {
					continue;
				}
				jump = Position.Encode (x + dir_x, y + dir_y);
				if (board [jump] != EMPTY) {
					continue;
				} 

				found = true;

				Board copy = new Board (this);
				copy.DoJump (pos, next, jump);
				List<int> inter = null;
				if (pos != org_pos) {
					if (intermidiate == null) {
						inter = new List<int> ();
					} else {
						inter = new List<int> (intermidiate);
					}
					inter.Add (pos);
				}
				// The continuation keeps using the king routine, so later jumps in the chain may
				// go in any direction.
				if (step || !copy.TryBlackKingJump (jump, org_pos, result, inter, false)) {
					Move move = new Move (org_pos, jump);
					move.middle = inter;
					move.board = copy;

					// At this point the move is incomplete 
					// (missing the last jump), so if step is false, invert 
					// the color and update last_move (which was set to null).
					if (!step) {
						copy.InvertColorAndUpdateLastMove (move);
					}

					result.Add (move);
				}
			}
			return found;
		}

        //白キングのジャンプ
		private bool TryWhiteKingJump (int pos, int org_pos, List<Move> result, List<int> intermidiate, bool step) {
			bool found = false;
			int next, jump;
			for (int i=0; i<MOVE_DIR.Length; i++) {
				int x, y;
				Position.Decode(pos, out x, out y);
				int dir_x = MOVE_DIR[i].x;
				int dir_y = MOVE_DIR[i].y;
				x += dir_x;
				y += dir_y;
				if (x < 1 || x >= 7 || y < 1 || y >= 7) {
					continue;
				}
				next = Position.Encode (x, y);
				byte next_cell = board [next];
				if (next_cell == EMPTY) {
					continue;
				}
				if (!IsBlack (next_cell)) {
					continue;
				}
				jump = Position.Encode (x + dir_x, y + dir_y);
				if (board [jump] != EMPTY) {
					continue;
				} 
				
				found = true;

				Board copy = new Board (this);
				copy.DoJump (pos, next, jump);
				List<int> inter = null;
				if (pos != org_pos) {
					if (intermidiate == null) {
						inter = new List<int> ();
					} else {
						inter = new List<int> (intermidiate);
					}
					inter.Add (pos);
				}

				if (step || !copy.TryWhiteKingJump (jump, org_pos, result, inter, false)) {
					Move move = new Move (org_pos, jump);
					move.middle = inter;
					move.board = copy;

					// At this point the move is incomplete 
					// (missing the last jump), so if step is false, invert 
					// the color and update last_move (which was set to null).
					if (!step) {
						copy.InvertColorAndUpdateLastMove (move);
					}

					result.Add (move);
				}
			}
			return found;
		}

        //黒キングがジャンプできるか？
		private bool CanBlackKingJump(int pos) {
			for (int i=0; i<MOVE_DIR.Length; i++) {
				int x, y;
				Position.Decode(pos, out x, out y);
				int dir_x = MOVE_DIR[i].x;
				int dir_y = MOVE_DIR[i].y;
				do {
					x += dir_x;
					y += dir_y;
					if (x < 1 || x >= 7 || y < 1 || y >= 7) {
						break;
					}
					int next = Position.Encode (x, y);
					byte next_cell = board[next];
					if (next_cell == EMPTY) {
						break;
					}
					if (!IsWhite(next_cell)) {
						break;
					}
					int jump = Position.Encode(x + dir_x, y + dir_y);
					if (board[jump] != EMPTY) {
						break;
					}
					return true;
				} while (true);
			}
			return false;
		}

        //白キングがジャンプできるか？		
		private bool CanWhiteKingJump (int pos) {
			for (int i=0; i<MOVE_DIR.Length; i++) {
				int x, y;
				Position.Decode(pos, out x, out y);
				int dir_x = MOVE_DIR[i].x;
				int dir_y = MOVE_DIR[i].y;
				do {
					x += dir_x;
					y += dir_y;
					if (x < 1 || x >= 7 || y < 1 || y >= 7) {
						break;
					}
					int next = Position.Encode (x, y);
					byte next_cell = board [next];
					if (next_cell == EMPTY) {
						break;
					}
					if (!IsBlack (next_cell)) {
						break;
					}
					int jump = Position.Encode (x + dir_x, y + dir_y);
					if (board [jump] != EMPTY) {
						break;
					}
					return true;
				} while (true);
			}
			return false;
		}

        //キングの移動
		private bool TryKingMove (int pos, List<Move> result) {
			bool found = false;
			for (int i=0; i<MOVE_DIR.Length; i++) {
				// 方向(dir_x,dir_y)を取得してから、その方向への移動が可能か調べる
				int x, y;
				Position.Decode(pos, out x, out y);
				int dir_x = MOVE_DIR[i].x;
				int dir_y = MOVE_DIR[i].y;
				x += dir_x;
				y += dir_y;
				// A plain step only needs the destination on the board, so the bounds are 0 to 7
				// here, not the 1 to 6 used for jumps.
				if (x < 0 || x >= 8 || y < 0 || y >= 8) {
					continue;
				}
				int dst = Position.Encode (x, y);
				byte dst_cell = board [dst];
				if (dst_cell != EMPTY) {
					continue;
				}
				found = true;

				Board copy = new Board (this);
				copy.DoMove (pos, dst);
				Move move = new Move (pos, dst);
				move.board = copy;
				copy.InvertColorAndUpdateLastMove (move);
				result.Add (move);
			}
			return found;
		}
		
		/// <summary>
		/// Called on a child board to make it a finished position: the opponent is to move and m,
		/// which led here, is recorded.
		/// </summary>
		private void InvertColorAndUpdateLastMove(Move m) {
			color = (color == BLACK) ? WHITE : BLACK;
			last_move = m;
		}
		
		/// <summary>
		/// Only plain pawns promote: black on row 0 and white on row 7; a king value matches
		/// neither case and returns false.
		/// </summary>
		private static bool CanPromote(int pos, byte pawn) {
			if (pawn == BLACK) {
				return (pos / 8) == 0;
			} else if (pawn == WHITE) {
				return (pos / 8) == 7;
			} else {
				return false;
			}
		}
		
		/// <summary>
		/// Invalid squares are skipped since they never change, and last_move is not mixed in, so
		/// boards reached by different moves hash alike.
		/// </summary>
		public ulong GetHashKey() {
			ulong ret = 14695981039346656037;
			for (int i=0; i<board.Length; i++) {
				byte cell = board[i];
				if (cell == INVALID) {
					continue;
				}
				// Each playable cell and then the colour are folded in with one multiply and add;
				// ulong arithmetic wraps on overflow in the default unchecked context.
				ret = ret * 314159 + cell;
			}
			ret = ret * 314159 + (uint)color;
			return ret;
		}
		
		/// <summary>
		/// Compares all 64 cells and the side to move; last_move is ignored, matching GetHashKey.
		/// </summary>
		public bool Equals(Board b) {
			for (int i=0; i<board.Length; i++) {
				if (board[i] != b.board[i]) {
					return false;
				}
			}
			return color == b.color;
		}
		
		public int GetColor() {
			return color;
		}
		
		public Move GetLastMove() {
			return last_move;
		}
		
		public byte GetTile(int pos) {
			return board [pos];
		}		
		
		/// <summary>
		/// Returns the board's own array, not a copy, so writes through it change this board.
		/// </summary>
		public byte [] GetTiles() {
			return board;
		}
		
		/// <summary>
		/// Expects "cells|colour|move" as Save writes it; any other number of fields gives null,
		/// and an empty move field makes Move.Load return null, which the constructor accepts.
		/// </summary>
		public static Board Load(string data) {
			string[] param = data.Split ('|');
			if (param.Length != 3) {
				return null;
			}
			string b = param [0];
			
			// Any value other than "B" means white to move.
			int c = param [1].Equals ("B") ? BLACK : WHITE;
			Move move = Move.Load (param [2]);
			return new Board (b, c, move);
		}

		/// <summary>
		/// Writes 64 characters with a space for empty and invalid squares, then the colour letter
		/// and the last move's Save text, so Load can read it back.
		/// </summary>
		public string Save() {
			string ret = string.Empty;
			for (int i = 0; i < 64; i++) {
				switch (board [i]) {
				case WHITE: ret += "w"; break;
				case BLACK: ret += "b"; break;
				case WHITE_KING: ret += "W"; break;
				case BLACK_KING: ret += "B"; break;
				default:  ret += " "; break;
				}
			}
			ret += "|" + (color == BLACK ? "B" : "W") + "|";
			ret += (last_move != null ? last_move.Save () : string.Empty);

			return ret;
		}
	}
}
