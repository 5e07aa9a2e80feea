/*
 * Declares the handler signature for events carrying SelectedDateChangedEventArgs.
 */
namespace calteLix
{
    public delegate void SelectedDateChangedEventHandler(object sender, SelectedDateChangedEventArgs e);
}
