/*
 * Prints a text string across as many pages as it needs. Print stores the text, sets the margins
 * and the printer name, and starts the job. PdPrintPage then draws one page per event and trims
 * off the part that fit.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace WinClient.Core
{
    public class Printer
    {
        private readonly PrintDocument _pd;
        private string _stringtoprint;
        private readonly Font _fonttoprint;

        public Printer()
        {
            _pd = new PrintDocument();
            _stringtoprint = "";
            _fonttoprint = new Font("Arial", 8);
        }

        public string PrinterName { get; set; }

        public void Print(string text)
        {
            _stringtoprint = text;
            _pd.PrintController = new StandardPrintController();
            _pd.DefaultPageSettings.Margins.Left = 10;
            _pd.DefaultPageSettings.Margins.Right = 10;
            _pd.DefaultPageSettings.Margins.Top = 10;
            // Detaching first keeps repeated Print calls from attaching the handler twice.
            _pd.PrintPage -= PdPrintPage;
            _pd.PrintPage += PdPrintPage;
            _pd.PrinterSettings.PrinterName = PrinterName;
            _pd.Print();
        }

        private void PdPrintPage(object sender, PrintPageEventArgs e)
        {
            int charactersOnPage;
            int linesPerPage;

            e.Graphics.MeasureString(_stringtoprint, _fonttoprint, e.MarginBounds.Size, StringFormat.GenericTypographic,
                                     out charactersOnPage, out linesPerPage);
            e.Graphics.DrawString(_stringtoprint, _fonttoprint, Brushes.Black, e.MarginBounds,
                                  StringFormat.GenericTypographic);

            // MeasureString gives the number of characters that fit the margin box. Dropping them
            // leaves the rest for the next page, until the string is empty.
            _stringtoprint = _stringtoprint.Substring(charactersOnPage);
            e.HasMorePages = _stringtoprint.Length > 0;
        }
    }
}
