/*
 * Shows one payment's details in a document table and lets the user edit and save its comment. The
 * constructor only stores the payment. PrepareView must be called before the window is shown: it
 * fills the text blocks, looks up the provider and inserts the account-number rows. Save_Click
 * writes the edited comment onto the same payment object and persists it through the payment base.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WinClient.DataLayer;
using WinClient.Core;
using WinClient.Helpers;
using WinClient.UI.Helpers;
using Color = System.Windows.Media.Color;

namespace WinClient.UI
{
    /// <summary>
    /// Логика взаимодействия для PaymentInfoWindow.xaml
    /// </summary>
    public partial class PaymentInfoWindow : Window
    {
        /// <summary>
        /// Shared by PrepareView, which reads it for display, and Save_Click, which changes its
        /// Comment before saving.
        /// </summary>
        private PaymentDto Payment { get; set; }

        public PaymentInfoWindow(PaymentDto model)
        {
            InitializeComponent();
            Payment = model;
        }

        /// <summary>
        /// Each call appends inlines and inserts rows again, so it is meant to run once per window.
        /// </summary>
        public void PrepareView()
        {
            var proxy = UIDataLayerManagerFactory.GetInstance();
            // Amounts use ru-RU grouping and a comma decimal separator, so 1234.5 is shown with a
            // space before "234" and ends in ",50".
            var ruCulture = new System.Globalization.CultureInfo("ru-RU");

            dtTb.Inlines.Add(Payment.ReceiptDateTime.ToShortDateString() + " " + Payment.ReceiptDateTime.ToShortTimeString());
            ntTb.Inlines.Add(Payment.TransactionNumber.ToString());
            rnTb.Inlines.Add(Payment.ReceiptNumber.ToString());
            var provider = proxy.GetProviderByServiceId(Payment.ServiceID);
            // A service id with no provider leaves the provider cell blank instead of throwing.
            prTb.Inlines.Add(provider != null ? provider.Label : string.Empty);
            stTb.Inlines.Add(PaymentHelper.AllStatuses[Payment.Status]);
            frTb.Inlines.Add(Payment.AmountFrom.ToString("#,##0.00", ruCulture));
            toTb.Inlines.Add(Payment.AmountTo.ToString("#,##0.00", ruCulture));
            // State and result code are read only for sent payments, and both show a dash for
            // every other status.
            if (Payment.Status == PaymentStatus.Sended)
            {
                stateTb.Inlines.Add(Payment.State.Name);
                rcTb.Inlines.Add(Payment.State.ResultCodeName);
            }
            else
            {
                rcTb.Inlines.Add("-");
                stateTb.Inlines.Add("-");
            }

            Dictionary<string, string> parsedAccountNumber;
            // When the account number parses, each key gets its own row with a bold label.
            // Otherwise a single generic row shows the raw account number.
            if (TextHelper.TryParseAccountNumber(Payment.ServiceID, Payment.AccountNumber, out parsedAccountNumber))
            {
                // Inserted rows start at position 5 of rowGroup, after the first five rows. Two
                // parsed keys land at positions 5 and 6 in dictionary enumeration order.
                int index = 5;
                foreach (var key in parsedAccountNumber.Keys)
                {
                    var additionalField = new TableRow();
                    additionalField.Cells.Add(new TableCell(new Paragraph(new Bold(new Run(key + ":")))));
                    additionalField.Cells.Add(new TableCell(new Paragraph(new Run(parsedAccountNumber[key]))));
                    rowGroup.Rows.Insert(index, additionalField);
                    index++;
                }
            }
            else
            {
                var acField = new TableRow();
                acField.Cells.Add(new TableCell(new Paragraph(new Bold(new Run("Телефон / Счет:")))));
                acField.Cells.Add(new TableCell(new Paragraph(new Run(Payment.AccountNumber))));
                rowGroup.Rows.Insert(5, acField);
            }
            commentTB.Text = Payment.Comment;

        }
        
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            var payBase = PaymentBaseFactory.GetInstance();
            // The comment is copied onto the same payment object that was passed in, so the
            // caller's instance changes even before Update runs.
            Payment.Comment = this.commentTB.Text;
            payBase.Update(Payment);

            this.Close();
        }
    }
}
