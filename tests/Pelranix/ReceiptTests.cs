using System;
using System.Linq;
using ClientServer;
using pelranix;
using Xunit;

namespace Tests.Pelranix
{
    public class ReceiptTests
    {
        static readonly DateTime At = new DateTime(2024, 3, 1, 12, 30, 15);

        static string[] Lines(string text)
        {
            return text.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        }

        [Fact]
        public void PaymentReceiptHasTheAgentThePaymentAndTheCommission()
        {
            // as the kiosk calls it: theme and group id of the provider, then the agent's extra fields
            string text = ChecksAndText.GetCheckText("15", "16", At, 100m, 95m, "9001234567", "4711", "МТС", "ООО Агент", "7701234567",
                "+74951234567", "Москва, ул. Ленина, 1", "Спасибо", false, true, Country.Russia, 2, 3, 6, "88001234567", null, "0001234", "Default",
                false, "", false);
            string[] lines = Lines(text);
            Assert.Equal(new[] { "КВИТАНЦИЯ", "ООО Агент", "ИНН: 7701234567", "Москва, ул. Ленина, 1", "Тел.: +74951234567", "Терминал: 4711",
                "Чек № 16", "Транзакция № 15", "01.03.2024 12:30:15", "Услуга: МТС", "Номер телефона/счета: 9001234567", "Принято: 100.00 руб.",
                "Зачислено: 95.00 руб.", "Комиссия: 5.00 руб.", "Спасибо", "ЗН КС: 0001234", "Телефон поддержки: 88001234567", "", "", "" }, lines);

            // the cashier's call: short receipt, KZ, a custom provider's text in place of the account
            string kz = ChecksAndText.GetCheckText("15", "16", At, 100m, 100m, "9001234567", "4711", "Алсеко", "ТОО Агент", "123",
                "", "Алматы", "", true, false, Country.kz, 0, null, 1, "", "Лицевой счет: 55");
            Assert.DoesNotContain("ТОО Агент", kz);
            Assert.Contains("Лицевой счет: 55", kz);
            Assert.DoesNotContain("9001234567", kz);
            Assert.Contains("Принято: 100.00 тенге", kz);
        }

        [Fact]
        public void TerminalFaTextLeavesSumsToTheRegistrar()
        {
            string text = ChecksAndText.GetCheckText_ForTerminalFA("15", "16", At, 100m, 95m, "9001234567", "4711", "МТС", "ООО Агент", "7701234567",
                "", "Москва", "", false, false, Country.Russia, 0, null, 1, "", null, "", "", false, "", false);
            Assert.Equal("ПЛАТЕЖНЫЙ АГЕНТ", Lines(text)[0]);
            Assert.Contains("Поставщик: МТС", text);
            Assert.Contains("Номер телефона/счета: 9001234567", text);
            Assert.Contains("Вознаграждение агента: 5.00 руб.", text);
            Assert.DoesNotContain(Lines(text), l => l.StartsWith("Принято") || l.StartsWith("Чек №") || l.Contains("2024"));
        }
    }
}
