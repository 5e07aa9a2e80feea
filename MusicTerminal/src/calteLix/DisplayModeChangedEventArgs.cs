/*
 * Routed event data carrying the old and new DisplayType when the display mode changes.
 */
using System.Windows;

namespace calteLix
{
    public class DisplayModeChangedEventArgs : RoutedEventArgs
    {

        public DisplayModeChangedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }

        public DisplayType NewMode { get; set; }
        public DisplayType OldMode { get; set; }
    }
}
