namespace WinClient.Helpers
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using NetPosLoyalty;
    using NetPosLoyalty.NetService;
    using ClientServer.Generic;
    using System.Windows.Markup;
    using WinClient.UI.PaymentWindows.MultiForm;

    public static partial class MultiFormFactory
    {
        /// <summary>
        /// Registry of multi-field payment form models keyed by number; static, so one set is
        /// shared by every payment screen in the process.
        /// </summary>
        static private IDictionary<long, MultiFormModel> Dictionary { get; set; }

        private static Dictionary<string, string> m_CountryDictionary;
        
        private static Dictionary<string, string> m_DocumentTypes;

        /// <summary>
        /// Document types for the Rapida payment service, kept apart from the general identity
        /// document types.
        /// </summary>
        private static Dictionary<string, string> m_RapidaDocTypes;
    }
}
