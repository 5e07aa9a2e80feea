/*
 * Routed-event arguments holding the dates newly selected and the dates previously selected; the
 * constructor only passes the routed event to the base class.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace calteLix
{
    public class SelectedDatesChangedEventArgs : RoutedEventArgs
    {
        public ObservableCollection<DateTime> NewDates { get; set; }
        public ObservableCollection<DateTime> OldDates { get; set; }

        public SelectedDatesChangedEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }


    }



}
