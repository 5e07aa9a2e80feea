/*
 * Defines the identifiers for the navigation bar's buttons and the handler signature for their
 * clicks.
 */
using System.Windows;
using System.Windows.Controls;
namespace UI
{
    public enum EnumNavigationButtonNorteRia
    {
        Back, 
        Next,
        Menu,
        Pay,
        BackCenter, 
        PayNow,
        PayAfter,
        SelectProvider,
        FindProvider,
        PrintCheckDuplicate,
        FiscalCheckPreview,
        LegalSupportPay,
        AccreditationInfo,
        AccreditationSend
    }

    /// <summary>
    /// Click handlers receive the sending control and a NavigationEventsArgs value.
    /// </summary>
    public delegate void NavigationClick(object sender, NavigationEventsArgs args);
}
