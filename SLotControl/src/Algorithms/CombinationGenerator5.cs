/*
 * Returns whatever DynamicRunner.RunCode produces as the reel combination string.
 */
using SLotControl;

namespace SLotControl.Algorithms
{
    public class CombinationGenerator5 : ICombinationGenerator
    {
        public string GetCombination()
        {
            return DynamicRunner.RunCode();
        }
    }
}
