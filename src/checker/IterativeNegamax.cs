using System;
using System.Threading;

namespace checker
{
	/// <summary>
	/// For the first few Search calls, waits part of the time budget and plays a random move; after
	/// that it runs the inherited iterative search.
	/// </summary>
	public class IterativeNegamax : BaseNegamax, ISearch
	{
		private int _RandomTurn;
		private int _Time;

		public IterativeNegamax (IEval e, int time, int ttl, int turn, bool random = true) : base(e, time, ttl, random) {
			_RandomTurn = turn;
			// For example time 5 gives Math.Round(3.0) = 3, so each random turn sleeps 3000 ms.
			_Time = (int)Math.Round (time * 0.6f);
		}

		// Call AiRandomSearch the first few turns; otherwise use the Negamax algorithm.
		public Move Search(Board root) {
			if (_RandomTurn > 0) {
				Thread.Sleep (_Time *1000);
				_RandomTurn--;
				return AIRandom.AiRandomSearch (root);
			} else {
				return IterativeSearch (root);
			}
		}
	}
}
