/*
 * Requests an X.509 certificate for a terminal using sign, login, salt and key, and keeps the
 * certificate bytes and a result code from the reply.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class X509CertRequestMapper : ITypeDTOMapper
    {
        private Request_X509Cert x509Req;
        public virtual Byte[] X509Certificate { get; set; }
        public virtual int Result_Code { get; set; }

        /// <summary>
        /// The argument order is sign, login, salt, key, unlike
        /// LastTransactionAndReceiptRequestMapper_71, which takes salt first.
        /// </summary>
        public X509CertRequestMapper(long terminal_id, string sign, string login, string salt, string key)
        {
            x509Req = new Request_X509Cert(terminal_id, sign, login, salt, key);
        }

        public virtual BaseDTO getDTO()
        {
            return x509Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_X509Cert resp = dto as Response_X509Cert;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            this.X509Certificate = resp.X509Certificate;
            // The reply's ResultCode feeds Result_Code, and the certificate array is null until
            // Process runs.
            this.Result_Code = resp.ResultCode;
        }
    }
}
