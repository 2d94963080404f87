namespace checker
{
	public class Position
	{
		public const int NONE = -1;

		public Position ()
		{

		}

		/// <summary>
		/// This is a range check only; it does not test whether the square is playable.
		/// </summary>
		public static bool IsValid(int pos) {
            return pos >= 0 && pos < Board.BoardSize * Board.BoardSize;
		}

		/*
		 * Encode the position (x,y) as a single value. This is done by
		 * setting the value to y * Board.BoardSize + x.
		 */
		public static int Encode(int x, int y) {
			// For example, (3, 2) encodes to 19, and Decode(19) gives it back.
			return y * Board.BoardSize + x;
		}

		public static void Decode(int pos, out int x, out int y) {
			x = pos % Board.BoardSize;
			y = pos / Board.BoardSize;
		}

		public static string ToString(int pos) {
			int x, y;
			Decode (pos, out x, out y);
			return "(" + x + ", " + y + ")";
		}
	}
}
