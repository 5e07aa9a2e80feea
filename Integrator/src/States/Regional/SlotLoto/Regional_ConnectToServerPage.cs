

/*
 * Supplies the Regional-theme targets for the base SlotLoto server-connection page. The index
 * target comes from Regional_IndexFactory, while game selection is built as a new state on each
 * read.
 */
namespace Integrator.States.Regional.SlotLoto
{
    public class Regional_ConnectToServerPage : Base.SlotLoto.BaseConnectToServerPage
    {
        public Regional_ConnectToServerPage(App app)
            : base(app)
        {
            
        }

        protected override IBaseState IndexPage
        {
            get { return Regional_IndexFactory.GetInstance(Application); }
        }


        protected override IBaseState SelectGamePage
        {
            get { return new Regional_SelectGame(Application); }
        }
    }
}
