/*
 * Routed event arguments with two date collections, NewDates and OldDates, which the code raising
 * the event fills after construction; both are null until set.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace calteLix
{
    public class SelectedDatesChangedEventArgs : RoutedEventArgs
    {
        public SelectedDatesChangedEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }

        public ObservableCollection<DateTime> NewDates { get; set; }

        public ObservableCollection<DateTime> OldDates { get; set; }
    }
}
