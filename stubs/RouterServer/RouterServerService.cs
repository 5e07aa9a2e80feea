// Заменитель процессингового сервера: разбор подписанного запроса терминала (DataTransferObjects.Request),
// проверка подписей паролем терминала и ответ на каждый тип запроса по данным сервера.
// Коды ошибок заголовка - как в ClientServer.ErrorCode.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text.RegularExpressions;
using ClientServer;
using ClientServer.LorraRel;
using DataTransferObjects;
using pelranix;

namespace RouterServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class RouterService : IRouterService
    {
        /// <summary>Задание терминалу: получить комиссии</summary>
        private const long TaskCommissions = 25;

        private readonly ServerData data;

        public RouterService(ServerData data)
        {
            this.data = data;
        }

        public Message SendMessage(Message request)
        {
            Request req;
            try
            {
                req = MessageFactory<Request>.GetObjectFromMessage("*", request);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Запрос не разобран: " + ex.Message);
                return Reply(null, 1, null);
            }
            if (req.Header == null) return Reply(null, 2, null);
            if (req.SubRequest == null) return Reply(null, 3, null);
            if (!req.Header.IsValid) return Reply(null, 4, null);

            ServerData.Terminal terminal = data.FindTerminal(req.Header.Terminal_id);
            if (terminal == null || terminal.Login != req.Header.Person) return Reply(null, 9, null);
            string password = Security.Get_MD5(terminal.Password);
            if (req.Header.Sign != Security.GetSignForRequest(password, terminal.Login, terminal.Id.ToString(), req.Header.Salt, req.Header.Software))
                return Reply(terminal, 6, null);
            if (!req.SubRequest.IsValid) return Reply(terminal, 5, null);
            if (req.SubRequest.Sign != req.SubRequest.MakeSign(password)) return Reply(terminal, 7, null);

            BaseDTO answer = Answer(terminal, req.SubRequest);
            Console.WriteLine("Терминал " + terminal.Id + ", запрос " + req.SubRequest.RequestType + (answer == null ? ": тип не обслуживается" : ": ответ дан"));
            if (answer == null) return Reply(terminal, 20, null);
            answer.Sign = answer.MakeSign(password);
            return Reply(terminal, 0, answer);
        }

        private static Message Reply(ServerData.Terminal terminal, int code, BaseDTO body)
        {
            decimal balance = terminal == null ? 0m : terminal.Balance;
            decimal overdraft = terminal == null ? 0m : terminal.Overdraft;
            string salt = Security.GetRandomBigPassword();
            string sign = Security.GetSignForResponse(terminal == null ? string.Empty : Security.Get_MD5(terminal.Password), terminal == null ? string.Empty : terminal.Login,
                code.ToString(), balance.ToString().Replace(',', '.'), overdraft.ToString().Replace(',', '.'), salt);
            return MessageFactory<Response>.SetMessageFromObject("*", new Response(new ResponseHeader(code, balance, overdraft, salt, sign), body), MessageVersion.Soap11);
        }

        private BaseDTO Answer(ServerData.Terminal terminal, BaseDTO dto)
        {
            switch (dto.RequestType)
            {
                case "1.1": return new Response_ProcessPayment { Answer = ((Request_ProcessPayment)dto).Payments.Where(p => Accept(terminal, p)).Select(p => p.TransactionNumber).ToList() };
                case "24.0": return new Response_PaymentStateList(((Request_PaymentStateList)dto).Transactions.Where(terminal.Payments.ContainsKey).ToArray());
                case "2.0": return new Response_Ping { Tasks = Ping(terminal, (Request_Ping)dto) };
                case "2.1": return new Response_Ping21 { Tasks = Ping(terminal, (Request_Ping)dto) };
                case "2.2": return new Response_Ping22 { Tasks = Ping(terminal, (Request_Ping)dto) };
                case "7.2": return Authorize(terminal, (Request_LastTransactionAndReceipt_72)dto);
                case "9.0": return OnlineCheck((Request_OnlineCheck)dto);
                case "5.0":
                    terminal.CommissionsTaken = File.GetLastWriteTimeUtc(data.CommissionsPath);
                    return new Response_Comissions(File.ReadAllText(data.CommissionsPath));
                case "5.1": return CommissionBlock(terminal, (Request_ComissionBlocks)dto);
                case "12.0": return new Response_ServerDateTime(DateTime.Now + data.ClockOffset);
                case "12.1": return new Response_ServerDateTime2(DateTime.Now + data.ClockOffset);
                case "17.2": return new Response_CustomProvidersMF2(data.Providers.Where(p => !p.Blocked)
                    .Select(p => new CustomProviderMF2(p.Name, null, p.ServiceId, p.Group, 0, string.Empty, new List<CustomProviderMFField>())).ToList());
                case "14.0": return new Response_BanProviders(data.Providers.Where(p => p.Blocked).Select(p => p.ServiceId).ToArray());
                case "49.0": return Login((Request_LoginLorraRel)dto);
                case "50.0": return WalletBalance((Request_BalanceLorraRel)dto);
                case "51.0": return WalletPayment((Request_SendPaymentLorraRel)dto);
            }
            return null;
        }

        /// <summary>
        /// Платёж принимается, если подписан паролем терминала, провайдер есть и не заблокирован,
        /// а баланса агента с овердрафтом хватает на сумму к зачислению; баланс уменьшается на неё.
        /// Повторно присланный принятый платёж подтверждается без нового списания.
        /// </summary>
        private bool Accept(ServerData.Terminal terminal, SafePayment payment)
        {
            if (terminal.Payments.ContainsKey(payment.TransactionNumber))
                return true;
            string refusal = null;
            ServerData.Provider provider = data.FindProvider(payment.ServiceID);
            if (payment.Terminal_ID != terminal.Id || payment.Sign != Security.GetSignForPayment(terminal.Login, Security.Get_MD5(terminal.Password), terminal.Id.ToString(), payment))
                refusal = "неверная подпись платежа";
            else if (provider == null || provider.Blocked)
                refusal = "провайдер не обслуживается";
            else if (terminal.Balance + terminal.Overdraft < payment.AmountTo)
                refusal = "недостаточно средств агента";
            if (refusal != null)
            {
                Console.WriteLine("Платёж " + payment.TransactionNumber + " не принят: " + refusal);
                return false;
            }
            terminal.Balance -= payment.AmountTo;
            terminal.Payments[payment.TransactionNumber] = payment;
            return true;
        }

        /// <summary>Пинг: сервер запоминает состояния терминала и отдаёт накопленные для него задания</summary>
        private long[] Ping(ServerData.Terminal terminal, Request_Ping ping)
        {
            terminal.States = ping.States;
            Console.WriteLine("Терминал " + terminal.Id + " в состояниях: " + string.Join(",", ping.States));
            if (File.Exists(data.CommissionsPath) && File.GetLastWriteTimeUtc(data.CommissionsPath) > terminal.CommissionsTaken && !terminal.Tasks.Contains(TaskCommissions))
                terminal.Tasks.Enqueue(TaskCommissions);
            long[] tasks = terminal.Tasks.ToArray();
            terminal.Tasks.Clear();
            return tasks;
        }

        /// <summary>
        /// Авторизация терминала (7.2): подпись логина и пароля персоны со случайной строкой терминала;
        /// в ответе - последние номера транзакции и чека из принятых сервером платежей терминала.
        /// </summary>
        private BaseDTO Authorize(ServerData.Terminal terminal, Request_LastTransactionAndReceipt_72 auth)
        {
            bool signed = auth.LoginPerson == terminal.Login && auth.SignForCheck == Security.GetSignForAuthorize(terminal.Login, terminal.Password, auth.Salt);
            long transaction = terminal.Payments.Keys.DefaultIfEmpty(0).Max();
            long receipt = terminal.Payments.Values.Select(p => p.ReceiptNumber).DefaultIfEmpty(0).Max();
            return new Response_LastTransactionAndReceipt_72(transaction, receipt, signed);
        }

        private BaseDTO OnlineCheck(Request_OnlineCheck check)
        {
            ServerData.Provider provider = data.FindProvider(check.ServiceID);
            if (provider == null || provider.Blocked)
                return new Response_OnlineCheck(false, "Провайдер не обслуживается");
            if (!Regex.IsMatch(check.AccountNumber, provider.Pattern ?? @"^\d+$"))
                return new Response_OnlineCheck(false, "Номер не соответствует формату провайдера " + provider.Name);
            return new Response_OnlineCheck(true, provider.Name);
        }

        /// <summary>Часть комиссий: кусок текста длиной BufferSize, сжатый; за концом текста - пустая строка</summary>
        private BaseDTO CommissionBlock(ServerData.Terminal terminal, Request_ComissionBlocks block)
        {
            string xml = File.ReadAllText(data.CommissionsPath);
            long start = (long)block.PartNumber * block.BufferSize;
            if (block.BufferSize <= 0 || start >= xml.Length)
            {
                terminal.CommissionsTaken = File.GetLastWriteTimeUtc(data.CommissionsPath);
                return new Response_ComissionBlocks(string.Empty);
            }
            return new Response_ComissionBlocks(CompressWrapper.Compress(xml.Substring((int)start, (int)Math.Min(block.BufferSize, xml.Length - start))));
        }

        private BaseDTO Login(Request_LoginLorraRel login)
        {
            ServerData.Wallet wallet = data.FindWallet(login.LorraRelPhone, login.LorraRelPassword);
            if (wallet == null)
                return new Response_LoginLorraRel(false, "Неверный номер телефона или пароль", 0m, new string[0]);
            return new Response_LoginLorraRel(true, string.Empty, wallet.Balance, wallet.Top);
        }

        private BaseDTO WalletBalance(Request_BalanceLorraRel balance)
        {
            ServerData.Wallet wallet = data.FindWallet(balance.LorraRelPhone, balance.LorraRelPassword);
            if (wallet == null)
                return new Response_BalanceLorraRel("Неверный номер телефона или пароль", 0m);
            return new Response_BalanceLorraRel(string.Empty, wallet.Balance);
        }

        /// <summary>Оплата с кошелька: провайдер и номер проверяются как при онлайн-проверке, сумма списывается с баланса</summary>
        private BaseDTO WalletPayment(Request_SendPaymentLorraRel payment)
        {
            ServerData.Wallet wallet = data.FindWallet(payment.LorraRelPhone, payment.LorraRelPassword);
            if (wallet == null)
                return new Response_SendPaymentLorraRel(new PaymentResult { ErrorCode = 1, ErrorMessage = "Неверный номер телефона или пароль" });
            if (payment.Payment == null || payment.Payment.Summ <= 0)
                return new Response_SendPaymentLorraRel(new PaymentResult { ErrorCode = 2, ErrorMessage = "Нет платежа" });
            Response_OnlineCheck check = (Response_OnlineCheck)OnlineCheck(new Request_OnlineCheck(payment.Payment.ProviderId, payment.Payment.AccountNumber ?? string.Empty));
            if (!check.ResultOfCheck)
                return new Response_SendPaymentLorraRel(new PaymentResult { ErrorCode = 3, ErrorMessage = check.AddInfo });
            if (wallet.Balance < payment.Payment.Summ)
                return new Response_SendPaymentLorraRel(new PaymentResult { ErrorCode = 4, ErrorMessage = "Недостаточно средств в кошельке" });
            wallet.Balance -= payment.Payment.Summ;
            return new Response_SendPaymentLorraRel(new PaymentResult { ErrorCode = 0, ErrorMessage = string.Empty });
        }
    }
}
