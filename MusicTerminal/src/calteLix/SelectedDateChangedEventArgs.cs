/*
 * Routed event arguments that carry the previous and the new date of a selection change.
 */
using System;
using System.Windows;

namespace calteLix
{
    public class SelectedDateChangedEventArgs : RoutedEventArgs
    {
        public SelectedDateChangedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }

        public DateTime NewDate { get; set; }
        public DateTime OldDate { get; set; }

    } 
}
