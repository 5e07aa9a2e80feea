using System;
using System.Linq;
using System.Text;

namespace ClientServer
{
    /// <summary>
    /// Service-id lookup for providers whose online check returns an invoice (a list of charges
    /// to choose from and pay), and for providers whose invoice lets the client choose the items.
    /// The lists are empty until the ids are known, like Change's Russian list.
    /// </summary>
    public static class Invoice
    {
        private static readonly string[] invoiceProviders = new string[0];
        private static readonly string[] choiceProviders = new string[0];

        public static bool IsInvoiceProvider(string serviceId)
        {
            return invoiceProviders.Contains(serviceId);
        }

        public static bool IsChoiceProvider(string serviceId)
        {
            return choiceProviders.Contains(serviceId);
        }
    }

    /// <summary>
    /// An invoice answer of the online check comes packed: base64 of the deflated UTF-8 text.
    /// </summary>
    public static class InvoiceCompressor
    {
        public static string DecompressString(string compressed)
        {
            return Encoding.UTF8.GetString(CompressWrapper.DeCompress(Convert.FromBase64String(compressed)));
        }
    }
}
