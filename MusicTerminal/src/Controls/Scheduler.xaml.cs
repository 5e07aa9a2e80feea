/*
 * Draws a weekly schedule of playlist intervals on a canvas, with one row per day and 24 hours
 * across, and lets the user select, add, stretch, shrink, join and remove intervals. Times are
 * minutes from the start of the week, 0 to 10080, and an interval whose start is not below its end
 * wraps past the week's end. Each WeekInterval gets an IntervalVisual that draws one Border per
 * day row it covers, and every visual sits in a ring list built in start-time order so neighbours
 * can be found in both directions. Selection runs through SelectedTimeInterval and SelectedList,
 * which set each other.
 */
using MusicTerminal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Controls
{
    /// <summary>
    /// Interaction logic for Scheduler.xaml
    /// </summary>
    public partial class Scheduler : UserControl
    {
        /// <summary>
        /// End of each day in minutes from the start of the week; the last entry, 10080, is the
        /// week length and serves as the wrap point everywhere. The first boundary above a time
        /// gives its day: 2160 is below 2880, so it falls in the second row.
        /// </summary>
        private static List<int> dayBoundaries = new List<int>()
        {
            1 * 24 * 60,
            2 * 24 * 60,
            3 * 24 * 60,
            4 * 24 * 60,
            5 * 24 * 60,
            6 * 24 * 60,
            7 * 24 * 60
        };

        public Scheduler()
        {
            InitializeComponent();

            intervals = new RoundedLinkedList<IntervalVisual>();

            // Hour labels go into columns 1 to 24 of timeGrid, leaving column 0 free.
            for (var k = 0; k < 24; k++)
            {
                var textBlock = new TextBlock();
                textBlock.Text = k.ToString();
                timeGrid.Children.Add(textBlock);
                Grid.SetColumn(textBlock, k + 1);
            }
        }

        /// <summary>
        /// Raised by the SelectedList property callback, and also by the SelectedTimeInterval
        /// setter when it switches playlists.
        /// </summary>
        public event Action PlaylistChanged;
        /// <summary>
        /// Raised at the end of every SelectedTimeInterval change that is not a no-op.
        /// </summary>
        public event Action IntervalChanged;

        #region Dependency Property

        /// <summary>
        /// Binding a new collection hooks its change notifications and rebuilds every visual.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
                "ItemsSource",
                typeof(ObservableCollection<Playlist>),
                typeof(Scheduler),
                new PropertyMetadata(OnItemsSourcePropertyChanged));

        public ObservableCollection<Playlist> ItemsSource
        {
            get
            {
                return (ObservableCollection<Playlist>)GetValue(ItemsSourceProperty);
            }

            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        /// <summary>
        /// Static callback that forwards the old and new collections to the instance.
        /// </summary>
        private static void OnItemsSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var listControl = sender as Scheduler;

            if (listControl != null)
            {
                listControl.OnItemsSourceChanged(e.OldValue as IEnumerable<Playlist>, e.NewValue as IEnumerable<Playlist>);
            }
        }

        private void OnItemsSourceChanged(IEnumerable<Playlist> oldValue, IEnumerable<Playlist> newValue)
        {
            // The old collection is unhooked first, so later removals from a collection no longer
            // shown cannot touch this control's visuals.
            var notifyCollection = oldValue as System.Collections.Specialized.INotifyCollectionChanged;

            if (notifyCollection != null)
            {
                notifyCollection.CollectionChanged -= ItemsSource_CollectionChanged;
            }

            notifyCollection = newValue as System.Collections.Specialized.INotifyCollectionChanged;
            if (notifyCollection != null)
            {
                notifyCollection.CollectionChanged += ItemsSource_CollectionChanged;
            }

            // The rebuild also runs when the new value is null, which just empties the canvas.
            FillItems();
        }

        /// <summary>
        /// Only Remove actions are handled. For each removed playlist, its visuals leave the ring
        /// list and their borders leave the canvas. A selection that points into the playlist is
        /// dropped by clearing SelectedInterval directly, which skips the SelectedTimeInterval
        /// setter and its events.
        /// </summary>
        private void ItemsSource_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (var oldItem in e.OldItems)
                {
                    var playlist = oldItem as Playlist;
                    foreach (var item in playlist.Intervals)
                    {
                        var visual = intervals.FirstOrDefault(i => i.TimeInterval == item);
                        intervals.Remove(visual);
                        visual.Clear();
                        if (item == SelectedTimeInterval)
                        {
                            SelectedInterval = null;
                        }
                    }
                    // Setting SelectedList runs its property callback. The callback finds no
                    // visual without a playlist, so it clears SelectedTimeInterval and raises
                    // PlaylistChanged.
                    if (SelectedList == playlist)
                    {
                        SelectedList = null;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds from scratch. Old borders are removed from the canvas and the selection is
        /// reset through its setter. One visual is then made per interval, and the ring list is
        /// filled in ascending StartTime order, which the Next/Previous neighbour lookups depend
        /// on.
        /// </summary>
        private void FillItems()
        {
            foreach (var block in intervals)
            {
                block.Clear();
            }

            intervals.Clear();
            SelectedTimeInterval = null;
            if (ItemsSource != null)
            {
                var items = new List<IntervalVisual>();
                foreach (var play in ItemsSource)
                {
                    foreach (var interval in play.Intervals)
                    {
                        var visual = new IntervalVisual(canvas)
                        {
                            TimeInterval = interval,
                            Playlist = play
                        };

                        visual.FillBlocks();
                        items.Add(visual);
                    }
                }

                // The sort runs across all playlists, so they interleave. For example, A's
                // 100-200, B's 150-300 and A's 500-600 end up in the ring as A, B, A.
                items = items.OrderBy(i => i.TimeInterval.StartTime).ToList();

                foreach (var item in items)
                {
                    intervals.AddLast(item);
                }
                // Blocks are placed only here, once all exist, using the canvas's current width.
                ResizeAll();
            }
        }

        #endregion

        #region Main Methods

        private RoundedLinkedList<IntervalVisual> intervals; // must be bi-directional & cyclic linked list

        /// <summary>
        /// Visual of SelectedTimeInterval; the edge buttons and the remove button act on it. It is
        /// null when nothing is selected or when the selected visual has shrunk to nothing.
        /// </summary>
        private IntervalVisual SelectedInterval { get; set; }

        private WeekInterval selectedTimeInterval;
        /// <summary>
        /// A new selection marks the chosen visual active and the rest of its playlist inactive. It
        /// greys a different, previously selected playlist and makes SelectedList follow the chosen
        /// visual's playlist. Clearing the selection greys the old visual's playlist only when that
        /// playlist is not SelectedList. Both paths update the time text and raise IntervalChanged.
        /// </summary>
        public WeekInterval SelectedTimeInterval
        {
            get { return selectedTimeInterval; }
            private set
            {
                // This same-value guard also ends the back-and-forth with OnSelectedItemChanged,
                // which sets this property again.
                if (SelectedTimeInterval == value)
                {
                    return;
                }

                var disabledInterval = SelectedInterval;

                selectedTimeInterval = value;

                if (SelectedTimeInterval != null)
                {
                    // The visual is looked up in the ring list, so a new interval must be inserted
                    // there before it is selected.
                    SelectedInterval = intervals.FirstOrDefault(i => i.TimeInterval == SelectedTimeInterval);

                    if (SelectedList != null && (SelectedList != SelectedInterval.Playlist))
                    {
                        DisablePlaylist(SelectedList);
                    }

                    var currentIntervals = intervals.Where(i => i.Playlist == SelectedInterval.Playlist);
                    foreach (var interval in currentIntervals)
                    {
                        if (interval == SelectedInterval)
                        {
                            interval.SetActive();
                        }
                        else
                        {
                            interval.SetInactive();
                        }
                    }

                    // SelectedInterval is already set at this point. The SelectedList callback
                    // therefore sees that the selected visual belongs to the new playlist and
                    // returns without picking that playlist's first interval.
                    if (SelectedList != SelectedInterval.Playlist)
                    {
                        SelectedList = SelectedInterval.Playlist;
                        if (PlaylistChanged != null)
                        {
                            PlaylistChanged();
                        }
                    }
                }
                else
                {
                    SelectedInterval = null;
                    if (disabledInterval != null && (disabledInterval.Playlist != SelectedList))
                    {
                        DisablePlaylist(disabledInterval.Playlist);
                    }
                }
                ShowTime(selectedTimeInterval);

                if (IntervalChanged != null)
                {
                    IntervalChanged();
                }
            }
        }

        /// <summary>
        /// Currently shown playlist. Setting it from outside selects that playlist's first interval
        /// in ring order, through OnSelectedItemChanged.
        /// </summary>
        public Playlist SelectedList
        {
            get { return (Playlist)GetValue(SelectedListProperty); }
            set
            {
                SetValue(SelectedListProperty, value);
            }
        }

        public static readonly DependencyProperty SelectedListProperty =
            DependencyProperty.Register(
                "SelectedList",
                typeof(Playlist),
                typeof(Scheduler),
                new PropertyMetadata(OnSelectedListPropertyChanged));

        /// <summary>
        /// Runs the selection logic, then raises PlaylistChanged whenever a handler is attached.
        /// </summary>
        private static void OnSelectedListPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var listControl = sender as Scheduler;

            if (listControl != null)
            {
                listControl.OnSelectedItemChanged(e.OldValue as Playlist, e.NewValue as Playlist);
            }
            if (listControl.PlaylistChanged != null)
            {
                listControl.PlaylistChanged();
            }
        }

        /// <summary>
        /// Changing the playlist greys out the old one and, unless the selected interval already
        /// belongs to the new one, selects its first interval, or nothing if it has none.
        /// </summary>
        private void OnSelectedItemChanged(Playlist oldValue, Playlist newValue)
        {
            if (oldValue == newValue)
            {
                return;
            }

            if (oldValue != null)
            {
                DisablePlaylist(oldValue);
            }

            // The selection setter assigns SelectedInterval before SelectedList. This return keeps
            // a clicked interval from being replaced by its playlist's first interval.
            if (SelectedInterval != null && SelectedInterval.Playlist == newValue)
            {
                return;
            }

            // First in ring order, which after FillItems is the earliest StartTime.
            var interval = intervals.FirstOrDefault(i => (i.Playlist == newValue));

            if (interval != null)
            {
                SelectedTimeInterval = interval.TimeInterval;
            }
            else
            {
                SelectedTimeInterval = null;
            }
        }

        #endregion

        #region Interval Name TextBlock

        /// <summary>
        /// Fills intervalTB with the readable range, or empties it when there is no selection.
        /// </summary>
        private void ShowTime(WeekInterval interval)
        {
            if (interval != null)
            {
                intervalTB.Text = GetReadableTime(interval);
            }
            else
            {
                intervalTB.Text = string.Empty;
            }
        }

        /// <summary>
        /// Splits each minute count into day, hour and minute. For example, start 2160 gives day 1
        /// and 720 minutes into the day, which is 12:00. An end of 10080 gives day 7 and 00:00, and
        /// GetNameOfDay labels day 7 like day 0.
        /// </summary>
        private string GetReadableTime(WeekInterval interval)
        {
            string readableString = string.Empty;

            // Start Time
            var day = interval.StartTime / (24 * 60);
            readableString = GetNameOfDay(day) + " ";
            readableString += (((interval.StartTime % (24 * 60)) / 60).ToString("00")) + ":";
            readableString += ((interval.StartTime % (24 * 60)) % 60).ToString("00") + " - ";
            // End Time
            day = interval.EndTime / (24 * 60);
            readableString += GetNameOfDay(day) + " ";
            readableString += (((interval.EndTime % (24 * 60)) / 60).ToString("00")) + ":";
            readableString += ((interval.EndTime % (24 * 60)) % 60).ToString("00");

            return readableString;
        }

        /// <summary>
        /// Maps a day index to a short label. Index 7 shares day 0's label, so a week-end time
        /// reads as the start of the first day; any other number gives an empty string.
        /// </summary>
        private string GetNameOfDay(int number)
        {
            var day = string.Empty;
            if (number == 0 || number == 7)
            {
                day += "Пн";
            }
            else if (number == 1)
            {
                day += "Вт";
            }
            else if (number == 2)
            {
                day += "Ср";
            }
            else if (number == 3)
            {
                day += "Чт";
            }
            else if (number == 4)
            {
                day += "Пт";
            }
            else if (number == 5)
            {
                day += "Сб";
            }
            else if (number == 6)
            {
                day += "Вс";
            }
            return day;
        }

        #endregion
        /// <summary>
        /// Greys every visual of the playlist, including a selected one.
        /// </summary>
        private void DisablePlaylist(Playlist playlist)
        {
            foreach (var interval in intervals)
            {
                if (interval.Playlist == playlist)
                {
                    interval.SetDisabled();
                }
            }
        }

        #region Interval Add/Remove/Change

        /// <summary>
        /// Block positions come from canvas.ActualWidth, so they have to be recomputed after every
        /// size change.
        /// </summary>
        private void ResizeAll()
        {
            foreach (var block in intervals)
            {
                block.Resize();
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The canvas width may have changed along with the control, so every border is laid
            // out again.
            ResizeAll();
        }

        /// <summary>
        /// A click either selects the interval under it or, after the add button, adds time for
        /// SelectedList on the clicked day. Adding can extend an adjacent interval of that
        /// playlist, join two of them, or create a new interval filling the free gap around the
        /// click.
        /// </summary>
        private void Canvas_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var clickedPoint = Mouse.GetPosition(canvas);
            // Rows are 40 pixels tall and the width spans 1440 minutes. For example, on a
            // 960-pixel canvas a click at (480, 50) is row 1, 720 minutes in, which is minute
            // 2160.
            int clickedTime = ((int)clickedPoint.Y / 40) * 24 * 60 + (int)((clickedPoint.X * 24 * 60) / canvas.ActualWidth);

            foreach (var interval in intervals)
            {
                // A hit cancels add mode, so clicking an interval after pressing add only selects
                // it.
                if (interval.IsContains(clickedTime))
                {
                    SelectedTimeInterval = interval.TimeInterval;
                    isAddClicked = false;
                    return;
                }
            }

            // If no playlist is selected, add mode stays set for the next click.
            if (isAddClicked && SelectedList != null)
            {
                isAddClicked = false;

                // Bounds of the clicked day: for minute 2160, rightBound is 2880 and leftBound is
                // 1440. Both are narrowed below to the free gap around the click.
                var rightBound = dayBoundaries.FirstOrDefault(d => d > clickedTime);
                var leftBound = rightBound - 24 * 60;

                // NOTE: counting in minutes

                IntervalVisual leftIntervalInQuestion = null;
                IntervalVisual rightIntervalInQuestion = null;

                // Nearest interval ending before the click, possibly wrapping back from the week's
                // end. Its ring successor is the interval after the click.
                var previousIntervalVisual = PreviousInterval(clickedTime);

                if (previousIntervalVisual != null)
                {
                    // Counting on the fact that intervals aren't located in a day boundaries.
                    // E.g. if there are no items in the newValue list then this might be a source of exceptions null reference (in case of null of course).

                    if (leftBound <= previousIntervalVisual.TimeInterval.EndTime && previousIntervalVisual.TimeInterval.EndTime < clickedTime)
                    {
                        // The previous interval ends inside the clicked day, before the click, so
                        // it becomes the left neighbour and the new space starts at its end.
                        leftIntervalInQuestion = previousIntervalVisual;
                        leftBound = leftIntervalInQuestion.TimeInterval.EndTime;
                    }

                    // Day 0 was clicked and the previous interval ends exactly at 10080. It
                    // touches the new space across the week wrap, so it counts as the left
                    // neighbour without moving leftBound.
                    if (leftBound == 0 && previousIntervalVisual.TimeInterval.EndTime == dayBoundaries.Last())
                    {
                        leftIntervalInQuestion = previousIntervalVisual;
                    }

                    // Ring successor, which wraps to the first interval when the previous one is
                    // last.
                    var postIntervalVisual = intervals.Next(previousIntervalVisual).Value;

                    if (clickedTime < postIntervalVisual.TimeInterval.StartTime && postIntervalVisual.TimeInterval.StartTime <= rightBound)
                    {
                        // The successor starts later on the same day, so it becomes the right
                        // neighbour and the new space ends at its start.
                        rightIntervalInQuestion = postIntervalVisual;
                        rightBound = rightIntervalInQuestion.TimeInterval.StartTime;
                    }

                    // Mirror case on the last day: an interval starting at 0 touches the week's
                    // end.
                    if (rightBound == dayBoundaries.Last() && postIntervalVisual.TimeInterval.StartTime == 0)
                    {
                        rightIntervalInQuestion = postIntervalVisual;
                    }
                }

                // Both sides touch an interval, so the gap is closed instead of a new interval
                // being made.
                if (leftIntervalInQuestion != null && rightIntervalInQuestion != null)
                {
                    // if this interval is within one item
                    if (leftIntervalInQuestion == rightIntervalInQuestion)
                    {
                        // it needs to fill the item entirely
                        leftIntervalInQuestion.FillAll();
                        // FillAll does not recolour the borders it reuses or creates, so they are
                        // coloured here.
                        leftIntervalInQuestion.SetActive();
                        ShowTime(leftIntervalInQuestion.TimeInterval);
                        return;
                    }
                    else
                    {
                        if (leftIntervalInQuestion.Playlist == SelectedList && rightIntervalInQuestion.Playlist == SelectedList)
                        {
                            // The left end is moved to the right neighbour's start first, so Merge
                            // sees the two touching. For example, if left ends at 1500 and right
                            // starts at 2000 on the same day, left's last block stretches to 2000
                            // and then takes over right's blocks.
                            leftIntervalInQuestion.IncreaseEndTime(rightIntervalInQuestion.TimeInterval.StartTime);
                            Merge(leftIntervalInQuestion, rightIntervalInQuestion);
                            SelectedTimeInterval = leftIntervalInQuestion.TimeInterval;
                            leftIntervalInQuestion.SetActive();
                            ShowTime(leftIntervalInQuestion.TimeInterval);
                            return;
                        }
                    }
                }
                // Only one neighbour belongs to the selected playlist. It grows over the gap up to
                // rightBound, which is either the other neighbour's start or the day end.
                if (leftIntervalInQuestion != null && SelectedList == leftIntervalInQuestion.Playlist)
                {
                    leftIntervalInQuestion.IncreaseEndTime(rightBound);
                    ShowTime(leftIntervalInQuestion.TimeInterval);
                    return;
                }
                if (rightIntervalInQuestion != null && SelectedList == rightIntervalInQuestion.Playlist)
                {
                    // The right neighbour's start moves back to leftBound, which is either the
                    // previous interval's end or the day start.
                    rightIntervalInQuestion.DecreaseStartTime(leftBound);
                    ShowTime(rightIntervalInQuestion.TimeInterval);
                    return;
                }

                // No matching neighbour, so a new interval covers exactly the free gap. With
                // nothing near the click this is the whole day, for example 1440-2880.
                var interval = new WeekInterval()
                {
                    StartTime = leftBound,
                    EndTime = rightBound
                };

                SelectedList.Intervals.Add(interval);

                var intervalVisual = new IntervalVisual(canvas)
                {
                    TimeInterval = interval,
                    Playlist = SelectedList
                };

                intervalVisual.FillBlocks();

                // Inserting after the previous interval keeps the ring ordered; otherwise the new
                // visual goes first.
                if (previousIntervalVisual != null)
                {
                    var node = intervals.Find(previousIntervalVisual);
                    intervals.AddAfter(node, intervalVisual);
                }
                else
                {
                    intervals.AddFirst(intervalVisual);
                }

                // Selected only after insertion, because the setter finds the visual in the ring
                // list.
                SelectedTimeInterval = interval;
                ShowTime(interval);
                // FillBlocks created the borders without placing them; this positions them.
                intervalVisual.Resize();
            }
        }

        /// <summary>
        /// Searches the end interval nearly to the right border of 24hour rule.
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private IntervalVisual PreviousInterval(int time)
        {
            // Largest end strictly before the time. For example, with 100-200 and 500-600, time
            // 550 gives 100-200.
            var previousInterval = intervals.Where(i => i.TimeInterval.EndTime < time).OrderBy(i => i.TimeInterval.EndTime).LastOrDefault();

            // for the purposes of a cyclic part
            if (previousInterval == null)
            {
                // Nothing ends earlier, so the predecessor wraps from the week's end: among
                // intervals starting after the time, take the one ending last. With the same two
                // intervals, time 50 gives 500-600.
                previousInterval = intervals.Where(i => i.TimeInterval.StartTime > time).OrderBy(i => i.TimeInterval.EndTime).LastOrDefault();
            }

            return previousInterval;
        }

        #region Interval changing

        /// <summary>
        /// Button handlers; each moves one edge of the selected interval by 5 or 60 minutes.
        /// </summary>
        private void LeftSideDecrease5Min(object sender, RoutedEventArgs e)
        {
            LeftSideDecrease(5);
        }

        private void LeftSideIncrease5Min(object sender, RoutedEventArgs e)
        {
            LeftSideIncrease(5);
        }

        private void RightSideDecrease5Min(object sender, RoutedEventArgs e)
        {
            RightSideDecrease(5);
        }

        private void RightSideIncrease5Min(object sender, RoutedEventArgs e)
        {
            RightSideIncrease(5);
        }

        private void LeftSideDecreaseHour(object sender, RoutedEventArgs e)
        {
            LeftSideDecrease(60);
        }

        private void LeftSideIncreaseHour(object sender, RoutedEventArgs e)
        {
            LeftSideIncrease(60);
        }

        private void RightSideDecreaseHour(object sender, RoutedEventArgs e)
        {
            RightSideDecrease(60);
        }

        private void RightSideIncreaseHour(object sender, RoutedEventArgs e)
        {
            RightSideIncrease(60);
        }

        /// <summary>
        /// Moves the start earlier by min, stopping at the previous interval. A neighbour of the
        /// same playlist within reach is merged; if the ring holds only this visual, the whole week
        /// is filled instead. A neighbour of another playlist clamps the start to its end.
        /// </summary>
        private void LeftSideDecrease(int min)
        {
            if (SelectedInterval != null)
            {
                var offset = - min;
                var leftInterval = EncounterInterval(SelectedInterval, offset);
                int time;
                if (leftInterval != null)
                {
                    if (leftInterval.Playlist == SelectedInterval.Playlist)
                    {
                        if (leftInterval == SelectedInterval)
                        {
                            SelectedInterval.FillAll();
                        } 
                        else
                        {
                            Merge(leftInterval, SelectedInterval);
                            SelectedTimeInterval = leftInterval.TimeInterval;
                            leftInterval.SetActive();
                        }
                        return;
                    }
                    else
                    {
                        // Already touching a different playlist, so there is no room to grow.
                        if (SelectedInterval.TimeInterval.StartTime == leftInterval.TimeInterval.EndTime)
                        {
                            return;
                        }
                    }
                    time = leftInterval.TimeInterval.EndTime;
                }
                else
                {
                    // Free move that wraps below 0. For example, start 3 minus 5 is -2, which
                    // becomes 10078.
                    time = SelectedInterval.TimeInterval.StartTime - min;
                    if (time < 0)
                    {
                        time = dayBoundaries.Last() + time;
                    }
                }

                SelectedInterval.DecreaseStartTime(time);
                ShowTime(SelectedTimeInterval);
            }
        }

        /// <summary>
        /// Pushes the start later. If that consumes every block, the visual leaves the ring and
        /// SelectedInterval is cleared; IncreaseStartTime has already removed the WeekInterval from
        /// its playlist.
        /// </summary>
        private void LeftSideIncrease(int min)
        {
            if (SelectedInterval != null)
            {
                SelectedInterval.IncreaseStartTime(min);

                if (SelectedInterval.IsEmpty)
                {
                    intervals.Remove(SelectedInterval);
                    SelectedInterval = null;
                }
                ShowTime(SelectedTimeInterval);
            }
        }


        /// <summary>
        /// Pulls the end earlier, with the same empty-visual handling as LeftSideIncrease.
        /// </summary>
        private void RightSideDecrease(int offset)
        {
            if (SelectedInterval != null)
            {
                SelectedInterval.DecreaseEndTime(offset);

                if (SelectedInterval.IsEmpty)
                {
                    intervals.Remove(SelectedInterval);
                    SelectedInterval = null;
                }
                ShowTime(SelectedTimeInterval);
            }

        }

        /// <summary>
        /// Moves the end later by min, mirroring LeftSideDecrease with the next interval as the
        /// obstacle.
        /// </summary>
        private void RightSideIncrease(int min)
        {
            if (SelectedInterval != null)
            {
                var time = SelectedInterval.TimeInterval.EndTime + min;

                // Wraps past the week end: end 10078 plus 5 gives 3. An exact 10080 is kept, since
                // that is how the week end is stored.
                if (time > dayBoundaries.Last())
                {
                    time -= dayBoundaries.Last();
                }

                var rightInterval = EncounterInterval(SelectedInterval, min);
                
                if (rightInterval != null)
                {
                    if (rightInterval.Playlist == SelectedInterval.Playlist)
                    {
                        if (rightInterval == SelectedInterval)
                        {
                            SelectedInterval.FillAll();
                        }
                        else
                        {
                            // The selected visual absorbs its neighbour and stays selected.
                            Merge(SelectedInterval, rightInterval);
                            SelectedInterval.SetActive();
                        }
                        return;
                    } else 
                    {
                        if (SelectedInterval.TimeInterval.EndTime == rightInterval.TimeInterval.StartTime)
                        {
                            return;
                        }
                    }

                    time = rightInterval.TimeInterval.StartTime;
                }

                SelectedInterval.IncreaseEndTime(time);
                ShowTime(SelectedTimeInterval);
            }
        }

        /// <summary>
        /// Returns the ring neighbour on the side given by the sign of offset when the gap to it is
        /// no more than the size of offset; otherwise returns null. With a single visual the
        /// neighbour is itself, and the gap is the free time around the week.
        /// </summary>
        private IntervalVisual EncounterInterval(IntervalVisual interval, int offset)
        {
            if (offset > 0)
            {
                // that is a circular list, so we can call the method anytime
                var rightInterval = intervals.Next(interval).Value;

                if (interval.Distance(rightInterval) <= offset)
                {
                    return rightInterval;
                }
            }
            else
            {
                var leftInterval = intervals.Previous(interval).Value;

                if (leftInterval.Distance(interval) <= Math.Abs(offset))
                {
                    return leftInterval;
                }
            }
            return null;
        }

        /// <summary>
        /// Joins interval2 onto the end of interval1, then drops interval2 from the ring. interval1
        /// keeps its start and takes interval2's end.
        /// </summary>
        private void Merge(IntervalVisual interval1, IntervalVisual interval2)
        {
            interval1.Merge(interval2);
            intervals.Remove(interval2);
        }
        #endregion

        /// <summary>
        /// Set by the add button and used up by the next canvas click that hits no interval while a
        /// playlist is selected.
        /// </summary>
        private bool isAddClicked;
        private void AddInterval(object sender, RoutedEventArgs e)
        {
            isAddClicked = true;
        }

        /// <summary>
        /// Borders, playlist data and the ring entry are removed first. The selection setter that
        /// follows then only resets the text and raises IntervalChanged.
        /// </summary>
        private void RemoveInterval(object sender, RoutedEventArgs e)
        {
            if (SelectedInterval != null)
            {
                SelectedInterval.Clear();
                SelectedInterval.Playlist.Intervals.Remove(SelectedInterval.TimeInterval);
                intervals.Remove(SelectedInterval);
                SelectedTimeInterval = null;
            }
        }

        #endregion

        #region Dynamic Visual Classes
        /// <summary>
        /// Draws one WeekInterval of one playlist as a list of Blocks, one Border per day row it
        /// covers. It keeps the blocks and the interval's times in step as the interval is resized
        /// or merged.
        /// </summary>
        private class IntervalVisual
        {
            private Canvas canvas;
            /// <summary>
            /// Ordered from the interval's start. A wrapping interval has a block ending at 10080,
            /// followed by blocks starting from 0.
            /// </summary>
            private List<Block> Blocks { get; set; }

            public WeekInterval TimeInterval { get; set; }
            public Playlist Playlist { get; set; }

            public IntervalVisual(Canvas canvas)
            {
                this.canvas = canvas;
                Blocks = new List<Block>();
            }


            /// <summary>
            /// Free minutes from this interval's end forward to interval2's start, going around the
            /// week if needed. For example, end 10000 and start 100 give 10080 - 10000 + 100 = 180.
            /// </summary>
            public int Distance(IntervalVisual interval2)
            {
                if (TimeInterval.EndTime <= interval2.TimeInterval.StartTime)
                {
                    return interval2.TimeInterval.StartTime - TimeInterval.EndTime;
                }

                // that is a cyclic sequence of boundaries about a day
                return dayBoundaries.Last() - TimeInterval.EndTime + interval2.TimeInterval.StartTime;
            }

            /// <summary>
            /// makes an interval to be a full week one
            /// </summary>
            public void FillAll()
            {
                TimeInterval.StartTime = 0;
                TimeInterval.EndTime = dayBoundaries.Last();

                // Gives one block per day row. Existing borders are reused and only missing ones
                // are created.
                for (var k = 0; k < dayBoundaries.Count; k++)
                {
                    if (k == Blocks.Count)
                    {
                        Blocks.Add(new Block()
                        {
                            Border = CreateBorder()
                        });
                    }

                    if (k == 0)
                    {
                        Blocks[k].StartTime = 0;
                    }
                    else
                    {
                        Blocks[k].StartTime = dayBoundaries[k - 1];
                    }

                    Blocks[k].EndTime = dayBoundaries[k];
                }

                for (var k = dayBoundaries.Count; k < Blocks.Count; k++)
                {
                    var block = Blocks[k];
                    canvas.Children.Remove(block.Border);
                    Blocks.RemoveAt(k); 
                }

                Resize();
            }

            /// <summary>
            /// A block's row is the first boundary at or above its end, so a block ending at 1440
            /// stays on row 0. For example, on a 960-wide canvas, block 1800-2160 gets row 1, left
            /// 240, top 47 and width 241.
            /// </summary>
            public void Resize()
            {
                int days;
                double leftX;
                double topY;

                foreach (var block in Blocks)
                {
                    days = dayBoundaries.FindIndex(i => block.EndTime <= i);
                    leftX = ((block.StartTime % (24 * 60)) * canvas.ActualWidth) / (24 * 60);
                    // Rows are 40 pixels apart, matching the click mapping. The 7-pixel offset
                    // centres the 26-pixel border in its row.
                    topY = 7 + days * 40;

                    Canvas.SetLeft(block.Border, leftX);
                    Canvas.SetTop(block.Border, topY);

                    block.Border.Width = ((block.EndTime - block.StartTime) * canvas.ActualWidth) / (24 * 60) + 1;
                }
            }

            /// <summary>
            /// First step in fillling blocks list.
            /// </summary>
            public void FillBlocks()
            {
                var currentDayBoundaryIndex = dayBoundaries.FindIndex((d => d > TimeInterval.StartTime));

                int currentEndTime = -1;
                int startTime = TimeInterval.StartTime;


                // For a wrapping interval, the first pass runs to 10080; the right limit then
                // switches to EndTime and the day index restarts at 0. For example, 9000-500 gives
                // blocks 9000-10080 and 0-500, and 2000-3000 gives 2000-2880 and 2880-3000.
                int currentRightBoundary = TimeInterval.StartTime < TimeInterval.EndTime ? TimeInterval.EndTime : dayBoundaries.Last();

                // The loop ends only when a block ends exactly at EndTime.
                while (currentEndTime != TimeInterval.EndTime)
                {
                    var block = new Block()
                    {
                        Border = CreateBorder(),
                        StartTime = startTime
                    };

                    if (dayBoundaries[currentDayBoundaryIndex] <= currentRightBoundary)
                    {
                        currentEndTime = dayBoundaries[currentDayBoundaryIndex];
                        if (currentDayBoundaryIndex != dayBoundaries.Count - 1)
                        {
                            currentDayBoundaryIndex++;
                            startTime = currentEndTime;
                        }
                        else
                        {
                            currentDayBoundaryIndex = 0;
                            // for the purposes of a cyclic part
                            currentRightBoundary = TimeInterval.EndTime;
                            startTime = 0;
                        }
                    }
                    else
                    {
                        // e.g. Friday 23:35 - 00:10 (Saturday)
                        currentEndTime = TimeInterval.EndTime;
                    }
                   
                    block.EndTime = currentEndTime;

                    Blocks.Add(block);
                }
            }

            /// <summary>
            /// Each border joins the canvas when it is created, so a dropped block's border has to
            /// be removed from the canvas as well.
            /// </summary>
            private Border CreateBorder()
            {
                var border = new Border();
                border.Background = System.Windows.Media.Brushes.Gray;
                border.BorderBrush = System.Windows.Media.Brushes.Black;
                border.BorderThickness = new Thickness(1);
                border.SnapsToDevicePixels = true;
                border.Height = 26.0;
                canvas.Children.Add(border);

                return border;
            }

            /// <summary>
            /// Non-wrapping intervals are half-open, so a click on the end minute falls outside.
            /// Wrapping ones include both 10080 and EndTime.
            /// </summary>
            public bool IsContains(int time)
            {
                if (TimeInterval.StartTime < TimeInterval.EndTime)
                {
                    if (TimeInterval.StartTime <= time && time < TimeInterval.EndTime)
                    {
                        return true;
                    }
                }
                else
                {
                    if ((TimeInterval.StartTime <= time && time <= dayBoundaries.Last()) ||
                        (0 <= time && time <= TimeInterval.EndTime))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Appends interval2's blocks after this interval's blocks. If a day boundary lies
            /// between this end and interval2's start, the last block stretches to the first such
            /// boundary and interval2's first block starts there (or at 0 for the week end).
            /// Otherwise both share a row, and interval2's first block is folded into this last
            /// block. For example, end 1400 with start 1500 splits at 1440, while end 1500 with
            /// start 2000 becomes one border.
            /// </summary>
            public void Merge(IntervalVisual interval2)
            {
                List<int> daysBetwoon;

                if (TimeInterval.EndTime <= interval2.TimeInterval.StartTime)
                {
                    daysBetwoon = dayBoundaries.Where(d => TimeInterval.EndTime <= d && d <= interval2.TimeInterval.StartTime).ToList();
                }
                else
                {
                    daysBetwoon = new List<int>() { dayBoundaries.Last() };
                }

                var lastBlock1 = Blocks.LastOrDefault();

                if (daysBetwoon.Count != 0)
                {
                    lastBlock1.EndTime = daysBetwoon[0];

                    if (daysBetwoon[0] == dayBoundaries.Last())
                    {
                        interval2.Blocks[0].StartTime = 0;
                    }
                    else
                    {
                        interval2.Blocks[0].StartTime = daysBetwoon[0];
                    }
                }
                else
                {
                    lastBlock1.EndTime = interval2.Blocks[0].EndTime;
                    canvas.Children.Remove(interval2.Blocks[0].Border);
                    interval2.Blocks.Remove(interval2.Blocks[0]);
                }

                foreach (var block in interval2.Blocks)
                {
                    Blocks.Add(block);
                }

                // Takes interval2's end and removes its WeekInterval from its playlist, so the
                // data holds a single interval for the joined span.
                TimeInterval.EndTime = interval2.TimeInterval.EndTime;

                interval2.Playlist.Intervals.Remove(interval2.TimeInterval);

                Resize( );
            }

            /// <summary>
            /// Set once a shrink removes every block; the caller then drops the visual.
            /// </summary>
            public bool IsEmpty { get; private set; }

            /// <summary>
            /// Removes only the drawing; TimeInterval and the playlist's data stay.
            /// </summary>
            public void Clear()
            {
                foreach (var block in Blocks)
                {
                    canvas.Children.Remove(block.Border);
                }
                Blocks.Clear();
            }

            /// <summary>
            /// Moves second border to left, preserves bounds of the first.
            /// </summary>
            /// <param name="startTime"></param>
            public void DecreaseStartTime(int startTime)
            {

                var firstBlock = Blocks.First();

                // Despite their names, these hold boundary minutes rather than positions: the end
                // of the current start's day and the end of the new start's day. For example,
                // moving start 1500 to 1400 gives 2880 and 1440, so a block 1400-1440 is inserted
                // and the old first block starts at 1440.
                int leftIndex = dayBoundaries.Find(d => TimeInterval.StartTime < d);
                int rightIndex = dayBoundaries.Find(d => startTime < d);
                
                // The new start lies in a later day than the old one, which means it was moved
                // back past minute 0. A block up to 10080 is put in front and the old first block
                // begins at 0.
                if (rightIndex > leftIndex)
                {
                    var block = new Block()
                    {
                        StartTime = startTime,
                        EndTime = dayBoundaries.Last(),
                        Border = CreateBorder()
                    };

                    Blocks.Insert(0, block);
                    SetActive();

                    firstBlock.StartTime = 0;
                }
                else if (rightIndex < leftIndex)
                {
                    var block = new Block()
                    {
                        StartTime = startTime,
                        EndTime = rightIndex,
                        Border = CreateBorder()
                    };

                    Blocks.Insert(Blocks.IndexOf(firstBlock), block);
                    // New borders are coloured with the active look.
                    SetActive();

                    firstBlock.StartTime = rightIndex;
                }
                else
                {
                    firstBlock.StartTime = startTime;
                }

                TimeInterval.StartTime = startTime;
                Resize();
            }

            /// <summary>
            /// Uses the same boundary scheme as DecreaseStartTime. For last block 2000-2500 and end
            /// 3000, 2880 differs from 4320, so the last block stops at 2880 and a new block
            /// 2880-3000 is added. For last block 9000-10000 and end 300, 1440 is below 10080, so
            /// the new block is 0-300.
            /// </summary>
            public void IncreaseEndTime(int endTime)
            {
                var lastBlock = Blocks.LastOrDefault();

                int leftIndex = dayBoundaries.Find(d => lastBlock.StartTime < d);
                int rightIndex = dayBoundaries.Find(d => endTime <= d);
                if (rightIndex != leftIndex)
                {
                    var block = new Block()
                    {
                        EndTime = endTime
                    };

                    block.StartTime = rightIndex < leftIndex ? 0 : leftIndex;

                    block.Border = CreateBorder();
                    Blocks.Add(block);
                    SetActive();
                    lastBlock.EndTime = leftIndex;
                }
                else
                {
                    lastBlock.EndTime = endTime;
                }
                TimeInterval.EndTime = endTime;
                Resize();
            }

            /// <summary>
            /// Walks blocks from the last, dropping those that start at or after the new end. After
            /// dropping a block that starts at 0, the end is raised by 10080 so it can be compared
            /// with the pre-wrap blocks. For example, blocks 9000-10080 and 0-300 with offset 400:
            /// end -100 drops the 0-300 block, becomes 9980, and the first block then ends at 9980.
            /// </summary>
            public void DecreaseEndTime(int offset)
            {
                var endTime = TimeInterval.EndTime - offset;

                for (var ktr = Blocks.Count - 1; ktr >= 0; ktr--)
                {
                    var block = Blocks[ktr];

                    if (endTime <= block.StartTime)
                    {
                        Blocks.RemoveAt(ktr);
                        canvas.Children.Remove(block.Border);
                    }
                    else
                    {
                        block.EndTime = endTime;
                        break;
                    }

                    if (block.StartTime == 0)
                    {
                        endTime = dayBoundaries.Last() + endTime;
                    }
                }

                // Nothing is left, so the interval leaves its playlist here and the caller removes
                // the visual from the ring.
                if (Blocks.Count == 0)
                {
                    Playlist.Intervals.Remove(TimeInterval);
                    IsEmpty = true;
                }

                TimeInterval.EndTime = endTime;
                Resize();
            }

            /// <summary>
            /// Mirror of DecreaseEndTime, working from the front. For example, blocks 9000-10080
            /// and 0-300 with offset 1200: start 10200 drops the first block and wraps to 120, so
            /// the second block becomes 120-300.
            /// </summary>
            public void IncreaseStartTime(int offset)
            {
                var startTime = TimeInterval.StartTime + offset;
                // Dropped blocks are collected and removed after the loop, because changing Blocks
                // inside its foreach would throw.
                var deletedBlocks = new List<Block>();
                foreach (var block in Blocks)
                {
                    if (startTime >= block.EndTime)
                    {
                        deletedBlocks.Add(block);
                    }
                    else
                    {
                        block.StartTime = startTime;
                        break;
                    }

                    if (block.EndTime == dayBoundaries.Last())
                    {
                        startTime = startTime - dayBoundaries.Last();
                    }
                }

                foreach (var block in deletedBlocks)
                {
                    Blocks.Remove(block);
                    canvas.Children.Remove(block.Border);
                }

                if (Blocks.Count == 0)
                {
                    Playlist.Intervals.Remove(TimeInterval);
                    IsEmpty = true;
                }

                TimeInterval.StartTime = startTime;
                Resize();
            }

            /// <summary>
            /// Look of the selected interval; a new brush is built on each call.
            /// </summary>
            public void SetActive()
            {
                var brush = new SolidColorBrush();
                brush.Color = (Color)ColorConverter.ConvertFromString("#64FFA500");

                foreach (var block in Blocks)
                {
                    block.Border.Background = brush;
                    block.Border.BorderBrush = System.Windows.Media.Brushes.Black;
                }
            }

            /// <summary>
            /// Same colours as a freshly created border.
            /// </summary>
            public void SetDisabled()
            {
                foreach (var block in Blocks)
                {
                    block.Border.Background = System.Windows.Media.Brushes.Gray;
                    block.Border.BorderBrush = System.Windows.Media.Brushes.Black;
                }
            }

            /// <summary>
            /// Look of the other intervals of the selected playlist.
            /// </summary>
            public void SetInactive()
            {
                var brush = new SolidColorBrush();
                brush.Color = (Color)ColorConverter.ConvertFromString("#6436F836");
                foreach (var block in Blocks)
                {
                    block.Border.Background = brush;
                    block.Border.BorderBrush = System.Windows.Media.Brushes.Black;
                }
            }

            /// <summary>
            /// One row segment of an interval. Its start and end are week minutes within a single
            /// day, and the end may fall on the day boundary.
            /// </summary>
            private class Block
            {
                public int StartTime { get; set; }
                public int EndTime { get; set; }
                public Border Border { get; set; }
            }
        }
        #endregion

    }
}
