namespace windows
{
  using System;
  using System.Windows;
  using System.Windows.Input;

  using pelranix;


  /// <summary>
  /// Логика взаимодействия для PrinterSettingsWindow.xaml
  /// </summary>
  public partial class PrinterSettingsWindow: Window
  {
    /// <summary>
    /// Holds the caller's settings object; the accept handler writes into it directly, so changes
    /// show up in the caller's object with no copy.
    /// </summary>
    private ClientSettings cs { get; set; }

    /// <summary>
    /// Working value that the +/- buttons change; only the accept handler copies it to the
    /// settings.
    /// </summary>
    private int LeftMargin { get; set; }

    private int PrintEmptyLine { get; set; }

    private int RetractorTime { get; set; }

    /// <summary>
    /// Конструктор для создания окна с событиями
    /// </summary>
    /// <param name="cs">Ссылка на настойки клиента</param>
    public PrinterSettingsWindow(ClientSettings cs)
    {
      this.InitializeComponent();

      this.ShortCheckCB.IsChecked = cs.ShortCheck;
      this.HalfCutPrinter.IsChecked = cs.HalfCutPrinter;
      this.LongCheckPrinter.IsChecked = cs.LongCheck;
			this.chRetractor.IsChecked = cs.UseRetractor;

	    // A stored -1 is shown as "0", but the field keeps -1 until a button is pressed, so
	    // accepting unchanged writes -1 back.
	    if (cs.LeftMarginPaper != -1)
	    {
		    this.tbLeftMargin.Text = cs.LeftMarginPaper.ToString();
	    }
	    else
	    {
		    this.tbLeftMargin.Text = "0";
	    }

			this.tbRetractTime.Text = cs.RetractorTime.ToString();

			this.tbPrintEmptyLine.Text = cs.PrintEmptyLine.ToString();

      // The working values are read from the settings, not parsed from the text boxes, so text the
      // user typed by hand is ignored.
      this.cs = cs;
      this.LeftMargin = cs.LeftMarginPaper;
      this.PrintEmptyLine = cs.PrintEmptyLine;
	    this.RetractorTime = cs.RetractorTime;
    }

    /// <summary>
    /// Обработчик события нажатия на кнопке "ЗАКРЫТЬ"
    /// </summary>
    /// <param name="sender">Объект,инициавировавший событие</param>
    /// <param name="e">Аргумент</param>
    private void ButttonClose_Click(object sender, RoutedEventArgs e)
    {
      // Закрытие окна
      this.Close();
    }

    /// <summary>
    /// Обработчик события нажатия на кнопке "ПРИНЯТЬ"
    /// </summary>
    /// <param name="sender">Объект,инициавировавший событие</param>
    /// <param name="e">Аргумент</param>
    private void ButttonOk_Click(object sender, RoutedEventArgs e)
    {
      // If any assignment throws, the ones before it have already been written to the settings;
      // the window closes either way.
      try
      {
        // IsChecked is a nullable bool; Value would throw on null, but these checkboxes are not
        // three-state.
        this.cs.ShortCheck = this.ShortCheckCB.IsChecked.Value;
        this.cs.HalfCutPrinter = this.HalfCutPrinter.IsChecked.Value;
        this.cs.LongCheck = this.LongCheckPrinter.IsChecked.Value;
        this.cs.LeftMarginPaper = this.LeftMargin;
        this.cs.PrintEmptyLine = this.PrintEmptyLine;
	      this.cs.UseRetractor = this.chRetractor.IsChecked.Value;
	      this.cs.RetractorTime = this.RetractorTime;
      }
      catch (Exception ex)
      {
        Logs.AddToProgrammerLog("Не удалось сохранить параметры принтера");
        Logs.AddToExceptionLog(ex);
      }
      finally
      {
        // Закрытие окна
        this.Close();
      }
    }

    /// <summary>
    /// Обработчик события нажатия на кнопке "БОЛЬШЕ" для левого отступа
    /// </summary>
    /// <param name="sender">Объект,инициавировавший событие</param>
    /// <param name="e">Аргумент</param>
    private void Button_More_Click(object sender, MouseButtonEventArgs e)
    {
      var leftMargin = 0;

      if (int.TryParse(this.tbLeftMargin.Text, out leftMargin))
      {
        // The limit is checked on the working value but the new value comes from the text box.
        // With text "40" and a working value of 5, one press gives 41.
        if (this.LeftMargin < 30)
        {
          this.tbLeftMargin.Text = (this.LeftMargin = ++leftMargin).ToString();
        }
      }
    }

    /// <summary>
    /// Обработчик события нажатия на кнопке "МЕНЬШЕ" для левого отступа
    /// </summary>
    /// <param name="sender">Объект,инициавировавший событие</param>
    /// <param name="e">Аргумент</param>
    private void Button_Less_Click(object sender, MouseButtonEventArgs e)
    {
      var leftMargin = 0;

      if (int.TryParse(this.tbLeftMargin.Text, out leftMargin))
      {
        // Lower bound 0. From a stored -1 this button does nothing, because the working value is
        // not above 0.
        if (this.LeftMargin > 0)
        {
          this.tbLeftMargin.Text = (this.LeftMargin = --leftMargin).ToString();
        }
      }
    }

    /// <summary>
    /// Обработчик события нажатия на кнопке "МЕНЬШЕ" для количества пустых строк в печати
    /// </summary>
    /// <param name="sender">Объект,инициавировавший событие</param>
    /// <param name="e">Аргумент</param>
    private void Button_Less_EmptyLine_Click(object sender, MouseButtonEventArgs e)
    {
      var printEmptyLine = 0;

      if (int.TryParse(this.tbPrintEmptyLine.Text, out printEmptyLine))
      {
        // Range is 0 to 30, using the same working-value check as the left margin buttons.
        if (this.PrintEmptyLine > 0)
        {
          this.tbPrintEmptyLine.Text = (this.PrintEmptyLine = --printEmptyLine).ToString();
        }
      }
    }

    /// <summary>
    /// Обработчик события нажатия на кнопке "БОЛЬШЕ" для количества пустых строк в печати
    /// </summary>
    /// <param name="sender">Объект,инициавировавший событие</param>
    /// <param name="e">Аргумент</param>
    private void Button_More_EmptyLine_Click(object sender, MouseButtonEventArgs e)
    {
      var printEmptyLine = 0;

      if (int.TryParse(this.tbPrintEmptyLine.Text, out printEmptyLine))
      {
        if (this.PrintEmptyLine < 30)
        {
          this.tbPrintEmptyLine.Text = (this.PrintEmptyLine = ++printEmptyLine).ToString();
        }
      }
    }

		private void btnRetractTimeMinus_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			var retractorTime = 0;

			if (int.TryParse(this.tbRetractTime.Text, out retractorTime))
			{
				// Retract time never drops below 8 by these buttons; for example 9 goes to 8, and
				// at 8 the press is ignored.
				if (this.RetractorTime > 8)
				{
					this.tbRetractTime.Text = (this.RetractorTime = --retractorTime).ToString();
				}
			}
		}

		private void btnRetractTimePlus_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			var retractorTime = 0;

			if (int.TryParse(this.tbRetractTime.Text, out retractorTime))
			{
				// Upper bound 30, so the buttons keep the retract time within 8 to 30.
				if (this.RetractorTime < 30)
				{
					this.tbRetractTime.Text = (this.RetractorTime = ++retractorTime).ToString();
				}
			}
		}
  }
}
