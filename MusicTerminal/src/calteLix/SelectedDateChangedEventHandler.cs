using System;

namespace calteLix
{
    /// <summary>
    /// Обработчик события изменения выбранной даты
    /// </summary>
    /// <param name="sender">
    /// Объект,вызвавший событие
    /// </param>
    /// <param name="e">
    /// Параметры события
    /// </param>
    public delegate void SelectedDateChangedEventHandler(Object sender,SelectedDateChangedEventArgs e);
}
