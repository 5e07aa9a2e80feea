using System.Linq;

namespace WinClient.Helpers
{
    /// <summary>
    /// Проверка банковских реквизитов полей мультиформы: расчётный счёт, счёт свободных
    /// реквизитов (БИК и счёт подряд, с проверкой контрольного ключа), ИНН (контрольные цифры), КПП.
    /// </summary>
    public static class BankPaymentDetailsChecker
    {
        private static readonly int[] AccountWeights = { 7, 1, 3 };
        private static readonly int[] Inn10Weights = { 2, 4, 10, 3, 5, 9, 4, 6, 8 };
        private static readonly int[] Inn12Weights1 = { 7, 2, 4, 10, 3, 5, 9, 4, 6, 8 };
        private static readonly int[] Inn12Weights2 = { 3, 7, 2, 4, 10, 3, 5, 9, 4, 6, 8 };

        /// <summary>Счёт: 20 цифр</summary>
        public static bool CheckAccount(string account)
        {
            return IsDigits(account, 20);
        }

        /// <summary>
        /// Свободные реквизиты: БИК (9 цифр) и счёт (20 цифр) одной строкой. Контрольный ключ
        /// счёта (9-я цифра) сходится с БИК: три последние цифры БИК (у РКЦ - "0" и 5-6 цифры БИК)
        /// и 20 цифр счёта с весами 7,1,3 дают сумму, кратную 10.
        /// </summary>
        public static bool CheckAccountFreeReq(string value)
        {
            if (!IsDigits(value, 29))
                return false;
            string bic = value.Substring(0, 9);
            string account = value.Substring(9);
            string prefix = bic.Substring(6, 3);
            if (prefix == "000" || prefix == "001" || prefix == "002")
                prefix = "0" + bic.Substring(4, 2);
            string digits = prefix + account;
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
                sum += (digits[i] - '0') * AccountWeights[i % 3] % 10;
            return sum % 10 == 0;
        }

        /// <summary>ИНН организации (10 цифр) или физического лица (12 цифр) с контрольными цифрами</summary>
        public static bool CheckInn(string inn)
        {
            if (IsDigits(inn, 10))
                return Control(inn, Inn10Weights) == inn[9] - '0';
            if (IsDigits(inn, 12))
                return Control(inn, Inn12Weights1) == inn[10] - '0'
                    && Control(inn, Inn12Weights2) == inn[11] - '0';
            return false;
        }

        /// <summary>КПП: 4 цифры кода налогового органа, 2 знака причины (цифры или A-Z), 3 цифры</summary>
        public static bool CheckKPP(string kpp)
        {
            return kpp != null && kpp.Length == 9
                && IsDigits(kpp.Substring(0, 4), 4)
                && kpp.Substring(4, 2).All(c => char.IsDigit(c) || (c >= 'A' && c <= 'Z'))
                && IsDigits(kpp.Substring(6), 3);
        }

        private static int Control(string digits, int[] weights)
        {
            int sum = 0;
            for (int i = 0; i < weights.Length; i++)
                sum += (digits[i] - '0') * weights[i];
            return sum % 11 % 10;
        }

        private static bool IsDigits(string value, int length)
        {
            return value != null && value.Length == length && value.All(c => c >= '0' && c <= '9');
        }
    }
}
