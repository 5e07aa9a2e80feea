/*
 * Serializable login reply: an integer error code with its message, plus the wallet details.
 */
using System;
using System.Xml.Serialization;

namespace ClientServer.LorraRel
{
    [Serializable]
    public class LoginResult
    {
        public Int32 ErrorCode { get; set; }

        public String ErrorMessage { get; set; }

        public WalletDetails Details { get; set; }
    }
}
