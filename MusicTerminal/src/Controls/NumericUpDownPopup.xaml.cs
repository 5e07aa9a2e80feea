/*
 * Provides an integer spin control whose value and limits are WPF dependency properties; one
 * button opens a popup, and the up and down buttons add or subtract Increment. Every write to
 * Value passes through CoerceValue, which clamps it to MaxValue and MinValue when they are set.
 * When a limit changes, its callback writes Value again so it stays inside the new limit.
 */
using System.Windows;
using System.Windows.Controls;

namespace Controls
{
	public partial class NumericUpDownPopup : UserControl
	{
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(int), typeof(NumericUpDownPopup),
										new UIPropertyMetadata(0, null, CoerceValue));

		public static readonly DependencyProperty MaxValueProperty =
			DependencyProperty.Register("MaxValue", typeof(int?), typeof(NumericUpDownPopup),
										new UIPropertyMetadata(null, OnMaxValuePropertyChanged));

		public static readonly DependencyProperty MinValueProperty =
			DependencyProperty.Register("MinValue", typeof(int?), typeof(NumericUpDownPopup),
										new UIPropertyMetadata(null, OnMinValuePropertyChanged));

		public static readonly DependencyProperty IncrementProperty =
			DependencyProperty.Register("Increment", typeof(int), typeof(NumericUpDownPopup), new UIPropertyMetadata(1));
		
		public NumericUpDownPopup()
		{
			this.InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			popup.IsOpen = true;
		}

		private void DownBtn_Click(object sender, RoutedEventArgs e)
		{
			// At the lower limit the result is clamped back, so with MinValue 0, Value 0 and
			// Increment 1, Value stays 0.
			this.Value -= this.Increment;
		}

		private void UpBtn_Click(object sender, RoutedEventArgs e)
		{
			this.Value += this.Increment;
		}

		public int Value
		{
			get { return (int)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		/// <summary>
		/// MaxValue is tested first, so if MinValue is above MaxValue, a value over MaxValue ends
		/// up at MaxValue. A null limit leaves that side open. Example: with MaxValue 10, setting
		/// 12 gives 10.
		/// </summary>
		private static object CoerceValue(DependencyObject d, object value)
		{
			var frs = d as NumericUpDownPopup;
			if (frs != null)
			{
				if (frs.MaxValue.HasValue && (int)value > frs.MaxValue.GetValueOrDefault() && frs.MaxValue.HasValue)
				{
					return frs.MaxValue;
				}
				if (frs.MinValue.HasValue && (int)value < frs.MinValue.GetValueOrDefault() && frs.MinValue.HasValue)
				{
					return frs.MinValue.Value;
				}
			}
			return value;
		}

		public int? MaxValue
		{
			get { return (int?)GetValue(MaxValueProperty); }
			set { SetValue(MaxValueProperty, value); }
		}

		/// <summary>
		/// Lowering MaxValue to 5 while Value is 8 sets Value to 5. Clearing it to null leaves
		/// Value unchanged.
		/// </summary>
		private static void OnMaxValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var frs = sender as NumericUpDownPopup;
			if (frs != null)
			{
				if (e.NewValue != null && frs.Value > (int)e.NewValue)
					frs.Value = (int)e.NewValue;
			}
		}

		public int? MinValue
		{
			get { return (int?)GetValue(MinValueProperty); }
			set { SetValue(MinValueProperty, value); }
		}

		/// <summary>
		/// Raising MinValue to 4 while Value is 2 sets Value to 4.
		/// </summary>
		private static void OnMinValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var frs = sender as NumericUpDownPopup;
			if (frs != null)
			{
				if (e.NewValue != null && frs.Value < (int)e.NewValue)
					frs.Value = (int)e.NewValue;
			}
		}

		public int Increment
		{
			get { return (int)GetValue(IncrementProperty); }
			set { SetValue(IncrementProperty, value); }
		}


	}
}
