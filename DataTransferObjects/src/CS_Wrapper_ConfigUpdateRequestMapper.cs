/*
 * Holds two independent mappers for configuration updates. ConfigUpdateRequestMapper receives a
 * SignatureConfiguration for a terminal, and ConfigUpdateSmartKioskMapper receives five separate
 * settings. Both build the request up front, return it from getDTO and check the reply's type in
 * Process.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class ConfigUpdateRequestMapper : ITypeDTOMapper
    {
         public virtual SignatureConfiguration sConfig { get; set; }
         /// <summary>
         /// Created at field initialisation, before the constructor body runs, so the constructor
         /// only has to fill TerminalID.
         /// </summary>
         private Request_ConfigUpdate config = new Request_ConfigUpdate();

         public ConfigUpdateRequestMapper(long terminal_id)
        {
            config.TerminalID = terminal_id;
        }

         public virtual BaseDTO getDTO()
         {
             return config;
         }

        public void Process(BaseDTO dto)
        {
            Response_ConfigUpdate resp = dto as Response_ConfigUpdate;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            // sConfig stays null until a Response_ConfigUpdate is processed.
            this.sConfig = resp.Config;

        }
    }

    public class ConfigUpdateSmartKioskMapper : ITypeDTOMapper
    {
        private Request_ConfigUpdateSmartKiosk req;
        public int UpdateTime { get; set; }
        public string Directory { get; set; }
        public string Adress { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }

        public ConfigUpdateSmartKioskMapper(long terminalID):base()
         {
            req = new Request_ConfigUpdateSmartKiosk(terminalID);
         }

         public virtual BaseDTO getDTO()
         {
            return req;
         }

        public void Process(BaseDTO dto)
        {
            Response_ConfigUpdateSmartKiosk resp = dto as Response_ConfigUpdateSmartKiosk;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            // All five values come from the same reply, and none of them is checked for null or
            // empty here.
            this.UpdateTime = resp.UpdateTime;
            this.Directory = resp.Directory;
            this.Adress = resp.Adress;
            this.Login = resp.Login;
            this.Password = resp.Password;
        }
    }
}
