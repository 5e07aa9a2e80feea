using System;

namespace calteLix
{
    //обработчик события
    public delegate void SelectedDatesChangedEventHandler(Object sender, SelectedDatesChangedEventArgs e);

    /// <summary>
    /// Типы отображения 
    /// </summary>
    public enum SelectionType { Single, Multiple, Week}
    }
