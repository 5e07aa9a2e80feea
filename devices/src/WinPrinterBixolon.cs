using System;
using System.Drawing;
using System.Drawing.Printing;
using ClientServer;

namespace devices
{
    /// <summary>
    ///   Обертка для принтера  Bixolon RP58U в Windows
    /// </summary>
    public class WinPrinterBixolon : IPrinter
    {
        #region Fields

        private PrintDocument pd;

        /// <summary>
        ///   Строка для печати
        /// </summary>
        private string stringtoprint;

        /// <summary>
        ///   Шрифт для печати
        /// </summary>
        private Font fonttoprint; 

        #endregion
        #region ICash methods integration


        /// <summary>
        /// Событие возникающее при смене состояния принтера
        /// </summary>
        public event PrinterEventHandler _OnChangePrinterStatus;

        public WinPrinterBixolon(Country country)
        {
            pd = new PrintDocument();
            stringtoprint = "";

            // Kir gets a 9 pt font; Kaz and every other country get 8 pt.
            if (country == Country.Kir)
                fonttoprint = new Font("Arial", 9);
            else if (country == Country.Kaz)
                fonttoprint = new Font("Arial", 8);
            else fonttoprint = new Font("Arial", 8);
        }
        #endregion

        #region Implementation of IMyPrinter

        public string PrinterName { get; set; }

        /// <summary>
        /// The text is stored in a field because pd_PrintPage consumes it page by page; PrinterName
        /// must be set first or the document goes to whatever name it holds.
        /// </summary>
        public void Print(string text)
        {
            stringtoprint = text;
            // StandardPrintController prints without showing the page-progress dialog.
            pd.PrintController = new StandardPrintController();
            pd.DefaultPageSettings.Margins.Left = 10;
            pd.DefaultPageSettings.Margins.Right = 10;
            pd.DefaultPageSettings.Margins.Top = 10;

            // Removing before adding keeps exactly one handler attached, so repeated Print calls
            // do not draw each page several times.
            pd.PrintPage -= new PrintPageEventHandler(pd_PrintPage);
            pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
            pd.PrinterSettings.PrinterName = PrinterName;
            pd.Print();
        }

        /// <summary>
        /// Called once per page by PrintDocument; stringtoprint holds the unprinted remainder, so
        /// each call measures what fits, draws it, then drops those characters from the front.
        /// </summary>
        private void pd_PrintPage(Object sender, PrintPageEventArgs e)
        {

            // The total count of characters
            int charactersOnPage = 0;
            int linesPerPage = 0;

            int leftMargin = e.MarginBounds.Left;
            int topMargin = e.MarginBounds.Top;

            // Calculate the number of characters that fit on the page.
            e.Graphics.MeasureString(stringtoprint, fonttoprint, e.MarginBounds.Size, StringFormat.GenericTypographic, out charactersOnPage, out linesPerPage);

            // Draw the text
            e.Graphics.DrawString(stringtoprint, fonttoprint, Brushes.Black, e.MarginBounds, StringFormat.GenericTypographic);

            // Delete the printed characters of the text
            // that remains for the next page.
            stringtoprint = stringtoprint.Substring(charactersOnPage);

            // Decides, if other pages are needed
            e.HasMorePages = (stringtoprint.Length > 0);
        }

        #region OnChangePrinterStatus event
        public PrinterEventHandler OnChangePrinterStatus
        {
            get { return _OnChangePrinterStatus; }
            set { _OnChangePrinterStatus = value; }
        }
        #endregion

        #endregion
    }
}
