/*
 * Extends Slider with an optional upper lock: while IsLocked is set, Value cannot rise above
 * LockValue, and an attempt to exceed it raises ValueExceeded. The static constructor registers
 * LockValue and IsLocked and gives Value new metadata whose coercion first clamps to Minimum and
 * Maximum and then applies the lock. Changing LockValue, or turning the lock on, pushes the
 * current Value down when it is above the limit.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Controls
{
    public class SliderWithLock : Slider
    {
        /// <summary>
        /// Explicit accessors keep handlers in a private delegate so the static CoerceValue
        /// callback can invoke them on the slider instance.
        /// </summary>
        public event Action ValueExceeded
        {
            add { valueExceeded += value; }
            remove { valueExceeded -= value; }
        }

        private Action valueExceeded;

        #region LockValue

        public static readonly DependencyProperty LockValueProperty;

        public double LockValue
        {
            get { return (double)GetValue(LockValueProperty); }
            set { SetValue(LockValueProperty, value); }
        }

        /// <summary>
        /// Lowers Value to the new LockValue when Value is above it, and does so even while
        /// IsLocked is false.
        /// </summary>
        private static void OnLockValuePropertyChanged(
            DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SliderWithLock slider = sender as SliderWithLock;
            if (slider != null)
            {
                if (slider.Value > (double)e.NewValue)
                {
                    slider.Value = (double)e.NewValue;
                }
            }
        }

        /// <summary>
        /// Keeps LockValue within Minimum and Maximum; with Minimum 0 and Maximum 10, a LockValue
        /// of 15 is stored as 10.
        /// </summary>
        private static object CoerceLockValue(DependencyObject d, object value)
        {
            SliderWithLock slider = d as SliderWithLock;
            if (slider != null)
            {
                if ((double)value > slider.Maximum)
                {
                    return slider.Maximum;
                }

                if ((double)value < slider.Minimum)
                {
                    return slider.Minimum;
                }
            }
            return value;
        }

        #endregion

        #region IsLocked

        public static readonly DependencyProperty IsLockedProperty;

        public bool IsLocked
        {
            get { return (bool)GetValue(IsLockedProperty); }
            set { SetValue(IsLockedProperty, value); }
        }

        private static void OnIsLockedPropertyChanged(
            DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SliderWithLock slider = sender as SliderWithLock;
            if (slider != null)
            {
                // Only turning the lock on has an effect; turning it off leaves Value where it is.
                if ((bool)e.NewValue && slider.Value > slider.LockValue)
                {
                    slider.Value = slider.LockValue;
                }
            }
        }

        #endregion

        static SliderWithLock()
        {
            // LockValue defaults to 1 and passes through CoerceLockValue on every set.
            LockValueProperty = DependencyProperty.Register("LockValue",
                typeof(double),
                typeof(SliderWithLock),
                new UIPropertyMetadata(((double)1), new PropertyChangedCallback(OnLockValuePropertyChanged), new CoerceValueCallback(CoerceLockValue)));

            IsLockedProperty = DependencyProperty.Register("IsLocked", typeof(bool), typeof(SliderWithLock),
                new UIPropertyMetadata((false), OnIsLockedPropertyChanged));

            // This coercion replaces the one inherited for Value on this type, which is why
            // CoerceValue redoes the clamping to Minimum and Maximum itself.
            ValueProperty.OverrideMetadata(
                typeof(SliderWithLock),
                new FrameworkPropertyMetadata(((double)0), null, new CoerceValueCallback(CoerceValue)));                 
        }

        /// <summary>
        /// Order matters here. Range clamping comes first, so a value above Maximum is brought down
        /// to Maximum before the lock check, which may then cap it at LockValue and raise ValueExceeded.
        /// </summary>
        private static object CoerceValue(DependencyObject d, object value)
        {
            SliderWithLock slider = d as SliderWithLock;
            if (slider != null)
            {
                if ((double)value > slider.Maximum)
                {
                    value = slider.Maximum;
                }

                if ((double)value < slider.Minimum)
                {
                    return slider.Minimum;
                }

                // Example: with Minimum 0, Maximum 10, LockValue 5 and the lock on, a value of 12
                // becomes 10, then exceeds 5, so ValueExceeded fires and 5 is stored.
                if (slider.IsLocked)
                {
                    if ((double)value > slider.LockValue)
                    {
                        if (slider.valueExceeded != null)
                        {
                            slider.valueExceeded();
                        }
                        return slider.LockValue;
                    }
                }
            }
            return value;
        }
    }
}
