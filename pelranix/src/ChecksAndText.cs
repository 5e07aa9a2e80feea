using System;
using System.Text;
using ClientServer;

namespace pelranix
{
    /// <summary>Тексты чеков для печати</summary>
    public static class ChecksAndText
    {
        /// <summary>Чек платежа</summary>
        public static string GetCheckText(string transaction, string receipt, DateTime date, decimal paid, decimal credited, string number,
            string terminalId, string provider, string performer, string inn, string phone, string address, string addInfo,
            bool shortCheck, bool longCheck, Country country, int printEmptyLine, string theme, int copies, string supportPhone,
            string extra1, string extra2, string extra3, bool flag1, string extra4, bool flag2)
        {
            StringBuilder sb = new StringBuilder();
            if (!shortCheck)
                Lines(sb, performer, "ИНН: " + inn, address, "Тел.: " + phone);
            Lines(sb, "Терминал: " + terminalId, "Чек № " + receipt, "Транзакция № " + transaction, date.ToString("dd.MM.yyyy HH:mm:ss"),
                "Услуга: " + provider, "Номер: " + number, "Принято: " + paid.ToString("0.00"), "Зачислено: " + credited.ToString("0.00"));
            if (longCheck) Lines(sb, addInfo);
            if (!string.IsNullOrEmpty(supportPhone)) Lines(sb, "Телефон поддержки: " + supportPhone);
            string text = End(sb, printEmptyLine);
            StringBuilder all = new StringBuilder();
            for (int i = 0; i < Math.Max(copies, 1); i++) all.Append(text);
            return all.ToString();
        }

        /// <summary>Чек купюрной инкассации (восемь позиций номиналов)</summary>
        public static string GetIncassCheckText(uint n1, uint n2, uint n3, uint n4, uint n5, uint n6, uint n7, uint n8,
            string performer, string address, Country country, int printEmptyLine, string addCheckText, int bankIncassation)
        {
            StringBuilder sb = Head("ИНКАССАЦИЯ" + (bankIncassation > 0 ? " № " + bankIncassation : ""), DateTime.Now, performer, address);
            Counts(sb, n1, n2, n3, n4, n5, n6, n7, n8);
            Lines(sb, addCheckText);
            return End(sb, printEmptyLine);
        }

        /// <summary>Чек монетной инкассации</summary>
        public static string GetIncassCoinCheckText(uint n1, uint n2, uint n3, uint n4, string performer, string address, Country country,
            int printEmptyLine, string addCheckText)
        {
            StringBuilder sb = Head("ИНКАССАЦИЯ МОНЕТ", DateTime.Now, performer, address);
            Counts(sb, n1, n2, n3, n4);
            Lines(sb, addCheckText);
            return End(sb, printEmptyLine);
        }

        /// <summary>Дубликат чека монетной инкассации</summary>
        public static string GetIncassCoinDuplicateCheckText(long n1, long n2, long n3, long n4, DateTime date, string performer,
            string address, Country country, int printEmptyLine)
        {
            StringBuilder sb = Head("ДУБЛИКАТ. ИНКАССАЦИЯ МОНЕТ", date, performer, address);
            Counts(sb, n1, n2, n3, n4);
            return End(sb, printEmptyLine);
        }

        /// <summary>Дубликат чека купюрной инкассации (девять позиций номиналов)</summary>
        public static string GetIncassDuplicateCheckText(long n1, long n2, long n3, long n4, long n5, long n6, long n7, long n8, long n9,
            DateTime date, string performer, string address, Country country, int printEmptyLine)
        {
            StringBuilder sb = Head("ДУБЛИКАТ. ИНКАССАЦИЯ", date, performer, address);
            Counts(sb, n1, n2, n3, n4, n5, n6, n7, n8, n9);
            return End(sb, printEmptyLine);
        }

        static StringBuilder Head(string title, DateTime date, string performer, string address)
        {
            StringBuilder sb = new StringBuilder();
            Lines(sb, title, performer, address, "Терминал: " + (PersonData.Data != null ? PersonData.Data.Terminal_id.ToString() : ""),
                date.ToString("dd.MM.yyyy HH:mm:ss"));
            return sb;
        }

        static void Counts(StringBuilder sb, params long[] counts)
        {
            long total = 0;
            for (int i = 0; i < counts.Length; i++)
            {
                sb.AppendLine(string.Format("Номинал {0}: {1} шт.", i + 1, counts[i]));
                total += counts[i];
            }
            sb.AppendLine("Всего: " + total + " шт.");
        }

        static void Lines(StringBuilder sb, params string[] lines)
        {
            foreach (string line in lines)
                if (!string.IsNullOrEmpty(line)) sb.AppendLine(line);
        }

        static string End(StringBuilder sb, int emptyLines)
        {
            for (int i = 0; i < emptyLines; i++) sb.AppendLine();
            return sb.ToString();
        }
    }
}
