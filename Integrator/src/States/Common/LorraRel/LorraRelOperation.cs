namespace Integrator.States.Common.LorraRel
{
    /// <summary>
    /// Операции на банере LorraRel
    /// </summary>
    public enum LorraRelOperation
    {
        /// <summary>
        /// Explicit values start at 1, so a zero value matches no operation.
        /// </summary>
        RegisterWallet = 1,
        RemindPassword = 2
    }
}
