using System;
using System.Collections.Generic;
using System.Windows.Controls;
using DTO = Integrator;
namespace Integrator
{
    public static partial class MultiFormFactoryKZ
    {
        /// <summary>
        /// Cache of multi-part form models keyed by number; static, so one instance serves the
        /// whole process.
        /// </summary>
        private static IDictionary<long, MultiForm.Model.MultiForm> Dictionary { get; set; }
        private static IDictionary<long, String> months;
        /// <summary>
        /// Month number strings, keyed like months.
        /// </summary>
        private static IDictionary<long, String> monthsNumbers;
    }
}
