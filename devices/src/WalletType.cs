/*
 * Validator kind codes in steps of ten: 0x0A, 0x14, 0x1E, 0x28, 0x32.
 */
namespace devices
{
  public enum WalletType : byte
  {
    CashCode = 0x0A, CASHCODE = CashCode, ICT = 0x14, JCM = 0x1E, CashFlow = 0x28, NV = 0x32
  }
}
