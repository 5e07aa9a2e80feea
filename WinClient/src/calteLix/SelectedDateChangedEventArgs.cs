using System.Windows;

namespace calteLix
{
    /// <summary>
    /// Used by the 'SelectedDateChangedRouter' to pass data along the routedEvent.
    /// </summary>
    public class SelectedDateChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The router fills OldDate and NewDate after construction; this constructor only fixes
        /// which routed event the arguments travel with.
        /// </summary>
        public SelectedDateChangedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }

        /// <summary>
        /// Get or set the old date being passed in the SelectedDateChangeRouted event.
        /// </summary>
        public System.DateTime OldDate { get; set; }

        /// <summary>
        /// Get or set the new date being passed in the SelectedDateChangeRouted event.
        /// </summary>
        public System.DateTime NewDate { get; set; }

    }
}
