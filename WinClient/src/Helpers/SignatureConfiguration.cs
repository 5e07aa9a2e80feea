/*
 * Holds the FTP settings used for updates. The constructor picks the server address by country
 * (Belarus or Poland) and sets the other values to fixed defaults. ToString returns them as
 * KEY=value pairs separated by semicolons.
 */
using ClientServer;
namespace WinClient.Helpers
{
    /// <summary>
    /// Настройки подписи
    /// </summary>
    public sealed class SignatureConfiguration
    {

        public SignatureConfiguration(Country currentCountry)
        {
            
            // For any country other than these two, FtpAdress stays null, and ToString then prints
            // "null" for it.
            if (currentCountry==Country.Belarus)
            {
                
                FtpAdress = "203.0.113.10";

            }

            if (currentCountry == Country.Poland)
            {
                FtpAdress = "203.0.113.20";
            }
           
            // These values are the same for every country.
            UpdateTime = 60;
            FtpDirectory = "WinClient";
            FtpLogin = "terminal";
            FtpPassword = "<FTP_PASSWORD>";
            
        }


        #region public

        public int UpdateTime { get; set; }
        public string FtpDirectory { get; set; }
        public string FtpAdress { get; set; }

        public string FtpLogin { get; set; }
        public string FtpPassword { get; set; }

        /// <summary>
        /// Appends the pairs to base.ToString(), which is the type name, with no separator in
        /// between and no semicolon after the last pair, e.g.
        /// "...SignatureConfigurationUPDATE_TIME=60;FTP_DIRECTORY=WinClient;...".
        /// </summary>
        public override string ToString()
        {
            string result = base.ToString();
            try
            {
                result += "UPDATE_TIME=" + UpdateTime.ToString() + ";";
                result += "FTP_DIRECTORY=" + (FtpDirectory ?? "null") + ";";
                result += "FTP_ADRESS=" + (FtpAdress ?? "null") + ";";
                result += "FTP_LOGIN=" + (FtpLogin ?? "null") + ";";
                result += "FTP_PASSWORD=" + (FtpPassword ?? "null");
            }
            catch { }
            return result;
        }

        #endregion

    }
}
