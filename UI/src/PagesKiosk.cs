/*
 * Lists the kiosk page types and declares handler signatures for returning from authorization to a
 * page and for keyboard key presses.
 */
using System;
using System.Windows.Controls;

namespace UI
{
    public enum EnumPageType { None, Index,  Main,  Enter_Number,Validate_Confirm, 
        Enter_Summ, Payment_Accept,  Payment_Accept_EmailCheck,  Pages, FindProviderPages,
        PrintCheckDuplicate, OnLineAuth, Offer, Commission, NotEnable, Instruction, FiscalCheckOnline
       , FiscalCheckPreview, LegalSupportPay, AccreditationInfo, AccreditationSend, Index_New}
     
    /// <summary>
    /// The handler gets the sender and an EnumPageType value to navigate by.
    /// </summary>
    public delegate void NavigateFromAuth(object sender, EnumPageType prev_page_type);
    /// <summary>
    /// The key arrives as a string, matching what keyboard controls send.
    /// </summary>
    public delegate void KeyboardClick(object sender, String key);
}
