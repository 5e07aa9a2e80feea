using System;
using System.IO;
using pelranix;
using Xunit;

namespace Tests.WinClient
{
    /// <summary>
    /// Рабочая папка кассы во временном каталоге: профиль провайдеров, номерная ёмкость,
    /// комиссии, вошедший кассир. Одна на прогон: WinClient держит каталог, базу платежей и
    /// настройки в статических полях, привязанных к первой рабочей папке.
    /// </summary>
    public static class WinClientDir
    {
        public const string Profile = @"<Profile>
  <IntGroup GroupID='1' Parent='0' Priority='1' Notes='Mobile'><Visual ID='1' Label='Мобильная связь'/></IntGroup>
  <IntGroup GroupID='2' Parent='0' Priority='2'><Visual ID='2' Label='Банки'/></IntGroup>
  <IntGroup GroupID='3' Parent='2' Priority='1'><Visual ID='3' Label='Переводы'/></IntGroup>
  <IntProvider ServiceID='100' Group='1' Priority='1' Keyboard='1'><Visual ID='1001' Label='МТС'/>
    <ProfilesProvider MinPaymentSumm='10' MaxPaymentSumm='15000' MinNumberLength='10' MaxNumberLength='10'/></IntProvider>
  <IntProvider ServiceID='101' Group='1' Priority='2' Keyboard='1'><Visual ID='1002' Label='Билайн'/></IntProvider>
  <IntProvider ServiceID='650' Group='3' Priority='1' Keyboard='4'><Visual ID='6500' Label='Перевод по реквизитам'/></IntProvider>
</Profile>";

        // 2% с платежа, не меньше 10, для услуги 101 своя ставка 5%
        const string Commissions = @"<commissions defaultProfile='1'>
  <profile id='1' name='Общий'><subprofile order='1' fromHour='0' fromMinutes='0' toHour='23' toMinutes='59' fromAmount='1' toAmount='100000' percentCommission='2' fixedCommission='0' minCommission='10' maxCommission='1000'/></profile>
  <profile id='2' name='Билайн'><subprofile order='1' fromHour='0' fromMinutes='0' toHour='23' toMinutes='59' fromAmount='1' toAmount='100000' percentCommission='5' fixedCommission='0' minCommission='0' maxCommission='1000'/></profile>
  <provider serviceId='101' profile='2'/>
</commissions>";

        private static string dir;

        /// <summary>Переходит в рабочую папку кассы (создаёт её при первом вызове) и входит кассиром 1234567</summary>
        public static string Enter()
        {
            if (dir == null)
            {
                dir = Path.Combine(Path.GetTempPath(), "winclient-" + Guid.NewGuid().ToString("N"));
                foreach (string sub in new[] { "config", "db", "backups", "Logs" })
                    Directory.CreateDirectory(Path.Combine(dir, sub));
                File.WriteAllText(Path.Combine(dir, "config", "MyProfile.xml"), Profile);
                File.WriteAllText(Path.Combine(dir, "config", "commission.xml"), Commissions);
                File.WriteAllText(Path.Combine(dir, "config", "phones.xml"),
                    "<phones><range from='9160000000' to='9169999999' serviceId='100'/><range from='9030000000' to='9039999999' serviceId='101'/></phones>");
                Environment.CurrentDirectory = dir;
                PersonData.SaveData("cashier", "secret", 1234567, "5ebe2294ecd0e0f08eab7690d2a6ee69", "salt");
                TerminalData.SaveData(1234567, 100, 200, 0, 0, "", "", true, "cashier", false);
            }
            // другие тесты меняют рабочую папку и данные терминала: возвращаем свои
            Environment.CurrentDirectory = dir;
            Assert.True(PersonData.LoadData() && TerminalData.LoadData());
            return dir;
        }
    }
}
