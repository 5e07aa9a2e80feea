using System;

namespace ClientServer.KzFiscalization.DTO
{
    /// <summary>
    /// One payment line of a fiscal receipt.
    /// </summary>
    [Serializable]
    public class KzFiscalPayment
    {
    }
}
