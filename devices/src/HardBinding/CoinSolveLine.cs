/*
 * Serializable device line whose Model hides the base one as CoinSolveModel.
 */
using System;
using pelranix;

namespace devices.HardBinding
{
    [Serializable]
    public class CoinSolveLine : DeviceLine
    {
        public new CoinSolveModel Model { get; set; }
        public CoinSolveLine() { }
    }
}
