namespace Integrator
{
    public interface IAutoRefresh
    {
        /// <summary>
        /// Время, выделенное под страницу
        /// </summary>
        int TimeOnPage { get; }
        /// <summary>
        /// Called when TimeOnPage runs out.
        /// </summary>
        void Handle();

        bool MayBeRefresh { get; }
    }
}
