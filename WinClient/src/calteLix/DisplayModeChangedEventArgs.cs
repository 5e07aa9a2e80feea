using System.Windows;

namespace calteLix
{
    /// <summary>
    /// Event data for a display mode change, carrying the mode before and after the switch.
    /// </summary>
    public class DisplayModeChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="routedEvent">Routed event for this argument.</param>
        public DisplayModeChangedEventArgs(RoutedEvent routedEvent)
            : base(routedEvent)
        {
        }


        /// <summary>
        /// The new display mode.
        /// </summary>
        public DisplayType NewMode { get; set; }


        /// <summary>
        /// The old display mode.
        /// </summary>
        public DisplayType OldMode { get; set; }
    }
}
