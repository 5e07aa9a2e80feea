using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using ClientServer;
using pelranix;

namespace CA
{
    /// <summary>
    /// Сертификаты кассы в хранилищах текущего пользователя: корневой сертификат сервера
    /// (config\root.cer, хранилище Root) и сертификат клиента с закрытым ключом (хранилище My),
    /// выданный на номер терминала (CN = номер терминала).
    /// </summary>
    public class CertificateManager
    {
        public static readonly string RootCertificatePath = Environment.CurrentDirectory + "\\config\\root.cer";

        private readonly long terminalId;
        private readonly string password;
        private readonly Country country;

        public CertificateManager(long terminalId, string password, Country country)
        {
            this.terminalId = terminalId;
            this.password = password;
            this.country = country;
        }

        /// <summary>
        /// Действующий сертификат терминала с закрытым ключом из хранилища My; null, если его нет
        /// </summary>
        public X509Certificate2 Certificate
        {
            get
            {
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                try
                {
                    store.Open(OpenFlags.ReadOnly);
                    foreach (X509Certificate2 cert in store.Certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, false))
                        if (cert.HasPrivateKey && cert.GetNameInfo(X509NameType.SimpleName, false) == terminalId.ToString())
                            return cert;
                    return null;
                }
                finally
                {
                    store.Close();
                }
            }
        }

        /// <summary>
        /// Корневой сертификат сервера из config\root.cer; null, если файла нет
        /// </summary>
        public static X509Certificate2 LoadRootCertificate()
        {
            return File.Exists(RootCertificatePath) ? new X509Certificate2(RootCertificatePath) : null;
        }

        public bool IsExistsCertificate
        {
            get { return Certificate != null; }
        }

        public bool IsExistsRootCertificate
        {
            get
            {
                X509Certificate2 root = LoadRootCertificate();
                if (root == null)
                    return false;
                X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
                try
                {
                    store.Open(OpenFlags.ReadOnly);
                    return store.Certificates.Find(X509FindType.FindByThumbprint, root.Thumbprint, false).Count > 0;
                }
                finally
                {
                    store.Close();
                }
            }
        }

        /// <summary>
        /// Устанавливает config\root.cer в хранилище Root
        /// </summary>
        public bool InstallRoot()
        {
            try
            {
                X509Certificate2 root = LoadRootCertificate();
                if (root == null)
                {
                    Logs.AddMessageToLog("Нет файла корневого сертификата");
                    return false;
                }
                AddToStore(StoreName.Root, root);
                return true;
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("CertificateManager.InstallRoot()", ex);
                return false;
            }
        }

        public bool InstallCertificate(X509Certificate2 certificate)
        {
            string message;
            return TryInstallCertificate(certificate, out message);
        }

        /// <summary>
        /// Кладёт сертификат терминала в хранилище My; message - причина отказа
        /// </summary>
        public bool TryInstallCertificate(X509Certificate2 certificate, out string message)
        {
            message = string.Empty;
            try
            {
                if (certificate == null)
                {
                    message = "Сертификат не задан";
                    return false;
                }
                if (!certificate.HasPrivateKey)
                {
                    message = "У сертификата нет закрытого ключа";
                    return false;
                }
                AddToStore(StoreName.My, certificate);
                Logs.AddMessageToLog("Установлен сертификат терминала " + terminalId);
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                Logs.AddToExceptionLog("CertificateManager.TryInstallCertificate()", ex);
                return false;
            }
        }

        private static void AddToStore(StoreName name, X509Certificate2 certificate)
        {
            X509Store store = new X509Store(name, StoreLocation.CurrentUser);
            try
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(certificate);
            }
            finally
            {
                store.Close();
            }
        }
    }
}
