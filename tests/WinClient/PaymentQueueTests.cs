using System;
using System.IO;
using System.Linq;
using WinClient.Core;
using WinClient.Core.Workers;
using WinClient.DataLayer;
using WinClient.Helpers;
using pelranix;
using Xunit;

namespace Tests.WinClient
{
    [Collection("WorkDir")]
    public class PaymentQueueTests
    {
        class Sender : ServiceSendWorker
        {
            public void MoveDue()
            {
                CheckQueuePayments();
                CheckWaitingPayments();
            }
        }

        static PaymentDto Create(string account, decimal from, decimal to, bool inQueue)
        {
            var worker = new CreatePaymentWorker { AccountNumber = account, AmountFrom = from, AmountTo = to, ServiceID = "100", InQueue = inQueue };
            worker.Execute();
            Assert.True(worker.ActionResult.IsSucceed, worker.ActionResult.Message);
            return worker.Payment;
        }

        [Fact]
        public void PaymentIsQueuedEditedAndCancelled()
        {
            WinClientDir.Enter();
            IPaymentBase db = PaymentBaseFactory.GetInstance();
            long last = TerminalData.Data.Last_transaction;

            PaymentDto p = Create("9161234567", 500, 490, true);
            Assert.Equal(new object[] { last + 1, PaymentStatus.InQueue, "cashier", 1234567L }, new object[] { p.TransactionNumber, p.Status, p.Login, p.TerminalID });
            Assert.Contains(p, db.Payments);
            Assert.DoesNotContain(p, new PaymentCategorySelector(db.Payments).PaymentsForSend);

            var edit = new EditPaymentWorker(false) { Payment = p, AccountNumber = "9167654321", AmountFrom = 500, AmountTo = 490, ServiceID = "100" };
            edit.Execute();
            Assert.True(edit.ActionResult.IsSucceed);
            // база на диске подписана заново: новая копия читает исправленный платёж
            PaymentDto stored = new global::WinClient.DataLayer.PaymentBase().Payments.Single(x => x.TransactionNumber == p.TransactionNumber);
            Assert.Equal(new object[] { "9167654321", PaymentStatus.Process }, new object[] { stored.AccountNumber, stored.Status });
            Assert.StartsWith("Платеж отредактирован", stored.Additional);
            Assert.Contains(p, new PaymentCategorySelector(db.Payments).PaymentsForSend);

            p.Status = PaymentStatus.Canceled;
            db.Update(p);
            Assert.Equal(PaymentStatus.Canceled, new global::WinClient.DataLayer.PaymentBase().Payments.Single(x => x.TransactionNumber == p.TransactionNumber).Status);
            Assert.DoesNotContain(p, new PaymentCategorySelector(db.Payments).PaymentsForSend);

            int count = db.Payments.Count;
            var noAccount = new CreatePaymentWorker { AmountFrom = 100, AmountTo = 90, ServiceID = "100" };
            noAccount.Execute();
            Assert.Equal(new object[] { false, "Не задан номер счета", count }, new object[] { noAccount.ActionResult.IsSucceed, noAccount.ActionResult.Message, db.Payments.Count });

            // файл базы не пишется (нет папки db): платёж не выдаётся за сохранённый
            string dbDir = Path.Combine(Environment.CurrentDirectory, "db");
            Directory.Move(dbDir, dbDir + ".off");
            var unsaved = new CreatePaymentWorker { AccountNumber = "9168888888", AmountFrom = 100, AmountTo = 90, ServiceID = "100", InQueue = true };
            try
            {
                unsaved.Execute();
            }
            finally
            {
                Directory.Move(dbDir + ".off", dbDir);
            }
            Assert.False(unsaved.ActionResult.IsSucceed);
            PaymentDto lost = db.Payments.Single(x => x.AccountNumber == "9168888888");
            lost.Status = PaymentStatus.Canceled;
            db.Update(lost);
        }

        [Fact]
        public void QueuedAndWaitingPaymentsGoOutWhenTheirTimeoutIsOver()
        {
            WinClientDir.Enter();
            var settings = new global::WinClient.Helpers.ClientSettings();
            // окно настроек пишет последовательную отправку как Sequence
            settings.QueueSendingMode = (byte)QueueSendingMode.Sequence;
            settings.QueueSendingTimeout = 0;
            settings.PaymentSendingTimeout = 0;
            settings.IsEnableTimeoutPayment = true;

            PaymentDto queued = Create("9161111111", 100, 90, true);
            PaymentDto waiting = Create("9162222222", 100, 90, false);
            Assert.Equal(PaymentStatus.Waiting, waiting.Status);

            new Sender().MoveDue();
            Assert.Equal(new[] { PaymentStatus.Process, PaymentStatus.Process }, new[] { queued.Status, waiting.Status });

            settings.QueueSendingMode = (byte)QueueSendingMode.Immediately;
            settings.IsEnableTimeoutPayment = false;
            PaymentDto kept = Create("9163333333", 100, 90, true);
            new Sender().MoveDue();
            Assert.Equal(PaymentStatus.InQueue, kept.Status);
            kept.Status = PaymentStatus.Canceled;
            PaymentBaseFactory.GetInstance().Update(new[] { queued, waiting, kept }.Select(x => { x.Status = PaymentStatus.Canceled; return x; }).ToList());
        }

        [Fact]
        public void SplitPartsAddUpToTheAmounts()
        {
            WinClientDir.Enter();
            var worker = new CreatePaymentWorker { AccountNumber = "40817810000000000001", AmountFrom = 25000, AmountTo = 24500, ServiceID = "650", InQueue = true, NeedPaymentSplit = true };
            worker.Execute();
            Assert.Null(worker.Payment);
            Assert.Equal(new[] { 10000m, 10000m, 5000m }, worker.Payments.Select(x => x.AmountFrom));
            Assert.Equal(new[] { 9750m, 9750m, 5000m }, worker.Payments.Select(x => x.AmountTo));
            Assert.Equal(3, worker.Payments.Select(x => x.TransactionNumber).Distinct().Count());
            PaymentBaseFactory.GetInstance().Update(worker.Payments.Select(x => { x.Status = PaymentStatus.Canceled; return x; }).ToList());
        }
    }
}
