using System;

namespace calteLix
{
    /// <summary>
    /// Обработчик события изменения отображения
    /// </summary>
    /// <param name="sender">
    /// Объект,пославший событие
    /// </param>
    /// <param name="e">
    /// Параметаы события
    /// </param>
    public delegate void DisplayModeChangedEventHandler(Object sender,DisplayModeChangedEventArgs e);

    /// <summary>
    /// Типы отображения/выбора
    /// </summary>
    public enum DisplayType {Month,Year, Decade}
}
