using Integrator.Pages.CommonPages.LorraRel;
using pelranix;
using System.Windows.Controls;
using Integrator.Pages.IntroPages;
using System.Windows.Threading;
using Integrator.Pages.CommonPages.Municipal;
using Integrator.Pages.AgentPages;
using Integrator.Pages.CommonPages.CommonCheck;



namespace Integrator.States.Common.LorraRel
{
    /// <summary>
    /// Класс страницы с формой отправки пароля для keyclub
    /// </summary>
    public class LorraRel_RemindPassword
    {
        /// <summary>
        /// Holds no state and builds no page, so constructing it has no effect.
        /// </summary>
        public LorraRel_RemindPassword()
        {
        }
    }
}
