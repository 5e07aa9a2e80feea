using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Channels;
using ClientServer;
using DataTransferObjects;
using Xunit;

namespace Tests.DataTransferObjectsTests
{
    public class MapperTests
    {
        private const string Pwd = "self-signed";

        // The mapper's request, signed and sent as the terminal sends it, as the server reads it.
        private static T Sent<T>(ITypeDTOMapper mapper) where T : BaseDTO
        {
            BaseDTO dto = mapper.getDTO();
            Assert.True(dto.IsValid);
            dto.Sign = dto.MakeSign(Pwd);
            Message m = MessageFactory<Request>.SetMessageFromObject("*", new Request(new RequestHeader(77, "login", "sign", "salt", "1.0"), dto), MessageVersion.Soap11);
            Request got = MessageFactory<Request>.GetObjectFromMessage("*", m);
            Assert.Equal(77, got.Header.Terminal_id);
            T sub = Assert.IsType<T>(got.SubRequest);
            Assert.Equal(sub.MakeSign(Pwd), sub.Sign);
            return sub;
        }

        // A reply built and signed as the server builds it, read and checked as the terminal reads it.
        private static void Reply(ITypeDTOMapper mapper, BaseDTO reply)
        {
            reply.Sign = reply.MakeSign(Pwd);
            Message m = MessageFactory<Response>.SetMessageFromObject("*", new Response(new ResponseHeader(0, 1000, 150, "salt", "sign"), reply), MessageVersion.Soap11);
            Response got = MessageFactory<Response>.GetObjectFromMessage("*", m);
            Assert.True(got.Header.IsValid);
            BaseDTO dto = got.SubResponse;
            Assert.True(dto.IsValid);
            Assert.Equal(dto.MakeSign(Pwd), dto.Sign);
            Assert.Equal(mapper.getDTO().RequestType, dto.RequestType);
            mapper.Process(dto);
        }

        [Fact]
        public void PaymentsAreSentAndServerIdsRead()
        {
            var at = new DateTime(2024, 3, 1, 12, 30, 0);
            var payments = new List<SafePayment> { new SafePayment(5, "100", "9161234567", 100.5m, 98, 11, at, 77, "s1", "Иванов"), new SafePayment(6, "7b", "123", 50, 50, 12, at, 77, "s2", "Петров", "2", "к") };
            var mapper = new ProcessPaymentMapper(payments);
            var req = Sent<Request_ProcessPayment>(mapper);
            Assert.Equal("1.1", req.RequestType);
            Assert.Equal(new object[] { 5L, "100", "9161234567", 100.5m, 98m, 11L, at, 77L, "s1", "Иванов", "1" },
                new object[] { req.Payments[0].TransactionNumber, req.Payments[0].ServiceID, req.Payments[0].AccountNumber, req.Payments[0].AmountFrom, req.Payments[0].AmountTo, req.Payments[0].ReceiptNumber, req.Payments[0].ReceiptDateTime, req.Payments[0].Terminal_ID, req.Payments[0].Sign, req.Payments[0].Person, req.Payments[0].PType });
            Assert.Equal("к", req.Payments[1].Comment);
            Assert.False(new ProcessPaymentMapper(new SafePayment[0]).getDTO().IsValid);

            Reply(mapper, new Response_ProcessPayment { Answer = new List<long> { 5, 6 } });
            Assert.Equal(new long[] { 5, 6 }, mapper.Answer);
        }

        [Fact]
        public void PingsSendStateAndReadTasks()
        {
            var ping = new PingRequestMapper(new long[] { 1, 4 }, 3, 700, 12.5m, -70, "wpf", "MyProfile", 77);
            var req = Sent<Request_Ping>(ping);
            Assert.Equal(new object[] { 77L, 3, 700, 12.5m, -70L, "wpf", "MyProfile" }, new object[] { req.TerminalID, req.MoneyCount, req.MoneySumm, req.SimBalance, req.SignalLevel, req.Interface, req.Profile });
            Assert.Equal(new long[] { 1, 4 }, req.States);
            Reply(ping, new Response_Ping { Tasks = new long[] { 80, 3 } });
            Assert.Equal(new long[] { 80, 3 }, ping.Tasks);

            var ping21 = new Ping21RequestMapper(new long[0], 1, 100, 0, 0, "", "", 77, 8, 40);
            var req21 = Sent<Request_Ping21>(ping21);
            Assert.Equal(new object[] { "2.1", 8, 40 }, new object[] { req21.RequestType, req21.CoinCount, req21.CoinSumm });
            Reply(ping21, new Response_Ping21 { Tasks = new long[] { 9 } });
            Assert.Equal(new long[] { 9 }, ping21.Tasks);

            var ping22 = new Ping22RequestMapper(new long[] { 2 }, 77);
            Assert.Equal("2.2", Sent<Request_Ping22>(ping22).RequestType);
            Reply(ping22, new Response_Ping22());
            Assert.Null(ping22.Tasks);
            Assert.False(new Ping22RequestMapper(null, 77).getDTO().IsValid);
        }

        [Fact]
        public void OnlineChecksSendAccountAndReadVerdict()
        {
            var check = new OnlineCheckRequestMapper("100", "9161234567");
            var req = Sent<Request_OnlineCheck>(check);
            Assert.Equal(new[] { "9.0", "100", "9161234567" }, new[] { req.RequestType, req.ServiceID, req.AccountNumber });
            Reply(check, new Response_OnlineCheck(true, "Абонент найден"));
            Assert.True(check.ResultOfCheck);
            Assert.Equal("Абонент найден", check.AddInfo);
            Assert.False(new OnlineCheckRequestMapper("100", "").getDTO().IsValid);

            var tour = new OnlineCheckTourRequestMapper("200", "A-1", 77);
            Assert.Equal(77, Sent<Request_OnlineCheckTour>(tour).TerminlaId);
            Reply(tour, new Response_OnlineCheckTour(2, 1500.5m, new Dictionary<string, string> { { "Тур", "Сочи" } }, "долг"));
            Assert.Equal(new object[] { 2, 1500.5m, "Сочи", "долг" }, new object[] { tour.State, tour.ArrearSum, tour.TourInfo["Тур"], tour.AddInfo });

            var price = new OnlineCheckPriceRequestMapper("300", "B-2");
            Assert.Equal("9.2", Sent<Request_OnlineCheckPrice>(price).RequestType);
            Reply(price, new Response_OnlineCheckPrice(false, "нет", 250.75m));
            Assert.Equal(new object[] { false, "нет", 250.75m }, new object[] { price.ResultOfCheck, price.AddInfo, price.Price });
        }

        [Fact]
        public void ConfigUpdatesReadServerSettings()
        {
            var config = new ConfigUpdateRequestMapper(77);
            Assert.Equal(77, Sent<Request_ConfigUpdate>(config).TerminalID);
            Reply(config, new Response_ConfigUpdate { Config = new SignatureConfiguration(Country.KZ) { UPDATE_TIME = 30 } });
            Assert.Equal(new object[] { 30, "Update", new SignatureConfiguration(Country.KZ).FTP_ADRESS, "terminal" },
                new object[] { config.sConfig.UPDATE_TIME, config.sConfig.FTP_DIRECTORY, config.sConfig.FTP_ADRESS, config.sConfig.FTP_LOGIN });
            Assert.False(new Response_ConfigUpdate().IsValid);

            var kiosk = new ConfigUpdateSmartKioskMapper(77);
            Assert.Equal("3.1", Sent<Request_ConfigUpdateSmartKiosk>(kiosk).RequestType);
            Reply(kiosk, new Response_ConfigUpdateSmartKiosk(60, "Upd", "127.0.0.1", "u", "p"));
            Assert.Equal(new object[] { 60, "Upd", "127.0.0.1", "u", "p" }, new object[] { kiosk.UpdateTime, kiosk.Directory, kiosk.Adress, kiosk.Login, kiosk.Password });
            Assert.False(new ConfigUpdateSmartKioskMapper(0).getDTO().IsValid);
            Assert.False(new Response_ConfigUpdateSmartKiosk(60, "Upd", "", "u", "p").IsValid);
        }

        [Fact]
        public void LastNumbersAndEncashmentsAreExchanged()
        {
            var last = new LastTransactionAndReceiptRequestMapper_72(77, "salt", "sgn", "login", "key");
            var req = Sent<Request_LastTransactionAndReceipt_72>(last);
            Assert.Equal(new object[] { "7.2", 77L, "salt", "sgn", "login", "key" }, new object[] { req.RequestType, req.Terminal_ID, req.Salt, req.SignForCheck, req.LoginPerson, req.UniqueKey });
            Assert.False(new LastTransactionAndReceiptRequestMapper_72(77, "salt", "sgn", "login", "").getDTO().IsValid);
            Reply(last, new Response_LastTransactionAndReceipt_72(1005, 2007, true));
            Assert.Equal(new object[] { 1005L, 2007L, true }, new object[] { last.LastTransaction, last.LastReceipt, last.ResultOfCheck });

            var at = new DateTime(2024, 3, 1, 9, 0, 0);
            var enc = new IncassationsRequestMapper(new List<Encashments.Encashment> { new Encashments.Encashment { TerminalID = 77, Time = at, Money = new Encashments.EncashmentInfo { Money100 = 3, Money5000 = 2 } } });
            Assert.Equal(10300, Sent<Request_Incassations>(enc).Encashment[0].Money.TotalSumm);
            Reply(enc, new Response_Incassations(new Dictionary<DateTime, bool> { { at, true } }));
            Assert.True(enc.Answer[at]);
        }

        public static IEnumerable<object[]> Mismatches()
        {
            yield return new object[] { new ProcessPaymentMapper(new SafePayment[0]), new Response_Ping() };
            yield return new object[] { new PingRequestMapper(new long[0], 0, 0, 0, 0, "", "", 77), new Response_OnlineCheck() };
            yield return new object[] { new Ping22RequestMapper(new long[0], 77), new Response_Ping21() };
            yield return new object[] { new OnlineCheckRequestMapper("1", "2"), new Response_OnlineCheckPrice() };
            yield return new object[] { new ConfigUpdateRequestMapper(77), new Response_ConfigUpdateSmartKiosk() };
            yield return new object[] { new LastTransactionAndReceiptRequestMapper_72(77, "a", "b", "c", "d"), new Response_LastTransactionAndReceipt_71() };
            yield return new object[] { new IncassationsCoinRequestMapper(null), new Response_Incassations() };
            yield return new object[] { new ServerDateTime2Mapper(), null };
        }

        [Theory]
        [MemberData(nameof(Mismatches))]
        public void MismatchedReplyIsRefused(ITypeDTOMapper mapper, BaseDTO reply)
        {
            Assert.Equal("Неверный аргумент", Assert.Throws<ArgumentException>(() => mapper.Process(reply)).Message);
        }

        [Fact]
        public void BodySignCoversSignedMembersInAnyCulture()
        {
            var a = new Request_ComissionBlocks(77, 1, 4096);
            Assert.Equal(a.MakeSign(Pwd), new Request_ComissionBlocks(77, 2, 1024).MakeSign(Pwd));   // part and size are not signed
            Assert.NotEqual(a.MakeSign(Pwd), new Request_ComissionBlocks(78, 1, 4096).MakeSign(Pwd));
            Assert.NotEqual(a.MakeSign(Pwd), a.MakeSign("other"));
            var ping = new Request_Ping { States = new long[] { 1 }, SimBalance = 12.5m };
            string sign = ping.MakeSign(Pwd);
            var old = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ru-RU");
            try { Assert.Equal(sign, ping.MakeSign(Pwd)); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = old; }
            ping.States = new long[] { 2 };
            Assert.NotEqual(sign, ping.MakeSign(Pwd));
            Assert.Throws<ArgumentNullException>(() => ping.MakeSign(null));
        }
    }
}
