/*
 * Picks an AI move. For the first given number of searches it blocks and then returns a random
 * move, and after that it uses the base class search.
 */
using System;
using System.Threading;

namespace checker
{
		public class SimpleNegamax : BaseNegamax, ISearch
		{
				int _RandomTurn;
				int _Time;

				public SimpleNegamax (IEval e, int time, int ttl, int turn, bool random = true): base (e, time, ttl, random)
				{
						_RandomTurn = turn;
						// The delay is 60% of time in seconds, rounded. A time of 5 gives 3, so
						// each random move blocks for three seconds.
						_Time = (int)Math.Round (time * 0.6f);
				}

				public Move Search (Board root)
				{
						if (_RandomTurn > 0) {
								Thread.Sleep (_Time * 1000);
								_RandomTurn--;
								return AIRandom.AiRandomSearch (root);
						} else {
								return SimpleSearch (root);
						}
				}
		}

}
