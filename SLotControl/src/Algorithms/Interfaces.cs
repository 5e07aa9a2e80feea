using System.Collections.Generic;

namespace SLotControl.Algorithms
{
    /// <summary>Выдаёт раскладку барабанов: 15 символов, по 3 на барабан.</summary>
    public interface ICombinationGenerator
    {
        string GetCombination();
    }

    /// <summary>Считает выигрыш раскладки на играемых линиях.</summary>
    public interface IWinCombinationBase
    {
        int GetWin(string combination, LineCount lc, out List<int> linesWin, out int maxWin);
    }
}
