using System.Collections.Generic;

namespace UISlotControl
{
    /// <summary>
    /// Интерфейс с елементами управления UISlotControl
    /// </summary>
    public interface IUISlotControl
    {
        /// <summary>
        /// Устанавливает новое значение и вызывает анимацию движения барабанов
        /// </summary>
        /// <param name="combination">Комбинация для отображения в формате: aaabbbbcc</param>
        void Revolve(string combination);

        /// <summary>
        /// Подсвечивает соответствующие выигрышные комбинации
        /// </summary>
        /// <param name="lines">Массив с номерами линий</param>
        void ShowLine(List<int> lines);
    }
}
