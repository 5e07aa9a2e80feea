using System.Collections.Generic;
using System.Windows;

namespace Integrator
{
    public static partial class MultiFormFactory
    {
        /// <summary>
        /// Map of document type names, shared by every caller of the factory.
        /// </summary>
        private static Dictionary<string, string> m_DocumentTypes;

        /// <summary>
        /// Registry of multi-part forms keyed by numeric id.
        /// </summary>
        private static IDictionary<long, MultiForm.Model.MultiForm> Dictionary { get; set; }
    }
}
