/*
 * Describes one move by source, destination and intermediate landing cells, with the resulting
 * board and a score, and converts it to and from comma-separated text.
 */
using System;
using System.Collections.Generic;

namespace checker
{
	public class Move
	{
		public int src, dst;

		/// <summary>
		/// Null for a single jump or plain step; otherwise the landing cells between jumps in the
		/// order visited.
		/// </summary>
		public List<int> middle;

		public Board board;

		public int score;

		public Move (int src_pos, int dst_pos) {
			src = src_pos;
			dst = dst_pos;
			middle = null;
			board = null;
		}

		public override string ToString ()
		{
			return "[" + Position.ToString(src) + " - " + Position.ToString(dst) + "]";
		}

		/// <summary>
		/// A null middle only equals another null middle, so an empty list and null count as
		/// different.
		/// </summary>
		public bool Equals (Move move) {
			if (src != move.src || dst != move.dst) {
				return false;
			}
			if (middle == null) {
				return move.middle == null;
			}
			if (move.middle == null) {
				return false;
			}
			if (middle.Count != move.middle.Count) {
				return false;
			}
			for (int i=0; i<middle.Count; i++) {
				if (middle [i] != move.middle [i]) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Reads "src,dst[,landing...]"; fewer than two fields or any field that is not an integer
		/// gives null, so an empty string loads as no move.
		/// </summary>
		public static Move Load(string data) {
			string[] param = data.Split (',');
			int size = param.Length;
			if (size < 2) {
				return null;
			}
			int[] val = new int[size];
			for (int i = 0; i < size; i++) {
				if (!Int32.TryParse (param [i], out val [i])) {
					return null;
				}
			}
			Move m = new Move (val [0], val [1]);
			if (size > 2) {
				List<int> inter = new List<int> ();
				for (int i = 2; i < size; i++) {
					inter.Add (val [i]);
				}
				m.middle = inter;
			}
			return m;
		}
		
		/// <summary>
		/// The inverse of Load: src and dst first, then each landing cell, all comma-separated.
		/// </summary>
		public string Save() {
			string ret = string.Empty;
			ret += src + "," + dst;
			if (middle != null) {
				foreach (int pos in middle) {
					ret += ",";
					ret += pos;
				}
			}
			return ret;
		}
	}
}
