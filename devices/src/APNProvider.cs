/*
 * Maps a SIM provider and country to an AT+CGDCONT command that sets PDP context 1 to type IP with
 * that provider's access point name. It also writes a given string into the registry entry of a
 * named device. GetAPNString is a pure lookup. SetAPN scans every subkey of one device class key
 * under HKLM, matches FriendlyName against deviceName and stores the string as UserInit. The two
 * methods share no state, and SetAPN accepts any string.
 */
using System;
using Microsoft.Win32;
using ClientServer;

namespace devices
{
    /// <summary>
    /// Has no fields, so both methods can be called on any instance in any order.
    /// </summary>
    public class APNProvider
    {
       /* 
        * Beeline: “AT+CGDCONT=1,\"IP\",\"internet.beeline.kz\"”) - Казахстан
        * Beeline: “AT+CGDCONT=1,\"IP\",\"internet.beeline.ru\"”) - Россия
        */

        public string GetAPNString(SimProvider provider, Country country)
        {
            // Providers are tested top to bottom and the first matching branch returns. A provider
            // that is not listed, or TELE2 in a country other than Ru or Kz, reaches the empty
            // string at the end.
            if (provider == SimProvider.Beeline)
            {
                // Only Country.Kz gets the kz APN; every other country, not just Ru, gets the ru
                // one.
                if (country == Country.Kz)
                    return "AT+CGDCONT=1,\"IP\",\"internet.beeline.kz\"";
                else
                    return "AT+CGDCONT=1,\"IP\",\"internet.beeline.ru\"";
            }
            else if (provider == SimProvider.OBMENO)
            {
                return "AT+CGDCONT=1,\"IP\",\"internet.obmeno.ru\"";
            }
            else if (provider == SimProvider.Megafon)
            {
                return "AT+CGDCONT=1,\"IP\",\"internet\"";
            }
            else if (provider == SimProvider.BWC)
            {
                return "AT+CGDCONT=1,\"IP\",\"inet.bwc.ru\"";
            }
            else if (provider == SimProvider.TELE2)
            {
                // This is the only branch that can finish without returning. Countries other than
                // Ru and Kz drop out of the chain to the empty string.
                if (country == Country.Ru)
                    return "AT+CGDCONT=1,\"IP\",\"internet.tele2.ru\"";
                else if (country == Country.Kz)
                    return "AT+CGDCONT=1,\"IP\",\"internet\"";
                    
            }
            else if (provider == SimProvider.NSS)
            {
                return "AT+CGDCONT=1,\"IP\",\"internet\"";
            }
            else if (provider == SimProvider.KCELL)
            {
                return "AT+CGDCONT=1,\"IP\",\"internet\"";
            }
            else if (provider == SimProvider.KCELL || provider == SimProvider.ACTIV)    //Казахстан
            {
                return "AT+CGDCONT=1,\"IP\",\"internet\"";
            }
            else if (provider == SimProvider.Motiv)
            {
                return "AT+CGDCONT=1,\"IP\",\"inet.ycc.ru\"";
            }
            else if (provider == SimProvider.RosTelecom)
            {
                return "AT+CGDCONT=1,\"IP\",\"internet.rt.ru\"";
            }
            else if (provider == SimProvider.TMCELL)
            {
                return "AT+CGDCONT=1,\"IP\",\"gprs.tmcell\"";
            }
            else if (provider == SimProvider.TMMTS)
            {
                return "AT+CGDCONT=1,\"IP\",\"net.obmeno.tm\"";
            }
            // An empty string, not null, signals that no APN is known for this provider and
            // country pair.
            return string.Empty;
        }

        /// <summary>
        /// Returns false when any registry step throws, and true only means the scan finished. True
        /// does not mean a device matched. If the class key is missing, OpenSubKey returns null and
        /// GetSubKeyNames throws, giving false. Every subkey whose FriendlyName equals deviceName
        /// is written, so duplicate names all receive the APN.
        /// </summary>
        public bool SetAPN(string APN, string deviceName)
        {
            // Declared outside the try so the finally block can close it on every path.
            RegistryKey adapter_key = null;
            try
            {
                //идем в нужную ветку.
                adapter_key = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Class\\" 
                                                                + "{4D36E96D-E325-11CE-BFC1-08002BE10318}");
                //в ней получаем список подключей
                String[] names = adapter_key.GetSubKeyNames();
                //перебираем подключи в поисках устройства, у которого FriendlyName=deviceName
                foreach (String s in names)
                {
                    //открываем подключ                
                    RegistryKey dev_key = null;
                    try
                    {
                        // Opened writable, because the second argument is true, so that SetValue
                        // can write to it. Writing under HKLM needs sufficient rights; without
                        // them this throws and the method returns false.
                        dev_key = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Class\\" + "{4D36E96D-E325-11CE-BFC1-08002BE10318}\\" + s, true);
                        // A subkey with no FriendlyName gives a null name and is skipped.
                        object fvalue = dev_key.GetValue("FriendlyName");
                        string fname = fvalue == null ? null : fvalue.ToString();
                        // The comparison is case-sensitive. If deviceName is null, subkeys that
                        // have no FriendlyName match and are written.
                        if (fname == deviceName)
                        {
                            //записываем подключу значение APN
                            dev_key.SetValue("UserInit", APN);
                        }
                    }
                    catch
                    {
                        // Rethrowing lets the inner finally close dev_key before the outer catch
                        // turns the error into false and stops the scan.
                        throw ;
                    }
                    finally
                    {
                        // Each subkey handle is released within its own iteration, before the next
                        // subkey is opened.
                        if (dev_key != null)
                            dev_key.Close();
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Runs on both the true and the false paths; adapter_key is still null if the
                // class key was never opened.
                if (adapter_key != null)
                    adapter_key.Close();
            }
        }
    }
}
