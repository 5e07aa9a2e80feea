namespace devices
{
    /// <summary>
    /// Делегат реагирует на добавление в сумму
    /// </summary>
    /// <param name="summ">Сумма</param>
    public delegate void AddToSumm(uint summ, bool isCoin);
}
