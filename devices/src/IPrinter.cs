/*
 * Basic printer contract with a status-change handler and text printing, plus PrinterStatus codes
 * and the Printers model numbers.
 */
using Common.Cashregisters;

namespace devices
{
  public delegate void PrinterEventHandler(object sender, EventArgsPrinter e);

  public interface IPrinter
  {
    PrinterEventHandler OnChangePrinterStatus {get; set;}

    void Print(string text);
  }

  public enum PrinterStatus : byte
  {
    NotPaper = 0,
    NearendPaper = 1,
    NotMount = 2,
    PaperJam = 3,
    OK = 4,
    NotFound_FirstTime = 5,
    OtherIssue = 6,
    // другие имена тех же состояний
    STATUS_NORMAL = OK, STATUS_LOW_PAPER = NearendPaper, PaperThreshold = NearendPaper,
    STATUS_NO_PAPER = NotPaper, STATUS_NOT_MOUNT = NotMount,
  }

  public enum Printers : byte
  {
    AV268 = 1,
    CBM1000t2 = 2,
    CitizenCPP8001 = 3,
    CitizenCST2000 = 4,
    CitizenPPU231 = 5,
    CitizenPPU700 = 6,
    CustomTG2480 = 7,
    CustomVKP80 = 8,
    KP312 = 9,
    StarTSP700 = 10,
    StarTSP700II = 11,
    Swecoin2010 = 12,
    /// <summary>
    /// Numbering jumps from 12 to 50, leaving 13 to 49 unused; from here codes differ from
    /// HardBinding.PrinterModel, where PayVKP is 13.
    /// </summary>
    PayVKP80K = 50,
    PayPPU700K = 51,
    PayCTS2000K = 52,
    FPrint55K = 53,
    FPrint11 = 54,
    FPrint22К = 55,
    FPrint77 = 56,
    ATOL = 57,
    ShtrichMiniFRK = 60,
    ShtrichComboFRK = 61,
    ShtrichFRK = 62,
    ShtrichKioskFRK = 63,
    ShtrichLightFRK = 64,
    Yarus01K = 65,
    Yarus02K = 66,
  }
}
