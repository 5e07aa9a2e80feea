using System;
using System.IO;
using System.Linq;
using ClientServer;
using pelranix;
using pelranix.Incomplete;
using Xunit;

namespace Tests.Pelranix
{
    [Collection("WorkDir")]
    public class KioskCoreTests
    {
        static SafePayment Payment(long transaction, string account, decimal sum)
        {
            return new SafePayment(transaction, "4392", account, sum, sum, transaction, DateTime.Now, 4711, "sign", "op");
        }

        [Fact]
        public void PaymentStoreKeepsUnsentPaymentsAcrossRestart()
        {
            WorkDir.Fresh();
            PaymentBase.Load();
            Assert.True(PaymentBase.Add_Payment(Payment(15, "9001234567", 100m)));
            Assert.True(PaymentBase.Add_Payment(Payment(16, "9007654321", 50m)));
            Assert.False(PaymentBase.Add_Payment(Payment(15, "9001234567", 100m)));

            PaymentBase.Delete_Payments(new[] { 15L });
            PaymentBase.Load();

            Assert.Equal(1, PaymentBase.PaymentCount);
            Assert.Equal(new[] { 16L }, PaymentBase.Payments.Select(p => p.TransactionNumber));
            Assert.Equal("9007654321", PaymentBase.Payments[0].AccountNumber);
        }

        [Fact]
        public void IncompletePaymentIsFoundAfterRestartUntilCleared()
        {
            WorkDir.Fresh();
            IncompletePaymentWrapper.ClearActivePayment();
            IncompletePaymentWrapper.AddSummToActivePayment(100);
            Assert.False(IncompletePaymentWrapper.ActivePaymentIsExists);

            IncompletePaymentWrapper.activeAccountNumber = "9001234567";
            IncompletePaymentWrapper.CreateActivePayment("4392", "(900)123-45-67");
            IncompletePaymentWrapper.AddSummToActivePayment(100);
            IncompletePaymentWrapper.AddSummToActivePayment(50);
            IncompletePaymentWrapper.Load();

            Assert.True(IncompletePaymentWrapper.ActivePaymentIsExists);
            Assert.Equal(new object[] { "4392", "9001234567", 150m }, new object[] { IncompletePaymentWrapper.activePayment.ServiceId,
                IncompletePaymentWrapper.activePayment.AccountNumber, IncompletePaymentWrapper.activePayment.Summ });

            IncompletePaymentWrapper.ClearActivePayment();
            IncompletePaymentWrapper.Load();
            Assert.False(IncompletePaymentWrapper.ActivePaymentIsExists);
        }

        [Fact]
        public void TasksAndStatusesQueueOnceInArrivalOrder()
        {
            foreach (long t in new long[] { 1015, 80, 35 }) TerminalTask.AddTask(t);
            TerminalTask.AddTask(80);
            Assert.Equal(new long[] { 1015, 80, 35 }, TerminalTask.GetTasks());
            TerminalTask.ClearTask(80);
            Assert.True(TerminalTask.InTask(35) && !TerminalTask.InTask(80));
            foreach (long t in TerminalTask.GetTasks()) TerminalTask.ClearTask(t);

            TerminalStatus.AddStatus(TerminalStatuses.paperLack);
            TerminalStatus.AddStatus(TerminalStatuses.paperLack);
            Assert.Equal(new[] { TerminalStatuses.paperLack }, TerminalStatus.GetStatuses());
            Assert.False(TerminalStatus.IsFatal());
            TerminalStatus.AddStatus(TerminalStatuses.walletEatMoney);
            Assert.True(TerminalStatus.IsFatal());
            TerminalStatus.ClearStatus(TerminalStatuses.walletEatMoney);
            TerminalStatus.ClearStatus(TerminalStatuses.paperLack);
            Assert.False(TerminalStatus.IsFatal());

            ParamsTaskTerminal.AddTask(new ParamsTaskItem(10, new System.Collections.Generic.Dictionary<string, string> { { "email", "a@b" } }));
            ParamsTaskTerminal.AddTask(new ParamsTaskItem(10, new System.Collections.Generic.Dictionary<string, string> { { "email", "c@d" } }));
            Assert.Equal("c@d", ParamsTaskTerminal.GetTask(10).TaskParams["email"]);
            ParamsTaskTerminal.ClearTask(10);
            Assert.Null(ParamsTaskTerminal.GetTask(10));
        }

        [Fact]
        public void ClientSettingsStartFromDefaultsWithoutFileAndKeepWhatIsSet()
        {
            string dir = WorkDir.Fresh();
            ClientSettings settings = new ClientSettings();
            Assert.Null(settings.CurrentInterfaceTheme);
            Assert.False(settings.MenuOnAlt);
            Assert.Equal(string.Empty, settings.AdvertisingGUID);
            Assert.False(File.Exists(Path.Combine(dir, "config", "settings.xml")));

            settings.CurrentInterfaceTheme = 7;
            settings.ServerTimeDifference = TimeSpan.FromMinutes(-3);
            settings.LastReset = new DateTime(2024, 5, 6, 7, 8, 9);
            ClientSettings reread = new ClientSettings();
            Assert.Equal(7, reread.CurrentInterfaceTheme);
            Assert.Equal(TimeSpan.FromMinutes(-3), reread.ServerTimeDifference);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), reread.LastReset);

            File.WriteAllText(Path.Combine(dir, "config", "settings.xml"), "<Settings><CurrentInterfaceTheme>");
            Assert.Null(new ClientSettings().CurrentInterfaceTheme);
        }
    }
}
