/*
 * Maps numeric ids to type names in the form "Namespace.Type, AssemblyName", a form Type.GetType
 * accepts. The assembly part is the manifest module file name cut at its first dot, so a module
 * named X.exe gives "X".
 */
using System;
using System.Collections.Generic;

namespace WinClient.Helpers
{
    /// <summary>
    /// Routes is built once when the class is first used; ids that are not listed have no entry.
    /// </summary>
    public class RoutesHelper
    {
        /// <summary>
        /// Словарь для обработки страниц и окон
        /// </summary>
        public static readonly Dictionary<long, String> Routes =
            new Dictionary<long, String>
                {
                    {4099, typeof (UI.PaymentWindows.Gibdd).ToString() + ", " + typeof (UI.PaymentWindows.Gibdd).Assembly.ManifestModule.Name.Split('.')[0]},
                    {5033, typeof (UI.PaymentWindows.Visa).ToString() + ", " + typeof (UI.PaymentWindows.Visa).Assembly.ManifestModule.Name.Split('.')[0]},
                    {5999, typeof (UI.PaymentWindows.LorraRel).ToString() + ", " + typeof (UI.PaymentWindows.LorraRel).Assembly.ManifestModule.Name.Split('.')[0]},
                    {-9999, typeof (UI.PaymentWindows.Products).ToString() + ", " + typeof (UI.PaymentWindows.Products).Assembly.ManifestModule.Name.Split('.')[0]}
                };
    }

}
