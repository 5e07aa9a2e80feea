using Integrator.Properties;
using Integrator.States.Base.SlotLoto;
using UI;

using pelranix;
namespace Integrator.States.VELRELIN.SlotLoto
{
  /// <summary>
  /// SlotLoto agreement page for VELRELIN. It supplies only the theme's pages for game selection, rules
  /// and login.
  /// </summary>
  public class VELRELIN_AgreePage : BaseAgreePage
  {
    public VELRELIN_AgreePage(App app)
      : base(app)
    {
    }

    protected override IBaseState SelectGamePage
    {
      get { return new VELRELIN_SelectGame(Application); }
    }
    protected override IBaseState RulesPage
    {
      get { return new VELRELIN_RulesPage(Application); }
    }
    protected override IBaseState LoginPage
    {
      get { return new VELRELIN_LoginPage(Application); }
    }
  }
}
