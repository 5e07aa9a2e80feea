/*
 * Declares the handler signature for events carrying DisplayModeChangedEventArgs.
 */
namespace calteLix
{
    public delegate void DisplayModeChangedEventHandler(object sender, DisplayModeChangedEventArgs e);
}
