/*
 * Bit flags for internet connection state and dial options; values combine by OR, so MODEM |
 * CONFIGURED gives 0x41.
 */
using System;
using System.Web;
using System.Net.NetworkInformation;
using System.IO.Ports;
using System.Management;
using System.Security.Principal;

namespace devices
{
  [Flags]
  internal enum InternetConnectionState : int
  {
    INTERNET_CONNECTION_MODEM = 0x1,
    INTERNET_CONNECTION_LAN = 0x2,
    INTERNET_CONNECTION_PROXY = 0x4,
    INTERNET_RAS_INSTALLED = 0x10,
    INTERNET_CONNECTION_OFFLINE = 0x20,
    INTERNET_CONNECTION_CONFIGURED = 0x40
  }

  [Flags]
  internal enum InternetDialFlags : int
  {
    INTERNET_DIAL_FORCE_PROMPT = 0x2000,
    INTERNET_DIAL_SHOW_OFFLINE = 0x4000,
    INTERNET_DIAL_UNATTENDED = 0x8000
  }
}
