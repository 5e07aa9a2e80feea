using System.Threading;

namespace Integrator
{
    /// <summary>
    /// Base for wallet request screens; SendRequest runs RequestToLorraRel on a new thread so the
    /// UI stays responsive.
    /// </summary>
    public abstract class BaseValnoRenRequestPageType<T> : BasePageType<T> where T:System.Windows.Controls.Page,Pages.IValnoRenRequestPage,new()
    {
        public abstract void RequestToLorraRel();
        
        protected BaseValnoRenRequestPageType(App app) : base(app)
        {
            Page = new T();
        }

        public override void Inicialize()
        {
        }

        public void SendRequest()
        {
            Thread t = new Thread(new ThreadStart(Request));
            t.Start();
        }

        private void Request()
        {
            RequestToLorraRel();
        }
    }
}
