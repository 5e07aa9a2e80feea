using pelranix;
using System.Windows.Controls;
using System.Windows.Threading;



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
