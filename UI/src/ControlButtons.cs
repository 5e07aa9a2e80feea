/*
 * Declares stateless marker types for on-screen actions. Subclasses of NavigationButton stand for
 * steps in a payment flow, and subclasses of ControlButton stand for menu entries, each grouped
 * under a per-family base. No marker holds data except the two LegalSupportPay types, which carry
 * one flag fixed at construction. Other code creates an instance, stores it on a UI element, then
 * reads it back and branches on its runtime type. ZKNavigationPanel does this with the Tag of its
 * three Borders and raises its event only for NavigationButton instances. ControlButton derives
 * directly from object, so a ControlButton instance never passes that check.
 */
namespace UI
{
    /// <summary>
    /// Base for the VELRELIN navigation markers. The subclasses carry no state; the panel puts an
    /// instance in a button's Tag, and the host tells the chosen action apart by its runtime type.
    /// </summary>
    public abstract class VELRELINNavigationButton : NavigationButton
    {
        /// <summary>
        /// The constructor is protected, so only subclasses can create an instance. A type test
        /// against VELRELINNavigationButton is true for every marker derived from it, so a host
        /// that tests this base before the concrete types will match all of them at that first
        /// test.
        /// </summary>
        protected VELRELINNavigationButton()
        {
        }
    }

    /// <summary>
    /// Marker for stepping back one screen in the VELRELIN flow.
    /// </summary>
    public class VELRELINNavigationButton_Back : VELRELINNavigationButton
    {
        /// <summary>
        /// ZKNavigationPanel.PrepareView puts this marker on its left button for Enter_Number,
        /// Validate_Confirm, Pages, FindProviderPages, OnLineAuth, Offer and NotEnable. It puts it
        /// on the centre button for the Commission page.
        /// </summary>
        public VELRELINNavigationButton_Back()
            : base()
        {
        }
    }

    public class VELRELINNavigationButton_Next : VELRELINNavigationButton
    {
        /// <summary>
        /// PrepareView puts this marker on the right button for Enter_Number, Validate_Confirm,
        /// Pages, FindProviderPages and OnLineAuth. On every one of these except Validate_Confirm,
        /// the same call also hides that button.
        /// </summary>
        public VELRELINNavigationButton_Next()
            : base()
        {
        }
    }

    public class VELRELINNavigationButton_Menu : VELRELINNavigationButton
    {
        /// <summary>
        /// The panel's centre button carries this marker on every page PrepareView accepts except
        /// Commission.
        /// </summary>
        public VELRELINNavigationButton_Menu()
            : base()
        {
        }


    }

    public class VELRELINNavigationButton_Pay : VELRELINNavigationButton
    {
        /// <summary>
        /// PrepareView puts this marker on the right button for Enter_Summ and Offer. Both of those
        /// pages hide that button in the same call.
        /// </summary>
        public VELRELINNavigationButton_Pay()
            : base()
        {
        }
    }
    public class VELRELINNavigationButton_BackCenter : VELRELINNavigationButton
    {
        /// <summary>
        /// Leaving out ': base()' changes nothing here. C# calls the parameterless base constructor
        /// implicitly, exactly as the markers that spell it out do.
        /// </summary>
        public VELRELINNavigationButton_BackCenter()
        {
        }
    }

    public class VELRELINNavigationButton_PayNow : VELRELINNavigationButton
    {
        public VELRELINNavigationButton_PayNow()
        {
        }
    }

    public class VELRELINNavigationButton_PayAfter : VELRELINNavigationButton
    {
        public VELRELINNavigationButton_PayAfter()
        {
        }
    }

    public class VELRELINNavigationButton_SelectProvider : VELRELINNavigationButton
    {
        public VELRELINNavigationButton_SelectProvider()
        {
        }
    }
    public class VELRELINNavigationButton_FindProvider : VELRELINNavigationButton
    {
        /// <summary>
        /// PrepareView puts this marker on the right button of the Main page, next to
        /// PrintCheckDuplicate on the left.
        /// </summary>
        public VELRELINNavigationButton_FindProvider()
        {
        }
    }

    public class VELRELINNavigationButton_PrintCheckDuplicate : VELRELINNavigationButton
    {
        /// <summary>
        /// This marker goes on the left button of the Main page. It is separate from the
        /// PrintCheckDuplicate page type: on that page PrepareView hides the left button and sets
        /// only the centre one, to Menu.
        /// </summary>
        public VELRELINNavigationButton_PrintCheckDuplicate()
        {
        }
    }

    public class VELRELINNavigationButton_Commission : VELRELINNavigationButton
    {
        /// <summary>
        /// PrepareView puts this marker on the left button for Enter_Summ. The Commission page
        /// itself tags its centre button with Back instead.
        /// </summary>
        public VELRELINNavigationButton_Commission()
            : base()
        {
        }
    }
    public class VELRELINNavigationButton_PayMoneyTransfer : VELRELINNavigationButton
    {
        public VELRELINNavigationButton_PayMoneyTransfer()
        {
        }
    }
    public class VELRELINNavigationButton_FiscalCheckPreview : VELRELINNavigationButton
    {
        public VELRELINNavigationButton_FiscalCheckPreview()
        {
        }
    }
    public class VELRELINNavigationButton_HandleMobileProviderChoise : VELRELINNavigationButton
    {
        public VELRELINNavigationButton_HandleMobileProviderChoise()
        {

        }
    }
    public class VELRELINNavigationButton_AccredatationBack : VELRELINNavigationButton
    {
        public VELRELINNavigationButton_AccredatationBack()
        {
        }
    }

    public class VELRELINNavigationButton_AccredatationSend : VELRELINNavigationButton
    {
        public VELRELINNavigationButton_AccredatationSend()
        {
        }
    }
    public class VELRELINNavigationButton_LegalSupportPay : VELRELINNavigationButton
    {
        /// <summary>
        /// There is no parameterless constructor, so code that builds markers through a generic
        /// new() constraint cannot create this type. The flag has to be supplied here and is never
        /// assigned anywhere else.
        /// </summary>
        public VELRELINNavigationButton_LegalSupportPay(bool needFiscalCheck)
        {
            this.NeedFiscalCheck = needFiscalCheck;
        }
        /// <summary>
        /// The setter is private, so a host that matches this type reads back the value given at
        /// construction from the same instance.
        /// </summary>
        public bool NeedFiscalCheck { get; private set; }

    }

    /// <summary>
    /// Base for the Plat navigation markers. It mirrors the VELRELIN set, so a host can match on
    /// either family.
    /// </summary>
    public abstract class PlatNavigationButton : NavigationButton
    {
        /// <summary>
        /// Among the Plat markers declared here, the duplicate one is named CheckDuplicateProvider,
        /// whereas VELRELIN uses PrintCheckDuplicate. Code that handles both families has to match
        /// each family's own names.
        /// </summary>
        protected PlatNavigationButton()
        {
        }
    }

    public class PlatNavigationButton_Back : PlatNavigationButton
    {
        /// <summary>
        /// PlatNavigationButton_Back and VELRELINNavigationButton_Back are sibling types under
        /// NavigationButton, not related to each other. A test for one is false for the other.
        /// </summary>
        public PlatNavigationButton_Back()
            : base()
        {
        }
    }

    public class PlatNavigationButton_Next : PlatNavigationButton
    {
        public PlatNavigationButton_Next()
            : base()
        {
        }
    }

    public class PlatNavigationButton_Menu : PlatNavigationButton
    {
        public PlatNavigationButton_Menu()
            : base()
        {
        }


    }

    public class PlatNavigationButton_Pay : PlatNavigationButton
    {
        public PlatNavigationButton_Pay()
            : base()
        {
        }
    }
    public class PlatNavigationButton_BackCenter : PlatNavigationButton
    {
        public PlatNavigationButton_BackCenter()
        {
        }
    }

    public class PlatNavigationButton_PayNow : PlatNavigationButton
    {
        public PlatNavigationButton_PayNow()
        {
        }
    }

    public class PlatNavigationButton_PayAfter : PlatNavigationButton
    {
        public PlatNavigationButton_PayAfter()
        {
        }
    }

    public class PlatNavigationButton_SelectProvider : PlatNavigationButton
    {
        public PlatNavigationButton_SelectProvider()
        {
        }
    }
    public class PlatNavigationButton_FindProvider : PlatNavigationButton
    {
        public PlatNavigationButton_FindProvider()
        {
        }
    }
    public class PlatNavigationButton_CheckDuplicateProvider : PlatNavigationButton
    {
        /// <summary>
        /// The type name must be matched as written. It does not follow the VELRELIN
        /// PrintCheckDuplicate naming.
        /// </summary>
        public PlatNavigationButton_CheckDuplicateProvider()
        {
        }
    }
    public class PlatNavigationButton_FiscalCheckPreview : PlatNavigationButton
    {
        public PlatNavigationButton_FiscalCheckPreview()
        {
        }
    }

    public class PlatNavigationButton_HandleMobileProviderChoise : PlatNavigationButton
    {
        public PlatNavigationButton_HandleMobileProviderChoise()
        {
        }
    }

    /// <summary>
    /// Plat legal support pay marker. Its flag is set once, the same way as the VELRELIN variant.
    /// </summary>
    public class PlatNavigationButton_LegalSupportPay : PlatNavigationButton
    {
        public PlatNavigationButton_LegalSupportPay(bool needFiscalCheck)
        {
            this.NeedFiscalCheck = needFiscalCheck;
        }
        public bool NeedFiscalCheck { get; private set; }

    }

  public  abstract class ControlButton
    {
      /// <summary>
      /// ControlButton has no declared base class, so it derives from object. ZKNavigationPanel's
      /// NavigationButton check on a Border's Tag therefore skips any ControlButton stored there,
      /// without error.
      /// </summary>
      protected ControlButton()
      {
      }
    }
    /// <summary>
    /// Base for the NorteRia menu markers.
    /// </summary>
    public abstract class NorteRiaControlButton : ControlButton
    {
        /// <summary>
        /// NorteRia's base is abstract, unlike the other ControlButton family bases in this file,
        /// so only its concrete entries can be instantiated.
        /// </summary>
        protected NorteRiaControlButton():base()
        {
        }
    }

    /// <summary>
    /// NorteRia menu entry for mobile payments.
    /// </summary>
    public class NorteRiaControlButton_IndexMobile : NorteRiaControlButton
    {
        public NorteRiaControlButton_IndexMobile() : base()
        {
        }
    }

    public class NorteRiaControlButton_IndexServices : NorteRiaControlButton
    {
        public NorteRiaControlButton_IndexServices()
            : base()
        {
        }
    }

    public class NorteRiaControlButton_IndexEntertainment : NorteRiaControlButton
    {
        public NorteRiaControlButton_IndexEntertainment()
            : base()
        {
        }
    }

    public class NorteRiaControlButton_IndexOffer : NorteRiaControlButton
    {
        public NorteRiaControlButton_IndexOffer()
            : base()
        {
        }
    }
    /// <summary>
    /// NorteRia marker for the commission view.
    /// </summary>
    public class NorteRiaControlButton_Commission : NorteRiaControlButton
    {
        public NorteRiaControlButton_Commission()
            : base()
        {
        }
    }

    public class NorteRiaControlButton_IndexRent : NorteRiaControlButton
    {
        public NorteRiaControlButton_IndexRent()
            : base()
        {
        }
    }

    /// <summary>
    /// NorteRia provider search entry.
    /// </summary>
    public class NorteRiaControlButton_FindProvider : NorteRiaControlButton
    {
        public NorteRiaControlButton_FindProvider()
        {

        }

    }   public class NorteRiaControlButton_PrintCheckDuplicate : NorteRiaControlButton
    {
        /// <summary>
        /// NorteRia receipt duplicate entry.
        /// </summary>
        public NorteRiaControlButton_PrintCheckDuplicate()
        {

        }

    }
    
    /// <summary>
    /// Base for the VELRELIN menu markers. It is concrete, so a bare instance can also be created.
    /// </summary>
    public class VELRELINControlButton : ControlButton
    {
        /// <summary>
        /// A test for VELRELINControlButton is true both for a bare instance and for every VELRELIN
        /// entry derived from it. Code that tells them apart must test the concrete subclasses
        /// first.
        /// </summary>
        public VELRELINControlButton() : base()
        {
        }
    }
    public class VELRELINControlButton_IndexServices : VELRELINControlButton
    {
        public VELRELINControlButton_IndexServices()
            : base()
        {
        }
    }

    public class VELRELINControlButton_IndexBank : VELRELINControlButton
    {
        public VELRELINControlButton_IndexBank()
            : base()
        {
        }
    }

    public class VELRELINControlButton_IndexEntertainment : VELRELINControlButton
    {
        public VELRELINControlButton_IndexEntertainment()
            : base()
        {
        }
    }

    public class VELRELINControlButton_IndexOffer : VELRELINControlButton
    {
        public VELRELINControlButton_IndexOffer()
            : base()
        {
        }
    }
    public class VELRELINControlButton_Commission : VELRELINControlButton
    {
        public VELRELINControlButton_Commission()
            : base()
        {
        }
    }

    public class VELRELINControlButton_IndexRent : VELRELINControlButton
    {
        public VELRELINControlButton_IndexRent()
            : base()
        {
        }
    }

    /// <summary>
    /// VELRELIN menu entry; the name is kept as it stands.
    /// </summary>
    public class VELRELINControlButton_IndexBukmeker : VELRELINControlButton
    {
        public VELRELINControlButton_IndexBukmeker()
            : base()
        {
        }
    }

    public class VELRELINControlButton_IndexGame : VELRELINControlButton
    {
        public VELRELINControlButton_IndexGame()
            : base()
        {
        }
    }

    /// <summary>
    /// VELRELIN menu entry for the instruction screen.
    /// </summary>
    public class VELRELINControlButton_Instruction : VELRELINControlButton
    {
        public VELRELINControlButton_Instruction()
            : base()
        {

        }
    }

    public class VELRELINControlButton_QiwiWallet : VELRELINControlButton
    {
        public VELRELINControlButton_QiwiWallet()
        {
        }
    }

    public class VELRELINControlButton_MobileSng : VELRELINControlButton
    {
        public VELRELINControlButton_MobileSng()
        {

        }
    }

    /// <summary>
    /// VELRELIN menu entry for templates.
    /// </summary>
    public class VELRELINControlButton_Template : VELRELINControlButton
    {
        public VELRELINControlButton_Template()
        {

        }
    }

    public class VELRELINControlButton_OtherServices : VELRELINControlButton
    {
        public VELRELINControlButton_OtherServices()
        {
        }
    }
    public class VELRELINControlButton_FMS : VELRELINControlButton
    {
        public VELRELINControlButton_FMS()
        {
        }
    }

    public class VELRELINControlButton_Insurance : VELRELINControlButton
    {
        public VELRELINControlButton_Insurance()
        {
        }
    }
    public class VELRELINControlButton_ZkhIrkutsk : VELRELINControlButton
    {
        public VELRELINControlButton_ZkhIrkutsk()
        {
        }
    }
    public class VELRELINControlButton_MusicTerminal : VELRELINControlButton
    {
        public VELRELINControlButton_MusicTerminal()
        {
        }
    }

    public class VELRELINControlButton_LorraRel : VELRELINControlButton
    {
        public VELRELINControlButton_LorraRel()
        {
        }
    }
    public class VELRELINControlButton_OBMENO : VELRELINControlButton
    {
        public VELRELINControlButton_OBMENO()
        {
        }
    }
    public class VELRELINControlButton_OBMENOBank : VELRELINControlButton
    {
        /// <summary>
        /// This type derives from VELRELINControlButton, not from VELRELINControlButton_OBMENO, so
        /// a test for the OBMENO type does not match it. TMControlButton_OBMENO is also a separate,
        /// unrelated type.
        /// </summary>
        public VELRELINControlButton_OBMENOBank()
        {
        }
    }
    public class PlatControlButton : ControlButton
    {
        /// <summary>
        /// Like VELRELINControlButton, this base is concrete and can be created bare. Two of its
        /// entries are spelled PlatControlButtom, and a type test must use that spelling as it
        /// stands.
        /// </summary>
        public PlatControlButton() : base()
        {
        }
    }

    public class PlatControlButton_IndexOffer : PlatControlButton
    {
        public PlatControlButton_IndexOffer()
        {
        }
    }




    public class PlatControlButtom_IndexFindProvider : PlatControlButton
    {
        /// <summary>
        /// The name uses PlatControlButtom, while TM's entry of the same role uses TMControlButton.
        /// Shared matching code needs both spellings.
        /// </summary>
        public PlatControlButtom_IndexFindProvider()
        {
        }
    }public class PlatControlButtom_IndexPrintCheckDuplicate : PlatControlButton
    {
        public PlatControlButtom_IndexPrintCheckDuplicate()
        {
        }
    }

    public class TengeControlButton : ControlButton
    {
        /// <summary>
        /// This base is concrete too, so a test for TengeControlButton matches a bare instance as
        /// well as every Tenge entry.
        /// </summary>
        public TengeControlButton() : base()
        {
        }
    }

    public class TengeControlButton_Mobile : TengeControlButton
    {
        public TengeControlButton_Mobile()
        {
        }
    }

    public class TengeControlButton_Zkx : TengeControlButton
    {
        public TengeControlButton_Zkx()
        {
        }
    }

    public class TengeControlButton_Kupon : TengeControlButton
    {
        public TengeControlButton_Kupon()
        {
        }
    }

    public class TengeControlButton_NewService : TengeControlButton
    {
        public TengeControlButton_NewService()
        {
        }
    }

    public class TengeControlButton_Offer : TengeControlButton
    {
        public TengeControlButton_Offer()
        {
        }
    }

    public class TengeControlButton_CheckDuplicate : TengeControlButton
    {
        public TengeControlButton_CheckDuplicate()
        {
        }
    }

    public class TengeControlButton_FindProvider : TengeControlButton
    {
        public TengeControlButton_FindProvider()
        {
        }
    }

    public class TengeControlButton_Internet : TengeControlButton
    {
        public TengeControlButton_Internet()
        {
        }
    }

    public class TengeControlButton_AdvertismentLeft : TengeControlButton
    {
        /// <summary>
        /// Left and right are separate empty types. The side is carried only by which type is
        /// created.
        /// </summary>
        public TengeControlButton_AdvertismentLeft()
        {
        }
    }

    public class TengeControlButton_AdvertismentRight : TengeControlButton
    {
        public TengeControlButton_AdvertismentRight()
        {
        }
    }

    public class TengeControlButton_HandleMobileProviderChoise : TengeControlButton
    {
        /// <summary>
        /// This is a ControlButton, unrelated to the navigation markers with the same suffix, so it
        /// never matches a NavigationButton test.
        /// </summary>
        public TengeControlButton_HandleMobileProviderChoise()
        {
        }
    }

    /// <summary>
    /// Base for the SollaTro menu markers.
    /// </summary>
    public class SollaTroControlButton : ControlButton
    {
        public SollaTroControlButton() : base()
        {
        }
    }
    /// <summary>
    /// SollaTro marker for moving forward, modelled as a menu button rather than a navigation button.
    /// </summary>
    public class SollaTroControlButton_Next : SollaTroControlButton
    {
        /// <summary>
        /// Since this type derives from ControlButton, placing it in a ZKNavigationPanel Border's
        /// Tag would raise no event when clicked.
        /// </summary>
        public SollaTroControlButton_Next()
        {
        }
    }
    public class SollaTroControlButton_Find : SollaTroControlButton
    {
        public SollaTroControlButton_Find()
        {
        }
    }
    public class SollaTroControlButton_About : SollaTroControlButton
    {
        public SollaTroControlButton_About()
        {
        }
    }
    public class SollaTroControlButton_UWallet : SollaTroControlButton
    {
        public SollaTroControlButton_UWallet()
        {
        }
    }
    public class SollaTroControlButton_Finance : SollaTroControlButton
    {
        public SollaTroControlButton_Finance()
        {
        }
    }

    public class SollaTroControlButton_Mobile : SollaTroControlButton
    {
        public SollaTroControlButton_Mobile()
        {
        }
    }

    public class SollaTroControlButton_Communal : SollaTroControlButton
    {
        public SollaTroControlButton_Communal()
        {}
    }

    public class SollaTroControlButton_Television : SollaTroControlButton
    {
        public SollaTroControlButton_Television()
        {}
    }

    public class SollaTroControlButton_Beauty : SollaTroControlButton
    {
        public SollaTroControlButton_Beauty()
        {}
    }

    public class SollaTroControlButton_Coupon : SollaTroControlButton
    {
        public SollaTroControlButton_Coupon()
        {}
    }

    public class SollaTroControlButton_Game : SollaTroControlButton
    {
        public SollaTroControlButton_Game()
        {}
    }

    public class SollaTroControlButton_Bookmaker : SollaTroControlButton
    {
        public SollaTroControlButton_Bookmaker()
        {}
    }

    public class SollaTroControlButton_Internet : SollaTroControlButton
    {
        public SollaTroControlButton_Internet()
        {}
    }

    public class SollaTroControlButton_Other : SollaTroControlButton
    {
        public SollaTroControlButton_Other()
        {}
    }

    public class SollaTroControlButton_CheckDuplicate : SollaTroControlButton
    {
        /// <summary>
        /// This type is distinct from the Tenge and Plat duplicate markers, so each family's host
        /// must test for its own type.
        /// </summary>
        public SollaTroControlButton_CheckDuplicate()
        {}
    }
    public class TMControlButton : ControlButton
    {
        /// <summary>
        /// This base is concrete, like the other non-NorteRia ControlButton family bases.
        /// </summary>
        public TMControlButton() : base()
        {
        }
    }

    public class TMControlButton_TMCell : TMControlButton
    {
        public TMControlButton_TMCell()
        {
        }
    }
    public class TMControlButton_OBMENO : TMControlButton
    {
        public TMControlButton_OBMENO()
        {
        }
    }
    public class TMControlButton_TV : TMControlButton
    {
        public TMControlButton_TV()
        {
        }
    }
    public class TMControlButton_Internet : TMControlButton
    {
        public TMControlButton_Internet()
        {
        }
    }
    public class TMControlButton_Phone : TMControlButton
    {
        public TMControlButton_Phone()
        {
        }
    }
    public class TMControlButton_CDMA : TMControlButton
    {
        public TMControlButton_CDMA()
        {
        }
    }
    public class TMControlButton_TMInternet : TMControlButton
    {
        public TMControlButton_TMInternet()
        {
        }
    }
    public class TMControlButton_IndexOffer : TMControlButton
    {
        public TMControlButton_IndexOffer()
        {
        }
    }

    public class TMControlButton_IndexFindProvider : TMControlButton
    {
        /// <summary>
        /// This entry and the next share a line, but they are two independent classes.
        /// </summary>
        public TMControlButton_IndexFindProvider()
        {
        }
    }public class TMControlButton_IndexPrintCheckDuplicate : TMControlButton
    {
        public TMControlButton_IndexPrintCheckDuplicate()
        {
        }
    }
    public class PinPadControlButton : ControlButton
    {
        /// <summary>
        /// This base is concrete, and only one entry, IndexOffer, derives from it here.
        /// </summary>
        public PinPadControlButton()
            : base()
        {
        }
    }

    public class PinPadControlButton_IndexOffer : PinPadControlButton
    {
        public PinPadControlButton_IndexOffer()
            : base()
        {
        }
    }

    public abstract class PinPadNavigationButton : NavigationButton
    {
        /// <summary>
        /// PinPadNavigationButton is abstract like the other navigation bases, so any instance is
        /// of a subclass. The ones declared here are Back and Next.
        /// </summary>
        protected PinPadNavigationButton() { }
    }

    public class PinPadNavigationButton_Back : PinPadNavigationButton
    {
        public PinPadNavigationButton_Back()
            : base()
        {
        }
    }

    public class PinPadNavigationButton_Next : PinPadNavigationButton
    {
        public PinPadNavigationButton_Next()
            : base()
        {
        }
    }
    public class DEControlButton : ControlButton
    {
        /// <summary>
        /// DEControlButton_LeftGroup and DEControlButton_RightGroup carry no data. Which group was
        /// chosen is known only from the runtime type.
        /// </summary>
        public DEControlButton()
            : base()
        {
        }
    }

    public class DEControlButton_LeftGroup : DEControlButton
    {
        public DEControlButton_LeftGroup()
            : base()
        {
        }
    }
    public class DEControlButton_RightGroup : DEControlButton
    {
        public DEControlButton_RightGroup()
            : base()
        {
        }
    }

}
