/*
 * Prints text through the Windows print system using System.Drawing. Print stores the text and
 * prints one page to the default printer, drawing the text with a fixed font at a fixed offset
 * from the top-left corner.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
    
namespace devices
{
    public class WinPriterEpson:IPrinter
    {
        public  string PrinterName { get;  set; }
        private PrintDocument pd;
        private string stringtoprint;
        private Font fonttoprint;
        public WinPriterEpson()
        {
        
            pd = new PrintDocument();
            stringtoprint = "";
            fonttoprint = new Font("Arial", 8);

        }         
        public void Print(string text)
        {
            stringtoprint=text;
            // StandardPrintController prints without showing a progress dialog.
            pd.PrintController = new StandardPrintController();
            // Records the printer name from the document's current settings, which is the default
            // printer unless changed elsewhere.
            PrinterName=Convert.ToString(pd.PrinterSettings.PrinterName);

            // Removing the handler before adding it keeps exactly one subscription, so repeated
            // Print calls do not draw the page more than once.
            pd.PrintPage -= new PrintPageEventHandler(pd_PrintPage);
            pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
            pd.Print();
        }

        /// <summary>
        /// Draws all the text in one call at (10, 10) in Arial 8. HasMorePages is left false, so
        /// text that does not fit is cut off at the page edge.
        /// </summary>
        void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            var tf = new Font("Arial", 8);

            e.Graphics.DrawString(stringtoprint, tf, System.Drawing.Brushes.Black, 10, 10);
        }

        public event PrinterEventHandler _OnChangePrinterStatus;

        public PrinterEventHandler OnChangePrinterStatus
        {
            get
            {
                return _OnChangePrinterStatus;
            }
            set
            {
                _OnChangePrinterStatus = value;
            }
        }
    }
    
}
