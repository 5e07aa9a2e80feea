using System.Windows;
using System.Windows.Threading;

namespace Controls
{
    /// <summary>
    /// Кнопки диалогового окна
    /// </summary>
    public enum MessagePopupButtons
    {
        /// <summary>
        /// Explicitly numbered from 1, so the default value 0 names no button set.
        /// </summary>
        YesNo = 1
    }

    /// <summary>
    /// Варианты результипующего значения
    /// </summary>
    public enum MessagePopupResult
    {
        /// <summary>
        /// Yes is 0, so an unset result reads as Yes.
        /// </summary>
        Yes, 
        No
    }
}
