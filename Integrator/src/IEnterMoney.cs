namespace Integrator
{
    /// <summary>
    /// Состояние, которое получает внесенные деньги
    /// </summary>
    public interface IEnterMoney
    {
        /// <summary>
        /// Обработка внесения средств
        /// </summary>
        /// <param name="value">Внесенная сумма</param>
        void HandleCall(int value);
    }    
}
