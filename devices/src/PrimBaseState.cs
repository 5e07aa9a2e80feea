/*
 * Status byte with one bit per condition; 0x0C means FiscalMemError and FiscalMode are both set.
 */
using System;

namespace devices
{
  [Flags]
  internal enum PrimBaseState : byte
  {
    HardwareError = 0x01,
    ControlMemError = 0x02,
    FiscalMemError = 0x04,
    FiscalMode = 0x08,
    FiscalMemIsFull = 0x10,
    FiscalMemIsOver = 0x20,
    RegisterCountIsOver = 0x40,
    SerialNumber = 0x80,
  }
}
