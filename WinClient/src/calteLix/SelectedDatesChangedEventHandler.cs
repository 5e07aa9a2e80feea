/*
 * Declares the handler signature for events carrying SelectedDatesChangedEventArgs.
 */
namespace calteLix
{
    public delegate void SelectedDatesChangedEventHandler(object sender, SelectedDatesChangedEventArgs e);
}
