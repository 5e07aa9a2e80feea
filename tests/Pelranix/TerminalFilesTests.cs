using System;
using System.IO;
using pelranix;
using Xunit;

namespace Tests.Pelranix
{
    [CollectionDefinition("WorkDir", DisableParallelization = true)]
    public class WorkDirCollection { }

    /// <summary>Рабочий каталог программы во временной папке (config, db, backups)</summary>
    public static class WorkDir
    {
        public static string Fresh()
        {
            string dir = Path.Combine(Path.GetTempPath(), "kiosk-" + Guid.NewGuid().ToString("N"));
            foreach (string sub in new[] { "config", "db", "backups" })
                Directory.CreateDirectory(Path.Combine(dir, sub));
            Environment.CurrentDirectory = dir;
            return dir;
        }
    }

    [Collection("WorkDir")]
    public class TerminalFilesTests
    {
        [Fact]
        public void PersonAndTerminalDataAreSavedAndLoaded()
        {
            string dir = WorkDir.Fresh();
            PersonData.SaveData("user", "secret", 4711, "md5", "salt");
            TerminalData.SaveData(4711, 15, 16, 100.5m, 20m, "77011234567", "pass", false, "op", false);
            File.Copy(Path.Combine(dir, "backups", "terminal.dat"), Path.Combine(dir, "config", "person.dat"), true);
            Assert.False(PersonData.LoadData());

            File.Copy(Path.Combine(dir, "backups", "person.dat"), Path.Combine(dir, "config", "person.dat"), true);
            Assert.True(PersonData.LoadData() && TerminalData.LoadData());
            Assert.Equal(new object[] { "user", "secret", 4711L }, new object[] { PersonData.Data.Login, PersonData.Data.Password, PersonData.Data.Terminal_id });
            Assert.Equal(new object[] { 15L, 16L, 100.5m, "77011234567", "pass", "op" }, new object[] { TerminalData.Data.Last_transaction,
                TerminalData.Data.Last_receipt, TerminalData.Data.Account, TerminalData.Data.Secret_phone, TerminalData.Data.Secret_password, TerminalData.Data.Login });
        }

        [Fact]
        public void SmsAndModemSettingsAreSavedAndLoaded()
        {
            WorkDir.Fresh();
            Assert.False(SMSConfig.IsExistsFile() || ModemSettings.IsExistsFile());
            SMSConfig sms = new SMSConfig { NumbersToDial = new[] { "+77011234567" }, TimeToResponce = 30 };
            sms.EventsDictionary["PrinterError"] = true;
            SMSConfig.Save(sms);
            ModemSettings.Save(new ModemSettings { APNString = "internet", ComPort = "COM3", CurrentConnectionName = "GPRS", Is_local = false });

            SMSConfig loaded = SMSConfig.Load();
            Assert.True(loaded.EventsDictionary["PrinterError"]);
            Assert.False(loaded.EventsDictionary["TerminalStop"]);
            Assert.Equal("+77011234567", loaded.NumbersToDial[0]);
            Assert.Equal(30u, loaded.TimeToResponce);
            ModemSettings modem = ModemSettings.Load();
            Assert.Equal(new object[] { "internet", "COM3", "GPRS", false }, new object[] { modem.APNString, modem.ComPort, modem.CurrentConnectionName, modem.Is_local });
        }

        [Fact]
        public void BlackAndWhiteListRowsAreAddedFoundDeletedAndKept()
        {
            WorkDir.Fresh();
            BlackAndWhiteLists.Init();
            BlackAndWhiteLists.AddToBlackList("7011234567", "");
            BlackAndWhiteLists.AddToBlackList("7019999999", "спам");
            BlackAndWhiteLists.AddToWhiteList("7020000000", "");
            Assert.True(BlackAndWhiteLists.ExistsInBlackList("7011234567"));
            Assert.False(BlackAndWhiteLists.ExistsInWhiteList("7011234567"));
            BlackAndWhiteLists.DeleteFromBlackList("7011234567");
            BlackAndWhiteLists.DeleteFromWhiteList("7000000000");
            BlackAndWhiteLists.SaveData();

            BlackAndWhiteLists.Init();
            Assert.False(BlackAndWhiteLists.ExistsInBlackList("7011234567"));
            Assert.True(BlackAndWhiteLists.ExistsInBlackList("7019999999") && BlackAndWhiteLists.ExistsInWhiteList("7020000000"));
            Assert.Equal("спам", BlackAndWhiteLists.BlackList.Rows[0][1]);
        }
        [Fact]
        public void DispenserFillAndDispenseAreKeptAcrossRestart()
        {
            WorkDir.Fresh();
            FillUpMoneyDAL dal = new FillUpMoneyDAL(4711, ClientServer.Country.KZ);
            Assert.True(dal.Current.IsEmpty);
            dal.ReplaceCassetes(new[] { new DispenseAction { Index = 0, Nominal = 500, Count = 100 }, new DispenseAction { Index = 1, Nominal = 1000, Count = 50 } });
            dal.MakeDispense(new[] { new DispenseResult { Index = 0, OutCount = 3, UserCount = 2, RejectCount = 1 }, new DispenseResult { Index = 1 } });

            CashCasset upper = new FillUpMoneyDAL(4711, ClientServer.Country.KZ).Current.Cassets[0];
            Assert.Equal(new[] { 500, 100, 3, 2, 1 }, new[] { upper.Nominal, upper.Count, upper.OutCount, upper.UserCount, upper.RejectCount });
        }

        [Fact]
        public void AgentDetailsDictionaryRoundTripsThroughXml()
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(SerializableDictionary<string, string>));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, new SerializableDictionary<string, string> { { "Performer", "ТОО Тест" }, { "Address", "" } });
            var read = (SerializableDictionary<string, string>)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal("ТОО Тест", read["Performer"]);
            Assert.Equal(2, read.Count);
        }
    }
}
