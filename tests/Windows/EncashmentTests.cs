using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ClientServer;
using Tests.Pelranix;
using windows;
using windows.Encashments;
using windows.EncashmentsCoin;
using Xunit;

namespace Tests.Windows
{
    [Collection("WorkDir")]
    public class EncashmentTests
    {
        [Fact]
        public void NoteEncashmentIsRecordedSignedAndReadBack()
        {
            string dir = WorkDir.Fresh();
            EncashmentDAL dal = new EncashmentDAL(4711, Country.Russia);
            Assert.Throws<System.Exception>(() => dal.AddCurrentEncashmentToHistory());
            dal.AddMoneyToCurrentEncashment(200);
            dal.AddMoneyToCurrentEncashment(20000);
            dal.AddCurrentEncashmentToHistory();
            dal.AddMoneyToCurrentEncashment(500);

            EncashmentDAL read = new EncashmentDAL(4711, Country.Russia);
            Assert.Equal(20200u, read.Encashments[0].TotalSumm);
            Assert.Single(read.EncashmentsForRegistration);
            Assert.Equal(1u, read.CurrentEncashment.Nominal2);
            read.MarkAsRegistered(read.Encashments[0].EncashmentDate.Value);
            Assert.Empty(new EncashmentDAL(4711, Country.Russia).EncashmentsForRegistration);

            // Испорченный файл восстанавливается из backup.
            File.WriteAllText(Path.Combine(dir, "db", "Encashments.dat"), "broken");
            Assert.Equal(500u, new EncashmentDAL(4711, Country.Russia).CurrentEncashment.TotalSumm);
            // Подпись привязана к номеру терминала: чужой файл не принимается.
            Assert.Empty(new EncashmentDAL(4712, Country.Russia).Encashments);
        }

        [Fact]
        public void LegacySevenNoteSignDoesNotCoverTheEighthAndNinthNotes()
        {
            string key = (string)typeof(EncashmentSigner).GetField("privateKey", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            string legacySign = Security.Get_MD5("N1-1, N2-2, N3-0, N4-0, N5-0, N6-0, N7-3" + key + 4711);
#pragma warning disable 618
            EncashmentTerminal legacy = new EncashmentTerminal(Country.Russia, 1, 2, 0, 0, 0, 0, 3, 0, 0, false, null) { Sign = legacySign };
            EncashmentTerminal altered = new EncashmentTerminal(Country.Russia, 1, 2, 0, 0, 0, 0, 3, 5, 0, false, null) { Sign = legacySign };
#pragma warning restore 618
            Assert.True(EncashmentSigner.CheckSign(legacy, 4711));
            Assert.False(EncashmentSigner.CheckSign(altered, 4711));
        }

        [Fact]
        public void CoinEncashmentIsRecordedSignedAndReadBack()
        {
            WorkDir.Fresh();
            EncashmentCoinDAL dal = new EncashmentCoinDAL(4711, Country.Kazakhstan);
            dal.AddMoneyToCurrentEncashment(50);
            dal.AddMoneyToCurrentEncashment(100);
            dal.AddCurrentEncashmentToHistory();

            EncashmentCoinDAL read = new EncashmentCoinDAL(4711, Country.Kazakhstan);
            Assert.Equal(150u, read.Encashments[0].TotalSumm);
            Assert.Equal(0, read.CurrentEncashment.TotalCount);
            Assert.Empty(new EncashmentCoinDAL(4712, Country.Kazakhstan).Encashments);
        }

        [Fact]
        public void OldIncassationFilesAreReadAndCarriedIntoEncashments()
        {
            WorkDir.Fresh();
            IncassationBaseSingleton notes = new IncassationBaseSingleton("key", 4711, Country.KAZAHSTAN);
            notes.AddMoneyToCurrnentIncassation(1000);
            notes.AddCurrentIncassationToHistory(Country.KAZAHSTAN);
            notes.AddMoneyToCurrnentIncassation(500);
            IncassationCoinBaseSingleton coins = new IncassationCoinBaseSingleton("key", 4711, Country.Kazakhstan);
            coins.AddCoinToCurrnentIncassation(20);

            IncassationBaseSingleton notesRead = new IncassationBaseSingleton("key", 4711, Country.KAZAHSTAN);
            Assert.True(notesRead.IsReadFromFile);
            Assert.Equal(1, notesRead.CountUnregistered);
            Assert.Throws<System.Exception>(() => new IncassationBaseSingleton("key", 4712, Country.KAZAHSTAN));

            EncashmentDAL dal = new EncashmentDAL(notesRead, 4711, Country.Russia);
            Assert.Equal(1u, dal.Encashments[0].Nominal3);
            Assert.Equal(1u, dal.CurrentEncashment.Nominal2);
            EncashmentCoinDAL coinDal = new EncashmentCoinDAL(new IncassationCoinBaseSingleton("key", 4711, Country.Kazakhstan), 4711, Country.Kazakhstan);
            Assert.Equal(20u, coinDal.CurrentEncashment.TotalSumm);
        }

        /// <summary>
        /// An old incassation file that holds objects of some other type is refused before any of them is built.
        /// </summary>
        [Fact]
        public void OldIncassationFileOfAnotherTypeIsRefusedUnread()
        {
            string dir = WorkDir.Fresh();
            using (FileStream fs = File.Create(Path.Combine(dir, "db", "Incassations.dat")))
                new BinaryFormatter().Serialize(fs, new Probe());
            Probe.Built = false;
            Assert.Throws<System.Exception>(() => new IncassationBaseSingleton("key", 4711, Country.KAZAHSTAN));
            Assert.False(Probe.Built);
        }

        [System.Serializable]
        private class Probe
        {
            public static bool Built;

            [OnDeserialized]
            private void Read(StreamingContext context) { Built = true; }
        }
    }
}
