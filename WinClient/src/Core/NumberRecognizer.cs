/*
 * Maps a phone number to a service id through a number-range base loaded from config\phones.xml
 * under the current working directory, then checks that the data layer knows a provider for that
 * id. Both collaborators are held in static properties, so every NumberRecognizer instance shares
 * them, and each is created lazily on the first call that needs it. RecognizeNumber reports the id
 * through its out parameter even when it returns false. CheckServiceEnable repeats only the
 * provider check, for an id the caller already has.
 */
using System;
using WinClient.Helpers;

namespace WinClient.Core
{
    public class NumberRecognizer
    {
        /// <summary>
        /// Shared by all instances; filled from UIDataLayerManagerFactory on first use by either
        /// public method.
        /// </summary>
        private static pelranix.IUIDataLayerManager UIDataLayerManager { get; set; }
        /// <summary>
        /// Stays null while construction fails, so each later RecognizeNumber call tries to load
        /// the file again.
        /// </summary>
        private static pelranix.IPhoneBase PhoneBase { get; set; }

        public bool RecognizeNumber(string number, out string serviceID)
        {
            if (UIDataLayerManager == null) UIDataLayerManager = UIDataLayerManagerFactory.GetInstance();
            // Assigned before anything can fail, so the out parameter is always set, to an empty
            // string when no base is available.
            serviceID = string.Empty;
            try
            {
                if (PhoneBase == null) PhoneBase = new pelranix.PhoneBase(Environment.CurrentDirectory + @"\config\phones.xml");
            }
            catch
            {
                // The construction error is swallowed after logging; the null check below then
                // makes the method return false.
                pelranix.Logs.AddToProgrammerLog("Номерные емкости не инициализированы!");
            }
            if (PhoneBase != null)
            {
                string tmpServiceId = PhoneBase.GetId(number);
                // The id is handed back even when no provider is found, so callers can tell an
                // unknown number (empty id) from a known number whose service has no provider
                // (non-empty id, false).
                serviceID = tmpServiceId;
                if (tmpServiceId != string.Empty)
                {
                    // A non-null provider from the data layer is the only path to true.
                    if (UIDataLayerManager.GetProviderByServiceId(serviceID) != null)
                        return true;
                    return false;
                }
                return false;
            }
            return false;
        }

        public bool CheckServiceEnable(string serviceID)
        {
            if (UIDataLayerManager == null) UIDataLayerManager = UIDataLayerManagerFactory.GetInstance();
            // Same test as the last step of RecognizeNumber, for an id obtained elsewhere.
            if (UIDataLayerManager.GetProviderByServiceId(serviceID) != null) 
                return true;
            return false;
        }
    }
}
