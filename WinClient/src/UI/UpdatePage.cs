/*
 * Declares page modes and an interface exposing a cancel-close flag.
 */
namespace WinClient.UI
{   
    /// <summary>
    /// Режим работы страницы
    /// </summary>
    public enum PageType
    {
        /// <summary>
        /// Starting at 1 leaves the default value 0 unnamed.
        /// </summary>
        Pay = 1,
        Edit, 
        Product,
        Duplicate
    }
}

namespace WinClient.UI.Update
{
    public interface ICancelPage
    {
        bool IsCancelClose { get; }
    }
}
