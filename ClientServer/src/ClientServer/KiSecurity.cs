/*
 * Builds hash-based signatures for logins, payments, requests and responses, and generates random
 * passwords. Almost every method relies on Get_MD5, which encodes text with Encoding.Default and
 * returns the MD5 digest as 32 uppercase hex characters. Signatures nest these digests and join
 * them in a fixed order, so changing the order, the encoding or the number formatting changes
 * every signature. SecurityHelper keeps its own private copy of the same MD5 helper for its two
 * GetSign overloads.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ClientServer
{
    public static class Security
    {
        /// <summary>
        /// Returns the 20-byte SHA-1 digest of the text encoded with Encoding.Default.
        /// </summary>
        public static byte[] CalculateSHA1(string text)
        {
            byte[] response;
            byte[] plainByte = System.Text.Encoding.Default.GetBytes(text);
            using (SHA1CryptoServiceProvider SHA = new SHA1CryptoServiceProvider())
            {
                response = SHA.ComputeHash(plainByte);
            }
            return response;
        }

        /// <summary>
        /// Writes each byte as lowercase hex ("x2") and then uppercases the whole string, so the
        /// result is always 32 characters from 0-9 and A-F.
        /// </summary>
        public static String Get_MD5(String input)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] inputBytes = System.Text.Encoding.Default.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString().ToUpper();
        }

        /// <summary>
        /// Produces the same format as the string overload, but over bytes the caller has already
        /// encoded.
        /// </summary>
        public static String Get_MD5(byte[] input)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] hash = md5.ComputeHash(input);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString().ToUpper();
        }

        /// <summary>
        /// Joins the login and password digests, the terminal id, account, service, the digest of
        /// the transaction number and both amounts; a SafePayment also adds its Person and PType.
        /// Amounts are formatted with the current culture and any dot becomes a comma, so 10.5 is
        /// hashed as "10,5".
        /// </summary>
        public static String GetSignForPayment(String login, String md5_password, String terminal_id, Payment payment)
        {
            if (payment is SafePayment)
            {
                return Get_MD5(Get_MD5(login) +
                               Get_MD5(md5_password) +
                               terminal_id +
                               payment.AccountNumber.ToString() +
                               payment.ServiceID.ToString() +
                               Get_MD5(payment.TransactionNumber.ToString()) +
                               payment.AmountFrom.ToString().Replace('.', ',') + //т.к. SQLite хранит точку как разделитель,
                               payment.AmountTo.ToString().Replace('.', ',') +   //а нам нужна запятая
                               ((SafePayment)payment).Person +
                               ((SafePayment)payment).PType);
            }
            return Get_MD5(Get_MD5(login) +
                       Get_MD5(md5_password) +
                       terminal_id +
                       payment.AccountNumber.ToString() +
                       payment.ServiceID.ToString() +
                       Get_MD5(payment.TransactionNumber.ToString()) +
                       payment.AmountFrom.ToString().Replace('.', ',') + //т.к. SQLite хранит точку как разделитель,
                       payment.AmountTo.ToString().Replace('.', ','));   //а нам нужна запятая
        }

		/// <summary>
		/// Uses four levels of nesting: the three inner 32-character digests form a 96-character
		/// string, and the MD5 of that string is the result.
		/// </summary>
		public static String GetSignForAuthorize(String login, String password, String salt)
		{
			return Get_MD5(Get_MD5(Get_MD5(Get_MD5(login)) + 
								Get_MD5(Get_MD5(password)) +
								Get_MD5(salt)));
		}

		/// <summary>
		/// Unlike the other signatures, this hashes the plain joined text with SHA-1 and returns
		/// the 20 digest bytes.
		/// </summary>
		public static byte[] GetSignForAuthorizePOS(String login, String password, String salt)
		{
			return Security.CalculateSHA1(login + password + salt);
		}


        /// <summary>
        /// The salt goes in as plain text, between the double digest of the login and the digest of
        /// the id's decimal text ("42" for object_id 42).
        /// </summary>
        public static String GetDigitalSign(Int64 object_id, String login, String salt)
        {
            String response;

            String step1 = Get_MD5(Get_MD5(login));
            String step2 = salt;
            String step3 = Get_MD5(object_id.ToString());

            response = Get_MD5(step1 + step2 + step3);

            return response;
        }

        /// <summary>
        /// Get_MD5 always returns 32 characters, so this check always passes and the result is the
        /// first 31 characters of the digest.
        /// </summary>
        public static String PasswordForPrivateKey(String sign, String password)
        {
            String response = Get_MD5(sign + Get_MD5(password));
            if (response.Length > 31)
                response = response.Substring(0, 31);
            return response;
        }

        /// <summary>
        /// Here the password digest comes before the login digest. The salt digest is used twice:
        /// once inside signForMD5 and once next to the soft digest.
        /// </summary>
        public static String GetSignForRequest(String password, String login, String terminal_id, String salt, String soft)
        {
            String signForMD5 = Get_MD5(Get_MD5(password) + Get_MD5(login)) + Get_MD5(salt);
            String response = Get_MD5(signForMD5) + Get_MD5(salt) + Get_MD5(soft);

            response = Get_MD5(response);
            return response;
        }

        /// <summary>
        /// Built like GetSignForRequest, except that the result_code, balance and overdraft digests
        /// replace the salt and soft digests in the outer step.
        /// </summary>
        public static String GetSignForResponse(String password, String login, String result_code, String balance, String overdraft, String salt)
        {
            String signForMD5 = Get_MD5(Get_MD5(password) + Get_MD5(login)) + Get_MD5(salt);
            String response = Get_MD5(signForMD5) + Get_MD5(result_code) + Get_MD5(balance) + Get_MD5(overdraft);

            response = Get_MD5(response);
            return response;
        }

        /// <summary>
        /// The length is 12 plus 0, 1 or 2, so 12 to 14 characters. Each character is picked with
        /// NextRandom from 62 symbols, and the final ToLower leaves only lowercase letters and
        /// digits.
        /// </summary>
        public static String GetRandomBigPassword()
        {
            using (RNGCryptoServiceProvider rnd = new RNGCryptoServiceProvider())
            {
                int length = 12 + NextRandom(rnd, 3);
                String validSymbols = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890";
                StringBuilder sb = new StringBuilder();
                while (length-- > 0)
                    sb.Append(validSymbols[NextRandom(rnd, validSymbols.Length)]);

                return sb.ToString().ToLower();
            }
        }

        /// <summary>
        /// Reads four random bytes as an unsigned integer and takes it modulo max, giving 0 to
        /// max-1; with max 3, a value of 7 gives 1. A max of 0 throws DivideByZeroException.
        /// </summary>
        private static int NextRandom(RNGCryptoServiceProvider rnd, int max)
        {
            byte[] bytes = new byte[4];
            rnd.GetBytes(bytes);
            return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)max);
        }

        /// <summary>
        /// Differs from GetSignForAuthorize: the login is hashed once and the password twice, and
        /// the salt digest is added after the first outer hash instead of inside it.
        /// </summary>
        public static String GetAuthDataSign(String login, String password, String salt)
        {
            string signForMD5 = Get_MD5(Get_MD5(login) + Get_MD5(Get_MD5(password))) + Get_MD5(salt);
            string response = Get_MD5(signForMD5);
            return response;
        }
    }


    /// <summary>
    /// Keeps a private copy of Get_MD5 with the same output format as Security.Get_MD5.
    /// </summary>
    public static class SecurityHelper
    {
        private static String Get_MD5(String input)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] inputBytes = System.Text.Encoding.Default.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString().ToUpper();
        }

        /// <summary>
        /// The guid goes in as plain text after the login and password digests. The Int64 overload
        /// hashes the decimal text of traderId in place of the login.
        /// </summary>
        public static String GetSign(String login, String guid, String password)
        {
            String sign = Get_MD5(Get_MD5(login) + Get_MD5(password) + guid);
            return sign;
        }

        public static String GetSign(Int64 traderId, String guid, String password)
        {
            String sign = Get_MD5(Get_MD5(traderId.ToString()) + Get_MD5(password) + guid);
            return sign;
        }
    }
}
