using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using ClientServer;
using WinClient.Core;

namespace Pages.OnlineXamlResult
{
    /// <summary>
    /// Ответ онлайн-проверки в виде "text=сообщение;xml=&lt;invoices&gt;...&lt;/invoices&gt;", где
    /// &lt;invoices account="..."&gt; содержит счета &lt;invoice id="..." name="..." sum="..."/&gt;
    /// и сведения &lt;info name="..." value="..."/&gt;. Каждый счет - флажок в сетке платежа;
    /// сумма отмеченных счетов - к зачислению, с комиссией - с клиента.
    /// </summary>
    public class OnlineResultXamlBuilderSollaTroWinClient : IOnlineResultXamlBuilder
    {
        private readonly Grid grid;
        private readonly Label fromClient;
        private readonly Label toAmount;
        private readonly Label commission;
        private readonly string serviceId;
        private readonly FontFamily font;
        private readonly XElement root;
        private readonly List<XElement> invoices = new List<XElement>();
        private readonly List<CheckBox> boxes = new List<CheckBox>();

        public OnlineResultXamlBuilderSollaTroWinClient(Grid grid, Label fromClient, Label toAmount, Label commission,
            string text, string serviceId, string font)
        {
            this.grid = grid;
            this.fromClient = fromClient;
            this.toAmount = toAmount;
            this.commission = commission;
            this.serviceId = serviceId;
            this.font = new FontFamily(font);
            AdditionalInfo = new Dictionary<string, string>();

            try
            {
                int start = text.IndexOf("xml=", StringComparison.Ordinal);
                if (start == -1)
                {
                    ParseError = true;
                    return;
                }
                string xml = text.Substring(start + 4).Trim().TrimEnd(';');
                root = XElement.Parse(xml);
                invoices.AddRange(root.Elements("invoice"));
                foreach (XElement info in root.Elements("info"))
                    AdditionalInfo[(string)info.Attribute("name") ?? string.Empty] = (string)info.Attribute("value") ?? string.Empty;
                foreach (XElement invoice in invoices)
                    GetSum(invoice);
                ParseError = invoices.Count == 0;
            }
            catch
            {
                ParseError = true;
            }
        }

        public bool ParseError { get; private set; }

        public IDictionary<string, string> AdditionalInfo { get; private set; }

        public string TotalAccount { get; private set; }

        public decimal TotalSum { get; private set; }

        public void PrepareOnlineResult()
        {
            if (ParseError)
                return;

            foreach (XElement invoice in invoices)
            {
                var box = new CheckBox
                {
                    Content = string.Format("{0}: {1:0.00}", (string)invoice.Attribute("name"), GetSum(invoice)),
                    IsChecked = true,
                    FontFamily = font,
                    Margin = new Thickness(4),
                    VerticalAlignment = VerticalAlignment.Center
                };
                box.Checked += (s, e) => Recalculate();
                box.Unchecked += (s, e) => Recalculate();
                boxes.Add(box);

                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Grid.SetRow(box, grid.RowDefinitions.Count - 1);
                Grid.SetColumnSpan(box, Math.Max(1, grid.ColumnDefinitions.Count));
                grid.Children.Add(box);
            }
            Recalculate();
        }

        /// <summary>
        /// Сумма и строка отмеченных счетов; суммы на странице пересчитываются с комиссией.
        /// </summary>
        private void Recalculate()
        {
            var chosen = invoices.Where((x, i) => i >= boxes.Count || boxes[i].IsChecked == true).ToList();
            TotalSum = chosen.Sum(x => GetSum(x));
            TotalAccount = new XElement(root.Name, root.Attributes(), chosen).ToString(SaveOptions.DisableFormatting);

            decimal from = TotalSum > 0
                ? CommissionFactory.GetInstance().Get_Amount_From(TotalSum, serviceId, DateTime.Now)
                : 0;
            toAmount.Content = TotalSum.ToString("0.00");
            fromClient.Content = from.ToString("0.00");
            commission.Content = (from - TotalSum).ToString("0.00");
        }

        private static decimal GetSum(XElement invoice)
        {
            string sum = (string)invoice.Attribute("sum");
            decimal value;
            if (decimal.TryParse(sum, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                return value;
            return DecimalParser.Parse(sum);
        }
    }
}
