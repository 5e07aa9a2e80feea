/*
 * Holds two static string-to-string lookup tables shared across the partial MultiFormFactory
 * class.
 */
namespace WinClient.Helpers
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using WinClient.UI.PaymentWindows.MultiForm;

    public static partial class MultiFormFactory
    {
        /// <summary>
        /// Starts null until assigned.
        /// </summary>
        private static Dictionary<string, string> m_DocumentTypes;

        /// <summary>
        /// Also null until assigned.
        /// </summary>
        private static Dictionary<string, string> m_RapidaDocTypes;
    }
}
