using System.Collections.Generic;

namespace checker
{
	public class AIRandom : ISearch
	{
		private ISearch _Search;
		private int _Percent;

		public AIRandom (ISearch search, int percent) {
			_Search = search;
			_Percent = percent;
		}

		// Play a random legal move _Percent% of the time; otherwise the wrapped search.
		public Move Search(Board root) {
			if (Random.NextInt (100) < _Percent) {
				return AiRandomSearch (root);
			}
			return _Search.Search (root);
		}

		public static Move AiRandomSearch(Board root) {
			List<Move> ml = root.GetAllMove ();
			if (ml.Count == 0) {
				return null;
			}
			return ml [Random.NextInt (ml.Count)];
		}
	}
}
