/*
 * Shows the given commission lines in one text block, and its button closes the window. A null
 * collection leaves the text empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WinClient.UI.Controls;
using pelranix;
using System.Windows.Markup;



namespace WinClient.UI
{
    public partial class CommissionInfoWindow
    {

        public CommissionInfoWindow(IEnumerable<string> lines)
        {
            this.InitializeComponent();

            if (lines == null)
                return;

            // Each line is followed by Environment.NewLine, so the text always ends with a
            // newline.
            foreach (string lien in lines)
                commissionInfo.Text += lien + Environment.NewLine;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }



    }
}
