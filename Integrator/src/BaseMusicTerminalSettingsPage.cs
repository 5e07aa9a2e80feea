/*
 * Creates the settings page of type T when constructed and has no extra setup in Inicialize.
 */
using Pages;

namespace Integrator
{
    public abstract class BaseMusicTerminalSettingsPage<T> : BasePageType<T>
        where T: System.Windows.Controls.Page, new()
    {
        protected BaseMusicTerminalSettingsPage(App app)
            : base(app)
        {
            Page = new T();
        }

        public override void Inicialize()
        {
        }
    }
}
