/*
 * Coin acceptor contract: coin event, work cycle and stop flag.
 */
using System;

namespace devices
{
	public interface ICoinSolve
	{
		EventHandler OnGetCoin { get; set; }

		void WorkCycle();

	bool MustStop { get; set; }

	}
}
