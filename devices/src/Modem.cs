/*
 * Modem usage states and SIM operator codes.
 */
using System.IO.Ports;
using System.Web;
using System.Net.NetworkInformation;

namespace devices
{
  public enum ModemState
  {
    BusyByRas = 0,
    BusyByAT,

    None,
  }

  public enum SimProvider
  {
    OBMENO = 1,
    Beeline = 2,
    Megafon = 3,    
    /// <summary>
    /// Codes are not in order: Uncknown is 6 and Local 5, while 4 is unused. Aliases such as Mtc
    /// (1) or NoSim (6) share these numbers.
    /// </summary>
    Uncknown = 6,
    Local = 5,
    BWC = 7,
    TELE2 = 8,
    NSS = 9,
    KCELL = 10,
    ACTIV = 11,
    Motiv = 12,
    RosTelecom = 13,
    TMCELL = 14,
    TMMTS = 15,
    BeelineKG = 16,
    MegafonKG = 17,
    // другие имена тех же операторов
    Mtc = OBMENO, TM_OBMENO = TMMTS, NoSim = Uncknown, LocalNet = Local, BaikalWestCom = BWC,
    Tele2 = TELE2, Nss = NSS, KCell = KCELL, Activ = ACTIV, TM_Cell = TMCELL,
  }
}
