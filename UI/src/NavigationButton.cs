/*
 * Declares an empty hierarchy of navigation-button marker types: an abstract NavigationButton
 * root, abstract NorteRia and SollaTro family bases, and one concrete subclass per button kind in
 * each family. No type here declares any member, so a button is identified only by its runtime
 * type. NavigationButtonConverter builds NorteRia instances from enum values, but its switch has
 * no case creating PrintCheckDuplicate or HandleMobileProviderChoise.
 */
namespace UI
{
    /// <summary>
    /// Common root of both families, so code such as NavigationButtonConverter.Convert can return a
    /// button from either family through one static type.
    /// </summary>
    public abstract class NavigationButton
    {
    }

    /// <summary>
    /// Its subclasses add nothing to this base, so code that must tell NorteRia buttons apart has
    /// to test their concrete type.
    /// </summary>
    public abstract class NorteRiaNavigationButton : NavigationButton
    {
    }

    public class NorteRiaNavigationButton_Back : NorteRiaNavigationButton
    {
    }

    public class NorteRiaNavigationButton_Next : NorteRiaNavigationButton
    {
    }

    public class NorteRiaNavigationButton_Menu : NorteRiaNavigationButton
    {
    }

    public class NorteRiaNavigationButton_Pay : NorteRiaNavigationButton
    {
    }

    public class NorteRiaNavigationButton_BackCenter : NorteRiaNavigationButton
    {
    }

    public class NorteRiaNavigationButton_PayNow : NorteRiaNavigationButton
    {
    }

    public class NorteRiaNavigationButton_PayAfter : NorteRiaNavigationButton
    {
    }

    public class NorteRiaNavigationButton_SelectProvider : NorteRiaNavigationButton
    {
    }

    public class NorteRiaNavigationButton_FindProvider : NorteRiaNavigationButton
    {
    }

    /// <summary>
    /// Not produced by NavigationButtonConverter, so an instance has to be created directly.
    /// </summary>
    public class NorteRiaNavigationButton_PrintCheckDuplicate : NorteRiaNavigationButton
    {
    }

    public class NorteRiaNavigationButton_HandleMobileProviderChoise : NorteRiaNavigationButton
    {
    }

    /// <summary>
    /// A parallel button family; SollaTro types are never produced by NavigationButtonConverter,
    /// which returns only NorteRia types.
    /// </summary>
    public abstract class SollaTroNavigationButton : NavigationButton
    {
    }

    /// <summary>
    /// Its subclasses follow the NorteRia names one for one, plus About, so matching code for this
    /// family needs its own type checks.
    /// </summary>
    public class SollaTroNavigationButton_Back : SollaTroNavigationButton
    {
    }

    public class SollaTroNavigationButton_Next : SollaTroNavigationButton
    {
    }

    public class SollaTroNavigationButton_Menu : SollaTroNavigationButton
    {
    }

    public class SollaTroNavigationButton_Pay : SollaTroNavigationButton
    {
    }

    public class SollaTroNavigationButton_BackCenter : SollaTroNavigationButton
    {
    }

    public class SollaTroNavigationButton_PayNow : SollaTroNavigationButton
    {
    }

    public class SollaTroNavigationButton_PayAfter : SollaTroNavigationButton
    {
    }

    public class SollaTroNavigationButton_SelectProvider : SollaTroNavigationButton
    {
    }

    public class SollaTroNavigationButton_FindProvider : SollaTroNavigationButton
    {
    }

    public class SollaTroNavigationButton_PrintCheckDuplicate : SollaTroNavigationButton
    {
    }

    /// <summary>
    /// About exists only in the SollaTro family, with no NorteRia counterpart.
    /// </summary>
    public class SollaTroNavigationButton_About : SollaTroNavigationButton
    {
    }

    public class SollaTroNavigationButton_HandleMobileProviderChoise : SollaTroNavigationButton
    {
    }
}
