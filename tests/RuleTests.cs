/*
 * Tests checker.Board and the AI searches directly, without a scene. At builds positions from the
 * same cell notation that Continue uses, and the tests check move lists, captures, promotion,
 * saving and the moves the searches choose. Fixed is a stub search with a gate, so a test can hold
 * a search open to check how AIRandom and AIThread handle a wrapped search.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using checker;
using Xunit;

// The checker rules and the AI's searches, on their own.
public class RuleTests {
	// "46w 53B": cell and piece, B/W kings.
	static Board At(string pieces, char turn) {
		char[] cells = new string(' ', 64).ToCharArray();
		foreach (string piece in pieces.Split(' ')) {
			cells[int.Parse(piece.Substring(0, piece.Length - 1))] = piece[piece.Length - 1];
		}
		// 'B' gives black to move; any other character gives white.
		return new Board(new string(cells), turn == 'B' ? Board.BLACK : Board.WHITE);
	}

	class Fixed : ISearch {
		/// <summary>
		/// Tests compare against this object with Assert.Same. The gate starts open, so Search
		/// returns at once unless a test resets it.
		/// </summary>
		public readonly Move _Move = new Move(0, 0);
		public readonly ManualResetEventSlim _Gate = new ManualResetEventSlim(true);

		public Move Search(Board root) {
			_Gate.Wait();
			return _Move;
		}
	}

	[Fact]
	public void Opening_BlackMovesFirstWithSevenMoves() {
		Board board = new Board();
		Assert.Equal(Board.BLACK, board.GetColor());
		Assert.Equal(7, board.GetAllMove().Count);
	}

	[Fact]
	public void Capture_IsForced() {
		// Black's 60 could step to 51, but the capture 53 over 46 to 39 is the only move offered.
		// The taken cell is emptied and the turn passes to white.
		Move move = Assert.Single(At("46w 53b 60b", 'B').GetAllMove());
		Assert.Equal(53, move.src);
		Assert.Equal(39, move.dst);
		Assert.Equal(Board.EMPTY, move.board.GetTile(46));
		Assert.Equal(Board.WHITE, move.board.GetColor());
	}

	[Fact]
	public void MultiJump_IsOneMoveThroughItsMiddle_OrStepByStep() {
		// 46 jumps 37 to 28, then 21 to 14, so the whole jump is one move with 28 as its middle.
		// GetJump gives only the first step, after which black is still to move.
		Board board = At("46b 37w 21w 1w", 'B');
		Move move = Assert.Single(board.GetAllMove());
		Assert.Equal(14, move.dst);
		Assert.Equal(new[] { 28 }, move.middle);
		Move step = Assert.Single(board.GetJump(46, true));
		Assert.Equal(28, step.dst);
		Assert.Equal(Board.BLACK, step.board.GetColor());
	}

	[Fact]
	public void Promotion_OnTheFarRow() {
		// Black's 10 to 1 and white's 49 to 56 reach the far row and are crowned.
		Move move = At("10b 62w", 'B').GetAllMove().Single(m => m.dst == 1);
		Assert.Equal(Board.BLACK_KING, move.board.GetTile(1));
		Assert.Equal(Board.WHITE_KING, At("49w 62b", 'W').GetAllMove().Single(m => m.dst == 56).board.GetTile(56));
	}

	[Fact]
	public void King_MovesOneStepEveryWay() {
		// The king on 19 can step one cell along each of the four diagonals.
		Assert.Equal(new[] { 10, 12, 26, 28 }, At("19B 62w", 'B').GetAllMove().Select(m => m.dst).OrderBy(d => d));
	}

	[Fact]
	public void King_CapturesOnlyAnAdjacentPiece() {
		// A king only takes a piece next to it; the man on 37 is two cells away, so there is no
		// capture.
		Assert.True(At("19B 28w", 'B').CanJump());
		Board far = At("19B 37w", 'B');
		Assert.Empty(far.GetAllJump());
		Assert.False(far.CanJump());
	}

	[Fact]
	public void SaveAndLoad_KeepTheBoardTurnAndLastMove() {
		Board board = At("46b 37w 21w 1w", 'B').GetAllMove()[0].board;
		// A reloaded board must equal the saved one, last move included, and text that is not a
		// board loads as null.
		Board loaded = Board.Load(board.Save());
		Assert.True(loaded.Equals(board));
		Assert.True(loaded.GetLastMove().Equals(board.GetLastMove()));
		Assert.Null(Board.Load("no board"));
	}

	[Fact]
	public void Searches_PlayAForcedMoveAtOnce() {
		Board board = At("46w 53b 60b", 'B');
		Stopwatch clock = Stopwatch.StartNew();
		// With one legal move, both searches must return it within a second under the settings
		// given.
		Assert.Equal(39, new IterativeNegamax(new OpenPathEval(), 5, 40, 0).Search(board).dst);
		Assert.Equal(39, new SimpleNegamax(new BasicEval(), 5, 6, 0).Search(board).dst);
		Assert.True(clock.ElapsedMilliseconds < 1000);
	}

	[Fact]
	public void Searches_TakeTheCaptureThatWinsMaterial() {
		// Black's 55 can jump 46 to 37 and then 30 to 23, taking two men, while 49's capture over
		// 42 takes only one, so both searches must pick 55 to 23.
		Board board = At("42w 46w 30w 49b 55b 56b", 'B');
		foreach (ISearch search in new ISearch[] { new SimpleNegamax(new BasicEval(), 2, 2, 0), new IterativeNegamax(new OpenPathEval(), 2, 4, 0) }) {
			Move move = search.Search(board);
			Assert.Equal(55, move.src);
			Assert.Equal(23, move.dst);
		}
	}

	[Fact]
	public void RandomTurns_PlayALegalMoveFirst() {
		Board board = new Board();
		// With these settings the search must still return one of the legal opening moves.
		Move move = new SimpleNegamax(new BasicEval(), 0, 2, 1).Search(board);
		Assert.Contains(board.GetAllMove(), m => m.Equals(move));
	}

	[Fact]
	public void AIRandom_RandomAtItsPercent_ElseTheWrappedSearch() {
		Board board = new Board();
		Fixed wrapped = new Fixed();
		// At 100 AIRandom returns a legal move, and at 0 it returns the wrapped search's own move
		// object. A board with no black pieces gives no random move.
		Move random = new AIRandom(wrapped, 100).Search(board);
		Assert.Contains(board.GetAllMove(), m => m.Equals(random));
		Assert.Same(wrapped._Move, new AIRandom(wrapped, 0).Search(board));
		Assert.Null(AIRandom.AiRandomSearch(At("1w", 'B')));
	}

	[Fact]
	public void AIThread_NoResultUntilTheSearchEnds_ThenKeepsIt() {
		Fixed search = new Fixed();
		// Closing the gate makes Search block, so GetResult must stay null until it is opened.
		// After that the same move must come back on repeated calls.
		search._Gate.Reset();
		AIThread thread = new AIThread(search);
		thread.Search(new Board());
		Thread.Sleep(50);
		Assert.Null(thread.GetResult());
		search._Gate.Set();
		SpinWait.SpinUntil(() => thread.GetResult() != null, 5000);
		Assert.Same(search._Move, thread.GetResult());
		Assert.Same(search._Move, thread.GetResult());
	}
}
