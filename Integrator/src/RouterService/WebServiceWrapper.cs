/*
 * Acts as the terminal's client for a router web service. Most public methods follow one pattern:
 * set the endpoint type in Ept, build a request-specific mapper, log the request number, and pass
 * the mapper to SendMessage. A false result becomes a NoSuccessCallException, and on success the
 * results are read back from the mapper's properties. SendMessage wraps the mapper's DTO in a
 * signed request header and sends it as a SOAP 1.1 message through a proxy that ProxyBuilder picks
 * for the current Ept. It checks the fault state, result code, header signature, body signature
 * and request type of the reply before letting the mapper parse it. The endpoint type, the call
 * and ping timestamps, the special-error flag and the two events are shared by every call on the
 * one instance the static guard allows.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using Integrator;
using pelranix;
using DataTransferObjects;
using ClientServer;
using ClientServer.LorraRel;
using ClientServer.RenneBex;
using pelranix.ThirdButtonTemplate;
using ThirdButtonTemplate = pelranix.ThirdButtonTemplate.ThirdButtonTemplate;
using ClientServer.KzFiscalization.DTO;

namespace RouterService
{
    /// <summary>
    /// Класс WebServiceWrapper представляет собой Server, описанный на диаграмме классов.
    /// Также он отчасти является субститутом диаграммы классов.
    /// Объект данного класса является синглтоном, т.е. создать можно только 1 экземпляр данного класса
    /// </summary>
    public sealed class WebServiceWrapper
    {
        /// <summary>
        /// Событие получения ответа с сервера
        /// Хэндлер: AppControl.onLastServerErrorChanged
        /// </summary>
        public event Action<int> onServerAnswerReturned;

        /// <summary>
        /// Событие изменения баланса после ответа сервера
        /// Хэндлер: AppControl.onBalanceChanged
        /// </summary>
        public event Action<decimal, decimal> onServerGetBalance;
       
        /// <summary>
        /// Static, so it is shared by every construction attempt in the process. The constructor
        /// sets it and nothing in this class clears it, so a second construction throws even if the
        /// first instance is no longer in use.
        /// </summary>
        private static bool _isCreate;
        /// <summary>
        /// SendMessage sets this to the moment just before each proxy call, whether or not the call
        /// then succeeds.
        /// </summary>
        public DateTime LastCallTime { get; private set; }
        /// <summary>
        /// Gets the same timestamp as LastCallTime, but only once proxy.SendMessage has returned.
        /// It is set even if the reply later fails the fault, result code or signature checks, so
        /// equal values mean the transport round trip succeeded, not that the request did.
        /// </summary>
        public DateTime LastSuccessCallTime { get; private set; }
        /// <summary>
        /// The ping methods set this before sending. It is separate from LastCallTime, which
        /// SendMessage also updates for pings.
        /// </summary>
        public DateTime LastPingTime { get; private set; }
        /// <summary>
        /// Set from the same local pingtime value as LastPingTime, and only after SendMessage
        /// returned true. When the two values are equal, the most recent ping fully succeeded. When
        /// it is older, that much time has passed since a good ping.
        /// </summary>
        public DateTime LastSuccessPingTime { get; private set; }
        /// <summary>
        /// SendMessage resets this to false at the start of every call. Only its generic exception
        /// branch sets it to true, for example on a request timeout or an exception thrown by an
        /// event handler. Callers can read it after a NoSuccessCallException to tell that case from
        /// SOAP, protocol or communication failures.
        /// </summary>
        public bool IsSpecialErrorFlag { get; set; }
        /// <summary>
        /// Supplies a proxy for a given endpoint type through getService. After a communication
        /// failure, SendMessage calls its ServiceExchange to switch to another active service.
        /// </summary>
        private ProxyBuilder         proxyBuilder;
        /// <summary>
        /// Receives every proxy that SendMessage obtains, in a finally block, whether the call
        /// succeeded or not.
        /// </summary>
        private ProxyDestroyer proxyDestroyer;
        /// <summary>
        /// Goes into every request header and into the request signature computed in
        /// GetRequestHeader.
        /// </summary>
        private string software_version;
        /// <summary>
        /// Backing field for Ept. The first constructor sets it to Local and each request method
        /// overwrites it before sending.
        /// </summary>
        private EndPointsType ept;      

        /// <summary>
        /// Публичный конструктор
        /// </summary>
        /// <param name="builder">Фабрика</param>
        /// <param name="destroyer">Утилизатор</param>
        /// <param name="soft">Версия софта</param>
        public WebServiceWrapper(ProxyBuilder builder, ProxyDestroyer destroyer,string soft)
            : this(builder, destroyer, soft, EndPointsType.Local)
        {
        }

        /// <summary>
        /// Публичный конструктор
        /// </summary>
        /// <param name="builder">Фабрика</param>
        /// <param name="destroyer">Утилизатор</param>
        /// <param name="soft">Версия софта</param>
        /// <param name="ep_type">Тип адресации на roure сервер</param>
        public WebServiceWrapper(ProxyBuilder builder, ProxyDestroyer destroyer, string soft,EndPointsType ep_type)
        {
            // Singleton guard: only the first construction in the process passes. Every later one
            // throws before touching any field.
            if (_isCreate)
            {
                throw new System.InvalidOperationException("Object is singleton!");
            }
            // Set before the fields are assigned, so a later failure in this constructor would
            // still block any further construction.
            _isCreate = true;

                this.proxyBuilder = builder;
            this.proxyDestroyer = destroyer;
            this.software_version = soft;
            this.ept = ep_type;

            // All four timestamps start at construction time. Any "time since last success"
            // computed from them before the first call is therefore measured from startup, not
            // from an empty value.
            LastCallTime = LastPingTime = LastSuccessCallTime = LastSuccessPingTime = DateTime.Now;
        }              

       
        /// Для Клиентского запроса
        public List<long> ProcessPayment(List<SafePayment> sPayments)
        {
            // Payments always go to the Desc endpoint. There is no overload that takes an endpoint
            // type, and Ept keeps this value until the next request method changes it.
            Ept = EndPointsType.Desc;
            // The mapper is both the request builder and the result holder. SendMessage calls its
            // getDTO to build the body and its Process to fill Answer from the reply.
            ProcessPaymentMapper mapper = new ProcessPaymentMapper(sPayments);

            // Reads sPayments.Count here, so a null list fails with a NullReferenceException
            // before anything is sent, and that exception is not a NoSuccessCallException.
            Logs.AddMessageToLog(String.Format("Формируем и посылаем запрос 1.1 (на проведение {0} платежей) серверу.", sPayments.Count));
            // Every failure inside SendMessage is reported as false and turned into
            // NoSuccessCallException here. Details go only to the logs and to IsSpecialErrorFlag.
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }

            // Holds whatever the mapper parsed from the sub-response. If the server sent no
            // sub-response, SendMessage returns true without calling Process, and this is whatever
            // the mapper holds without having processed a reply.
            return mapper.Answer;
        }

       

        /// Для Пинг
        public long[] Ping(long[] states, int moneyCount, int moneySumm, decimal simBalance, long signalLevel, string interfaceV, string profile, EndPointsType type)
        {
            // Ept must be set before SendMessage, because SendMessage reads it when it asks
            // proxyBuilder for a service.
            Ept = type;
            // Request 2.0 carries device states, banknote count and sum, SIM balance, signal
            // level, interface and profile, plus the terminal id taken from PersonData rather than
            // from a parameter.
            PingRequestMapper mapper = 
                new PingRequestMapper(states, moneyCount, moneySumm, simBalance, signalLevel, interfaceV, profile, PersonData.Data.Terminal_id);

            Logs.AddMessageToLog("Формируем и посылаем запрос 2.0 (ПИНГ) серверу.");
            // Captured once so that LastPingTime and, on success, LastSuccessPingTime get the
            // identical value.
            DateTime pingtime = DateTime.Now;
            LastPingTime = pingtime;

            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }

            // Reached only when SendMessage returned true. A failed ping leaves this older than
            // LastPingTime.
            LastSuccessPingTime = pingtime;

            // The task ids the server returned in the ping reply.
            return mapper.Tasks;
        }

        /// см. перегрузку
        public long[] Ping(long[] states, int moneyCount, int moneySumm, decimal simBalance, long signalLevel, string interfaceV, string profile)
        {
            // Shorter overload for request 2.0 that always uses the Local endpoint.
            return Ping(states, moneyCount, moneySumm, simBalance, signalLevel, interfaceV, profile, EndPointsType.Local); 
        }

        /// Для Пинг
        public long[] Ping(long[] states, int moneyCount, int moneySumm, decimal simBalance, long signalLevel, string interfaceV, string profile, int coinCount, int coinSumm, EndPointsType type)
        {
            Ept = type;
            // Request 2.1 is the 2.0 ping extended with coin count and coin sum. It uses its own
            // mapper type, so its reply must carry the 2.1 request type to pass the check in
            // SendMessage.
            Ping21RequestMapper mapper =
                new Ping21RequestMapper(states, moneyCount, moneySumm, simBalance, signalLevel, interfaceV, profile, PersonData.Data.Terminal_id, coinCount, coinSumm);

            Logs.AddMessageToLog("Формируем и посылаем запрос 2.1 (ПИНГ) серверу.");
            DateTime pingtime = DateTime.Now;
            LastPingTime = pingtime;

            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }

            // Same success timestamp rule as in the 2.0 ping.
            LastSuccessPingTime = pingtime;

            return mapper.Tasks;
        }

        /// см. перегрузку
        public long[] Ping(long[] states, int moneyCount, int moneySumm, decimal simBalance, long signalLevel, string interfaceV, string profile, int coinCount, int coinSumm)
        {
            // Request 2.1 with the Local endpoint.
            return Ping(states, moneyCount, moneySumm, simBalance, signalLevel, interfaceV, profile, coinCount, coinSumm, EndPointsType.Local); 
        }
        
        /// Для ПингШорт
        public long[] Ping_Short(long[] states, EndPointsType type)
        {
            Ept = type;
            // Request 2.2 sends only the state array and the terminal id, without money, SIM or
            // interface data.
            Ping22RequestMapper mapper = new Ping22RequestMapper(states, PersonData.Data.Terminal_id);

            Logs.AddMessageToLog("Формируем и посылаем запрос 2.2 (ПИНГ) серверу.");
            DateTime pingtime = DateTime.Now;
            LastPingTime = pingtime;

            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }

            // Updated only on success, as in the other ping variants.
            LastSuccessPingTime = pingtime;

            return mapper.Tasks;
        }

        /// Для ПингШорт
        public long[] Ping_Short(long[] states)
        {
            // Short ping over the Local endpoint.
            return Ping_Short(states, EndPointsType.Local);
        }

        /// Для запроса3.0
        public SignatureConfiguration ConfigUpdate(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 3.0 carries only the terminal id, which the caller passes in rather than
            // taking it from PersonData.
            ConfigUpdateRequestMapper mapper = new ConfigUpdateRequestMapper(terminal_id);

            Logs.AddMessageToLog("Формируем и посылаем запрос 3.0 (параметры обновления) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }

            // The update signature configuration parsed from the reply by the mapper.
            return mapper.sConfig;
        }
        /// Для запроса3.0
        public SignatureConfiguration ConfigUpdate(long terminal_id)
        {
            return ConfigUpdate(terminal_id, EndPointsType.Local);
            
        }
    
        /// Для 4.0 запроса
        public byte[] X509Cert(long terminal_id, string sign, string login, string salt, string key, out int result_code, EndPointsType type)
        {
            Ept = type;
            // Request 4.0 forwards the caller's sign, login, salt and key unchanged. This method
            // computes no signature of its own for this request.
            X509CertRequestMapper mapper = new X509CertRequestMapper(terminal_id, sign, login, salt, key);
            Logs.AddMessageToLog("Формируем и посылаем запрос 4.0 (запрос цифрового сертификата) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            else
            {
                // result_code is assigned only on the success branch. The failure branch throws,
                // which satisfies the compiler's out-parameter rule and means callers never see a
                // code from a failed call.
                result_code = mapper.Result_Code;
                return mapper.X509Certificate;
            }
        }

        /// Для Запроса 4.0
        public byte[] X509Cert(long terminal_id, string sign, string login, string salt, string key, out int result_code)
        {
            // Request 4.0 over the Local endpoint.
            return X509Cert(terminal_id, sign, login, salt, key, out result_code, EndPointsType.Local);
        }

        /// Для Запроса5.0
        public string GetCommissions(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 5.0 fetches all commissions in one reply as an XML string. Request 5.1
            // fetches them in blocks.
            ComissionRequestMapper mapper = new ComissionRequestMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 5.0 (запрос комиссий) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Raw XML from the mapper. Parsing it is left to the caller.
            return mapper.XMLComissions;
        }

        /// Для Запроса5.0
        public string GetCommissions(long terminal_id)
        {
            return GetCommissions(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса5.1
        public string GetCommissionBlocks(long terminal_id, int part_number, int buffer_size, EndPointsType type)
        {
            Ept = type;
            // Request 5.1 asks for one block of the commission XML, identified by part_number and
            // buffer_size.
            ComissionBlockRequestMapper mapper = new ComissionBlockRequestMapper(terminal_id, part_number, buffer_size);
            // part_number is zero-based: part 0 is logged as "часть №1", part 1 as "№2".
            Logs.AddMessageToLog("Формируем и посылаем запрос 5.1 (запрос комиссий, часть №" + (part_number + 1) + ") серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // The XML fragment for this block only. The caller reassembles the blocks by
            // requesting successive part numbers.
            return mapper.XMLComissionBlocks;
        }

        /// Для Запроса5.1
        public string GetCommissions(long terminal_id, int part_number, int buffer_size)
        {
            // Despite sharing its name with request 5.0, this three-argument overload forwards to
            // GetCommissionBlocks (5.1). Overload resolution by parameter count decides which
            // request is sent.
            return GetCommissionBlocks(terminal_id, part_number, buffer_size, EndPointsType.Local);
        }
                   
        

        /// Для Запроса6.0
        public bool TerminalDevices(long terminal_id, string sft, string prt, string val, string mod, string ops, string hardware, string vs, long sm, EndPointsType type)
        {
            Ept = type;
            // Request 6.0 reports the terminal's software, printer, validator, modem, OS, hardware
            // and other device strings together with the sm number.
            TerminalDeviceRequestMapper mapper = new TerminalDeviceRequestMapper(terminal_id, sft, prt, val, mod, ops, hardware, vs, sm);
            Logs.AddMessageToLog("Формируем и посылаем запрос 6.0 (оборудование терминала) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }

            // The server's success flag. It is separate from the transport success that
            // SendMessage already checked.
            return mapper.Success;
        }

        /// Для Запроса6.0
        public bool TerminalDevices(long terminal_id, string sft, string prt, string val, string mod, string ops, string hardware, string vs, long sm)
        {
            return TerminalDevices(terminal_id, sft, prt, val, mod, ops, hardware, vs, sm, EndPointsType.Local);
        }

        /// Для Запроса 6.1
        public bool SimNumber(long terminal_id, long? sim_number, EndPointsType type)
        {
            Ept = type;
            // sim_number is nullable and is passed to the mapper as is.
            SimNumberRequestMapper mapper = new SimNumberRequestMapper(terminal_id, sim_number);
            Logs.AddMessageToLog("Формируем и посылаем запрос 6.1 (сохранение номера сим карты) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }

            // Result of saving the SIM number, as reported in the reply body.
            return mapper.Success;
        }

        /// Для Запроса 6.1
        public bool SimNumber(long terminal_id, long? sim_number)
        {
            return SimNumber(terminal_id, sim_number, EndPointsType.Local);
        }

        /// Для запроса7.2
        public bool GetLastTransactionAndReceipt(long terminal_id, out long transaction, out long receipt, EndPointsType type)
        {
            Ept = type;
            // A fresh random string for each call. It goes both into the request and into the
            // signature, so each authorisation signature differs.
            string random = Security.GetRandomBigPassword();
            // MD5 of the machine key joined with a fixed suffix. It is computed on every call and
            // sent as ukey.
            string ukey = Security.Get_MD5(MachineSigner.GetUniqueMachineKey() + "<machine-key-salt>");
            // Signature over the stored login, stored password and this call's random string.
            string sign = Security.GetSignForAuthorize(PersonData.Data.Login, PersonData.Data.Password, random);
            LastTransactionAndReceiptRequestMapper_72 mapper =
                new LastTransactionAndReceiptRequestMapper_72(terminal_id, random, sign, PersonData.Data.Login, ukey);

            Logs.AddMessageToLog("Формируем и посылаем запрос 7.2 (запрос авторизации) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // The two out values are set only after a successful send. A failure throws before
            // they are assigned.
            transaction = mapper.LastTransaction;
            receipt = mapper.LastReceipt;
            // ResultOfCheck comes from the body and can be false even though the call itself
            // succeeded.
            return mapper.ResultOfCheck;
        }

        /// Для запроса7.2
        public bool GetLastTransactionAndReceipt(long terminal_id, out long transaction, out long receipt)
        {
            // Unlike most short overloads, this one defaults to the Desc endpoint.
            EndPointsType type = EndPointsType.Desc;
            return GetLastTransactionAndReceipt(terminal_id, out transaction, out receipt, type);
        }

        /// Для Запроса 8.0
        public Dictionary<DateTime, bool> RegisterEncashments(List<Encashments.Encashment> encs, EndPointsType type)
        {
            Ept = type;
            // Request 8.0 registers banknote encashments.
            IncassationsRequestMapper mapper = new IncassationsRequestMapper(encs);
            Logs.AddMessageToLog("Формируем и посылаем запрос 8.0 (регистрация инкассаций) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Keyed by DateTime, so the caller can match each answer to an encashment by its time.
            // Two encashments with the same time could not both appear as keys in one Dictionary.
            return mapper.Answer;
        }

        /// Для Запроса 8.0
        public Dictionary<DateTime, bool> RegisterEncashments(List<Encashments.Encashment> encs)
        {
            return RegisterEncashments(encs, EndPointsType.Local);
        }

        /// Для Запроса 8.5
        public Dictionary<DateTime, bool> RegisterEncashmentsCoin(List<Encashments.EncashmentCoin> encs, EndPointsType type)
        {
            Ept = type;
            // Request 8.5 is the coin-box counterpart of 8.0 and uses EncashmentCoin records.
            IncassationsCoinRequestMapper mapper = new IncassationsCoinRequestMapper(encs);
            Logs.AddMessageToLog("Формируем и посылаем запрос 8.5 (регистрация инкассаций монетника) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Same DateTime-keyed answer shape as request 8.0.
            return mapper.Answer;
        }

        /// Для Запроса 8.5
        public Dictionary<DateTime, bool> RegisterEncashmentsCoin(List<Encashments.EncashmentCoin> encs)
        {
            return RegisterEncashmentsCoin(encs, EndPointsType.Local);
        }

        /// Для Запроса 9.0
        public bool OnlineCheckNumber(string service_id,string accountNumber, out string addInfo, EndPointsType type)
        {
            Ept = type;
            // Set before sending, but overwritten from the mapper on success. On failure the
            // method throws, so this value never reaches a caller.
            addInfo = String.Empty;
            OnlineCheckRequestMapper mapper = new OnlineCheckRequestMapper(service_id, accountNumber);
            Logs.AddMessageToLog("Формируем и посылаем запрос 9.0 (онлайн проверка номера) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Extra information text returned by the server with the check result.
            addInfo = mapper.AddInfo;
            return mapper.ResultOfCheck;
        }

        /// Для Запроса 9.0
        public bool OnlineCheckNumber(string service_id, string accountNumber, out string addInfo)
        {
            return OnlineCheckNumber(service_id, accountNumber, out addInfo, EndPointsType.Local);
        }

        /// Для Запроса 9.1
        public int OnlineCheckNumberTour(string service_id, string accountNumber, out decimal arrearSum, out Dictionary<string, string> info, out string addInfo)
        {
            // Request 9.1 has no endpoint parameter and always uses Local.
            Ept = EndPointsType.Local;
            OnlineCheckTourRequestMapper mapper = null;

            // Providers that TourProviders marks as Rapida online checks get a mapper that also
            // carries the terminal id. All others use the two-argument constructor.
            if (TourProviders.IsRapidaOnlineCheck(service_id))
            {
                mapper = new OnlineCheckTourRequestMapper(service_id, accountNumber, PersonData.Data.Terminal_id);
            }
            else
            {
                mapper = new OnlineCheckTourRequestMapper(service_id, accountNumber);
            }

            Logs.AddMessageToLog("Формируем и посылаем запрос 9.1 (онлайн проверка номера тур-оператора) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }

            // Arrear sum, tour info dictionary and extra text are copied only after a successful
            // send.
            arrearSum = mapper.ArrearSum;
            info = mapper.TourInfo;
            addInfo = mapper.AddInfo;
            // An int state, not a bool as in requests 9.0 and 9.2.
            return mapper.State;
        }

        /// Для Запроса 9.2
        public bool OnlineCheckNumberPrice(string service_id, string accountNumber, out string addInfo, out decimal price)
        {
            // Always the Local endpoint. There is no overload for request 9.2.
            Ept = EndPointsType.Local;
            addInfo = String.Empty;
            // Both out values are preset, though on failure the method throws and they are never
            // read.
            price = 0;

            OnlineCheckPriceRequestMapper mapper = new OnlineCheckPriceRequestMapper(service_id, accountNumber);
            Logs.AddMessageToLog("Формируем и посылаем запрос 9.2 (онлайн проверка номера) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            addInfo = mapper.AddInfo;
            // The price the server quotes for the account.
            price = mapper.Price;
            return mapper.ResultOfCheck;
        }

        /// Для Запроса 10.0
        public Dictionary<string, string> GetAgentDetails(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 10.0 loads the payment agent's details.
            AgentDetailsMapper mapper = new AgentDetailsMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 10.0 (запрос реквизитов платежного агента) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Detail name/value pairs exactly as the mapper parsed them.
            return mapper.Answer;
        }

        /// Для 10.0 запроса
        public Dictionary<string, string> GetAgentDetails(long terminal_id)
        {
            return GetAgentDetails(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 11.0
        public void GetTop5(long terminal_id, out long? top1, out long? top2, out long? top3, out long? top4, out long? top5, EndPointsType type)
        {
            Ept = type;
            // Request 11.0 returns five top-provider slots.
            Top5ProvMapper mapper = new Top5ProvMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 11.0 (запрос TOP 5 провайдеров) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Each of the five ids is nullable and copied individually, so a slot with no provider
            // can be null. The out values are set only on success.
            top1 = mapper.Top1;
            top2 = mapper.Top2;
            top3 = mapper.Top3;
            top4 = mapper.Top4;
            top5 = mapper.Top5;
        }

        /// Для Запроса 11.0
        public void GetTop5(long terminal_id, out long? top1, out long? top2, out long? top3, out long? top4, out long? top5)
        {
            GetTop5(terminal_id, out top1, out top2, out top3, out top4, out top5, EndPointsType.Local);
        }

        /// <summary>
        /// Request 12.0, endpoint chosen by the caller. The mapper needs no terminal id.
        /// </summary>
        public DateTime GetServerDateTime(EndPointsType type)
        {
            Ept = type;
            ServerDateTimeMapper mapper = new ServerDateTimeMapper();
            Logs.AddMessageToLog("Формируем и посылаем запрос 12.0 (запрос серверного времени) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Server time as parsed by the mapper. Nothing here adjusts it to local time.
            return mapper.Answer;
        }

        /// Для Запроса 12.0
        public DateTime GetServerDateTime()
        {
            return GetServerDateTime(EndPointsType.Local);
        }

        /// Для Запроса 12.1
        public DateTime GetServerDateTime2(EndPointsType type)
        {
            Ept = type;
            // Request 12.1 asks for the same thing with its own mapper type, so the reply is
            // matched against the 12.1 request type.
            ServerDateTime2Mapper mapper = new ServerDateTime2Mapper();
            Logs.AddMessageToLog("Формируем и посылаем запрос 12.1 (запрос серверного времени) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 12.1
        public DateTime GetServerDateTime2()
        {
            return GetServerDateTime2(EndPointsType.Local);
        }

        /// Для Запроса 13.0
        public int? GetInterfaceTheme(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 13.0 asks for the interface theme.
            InterfaceThemeMapper mapper = new InterfaceThemeMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 13.0 (запрос темы) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Nullable int, so the reply can leave the theme unspecified.
            return mapper.Answer;
        }

        /// Для Запроса 13.0
        public int? GetInterfaceTheme(long terminal_id)
        {
            return GetInterfaceTheme(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 14.0
        public string[] GetBanProviders(long terminalid, EndPointsType type)
        {
            Ept = type;
            // Request 14.0 loads the list of banned providers.
            BanProvidersRequestMapper mapper = new BanProvidersRequestMapper(terminalid);
            Logs.AddMessageToLog("Формируем и посылаем запрос 14.0 (загрузка запрещенных провайдеров) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Provider identifiers as strings.
            return mapper.Answer;
        }

        /// Для Запроса 14.0
        public string[] GetBanProviders(long terminalid)
        {
            return GetBanProviders(terminalid, EndPointsType.Local);
        }

        /// Для Запроса 15.0
        public int GetBankPaymentResult(long terminalid, long transactionNumber, EndPointsType type)
        {
            Ept = type;
            // Request 15.0 asks for the status of a bank payment by its transaction number.
            BankPaymentResultRequestMapper mapper = new BankPaymentResultRequestMapper(terminalid, transactionNumber);
            Logs.AddMessageToLog("Формируем и посылаем запрос 15.0 (определение статуса банковского платежа) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Status code as an int. Its meaning is defined by the mapper and server.
            return mapper.Answer;
        }

        /// Для Запроса 15.0
        public int GetBankPaymentResult(long terminalid, long transactionNumber)
        {
            return GetBankPaymentResult(terminalid, transactionNumber, EndPointsType.Local);
        }

        /// Для Запроса 16.0
        public Dictionary<int, string> GetCheckDuplicateResult(long terminal_id, DateTime paymentDate, long? receiptNumber, string phoneNumber, EndPointsType type)
        {
            Ept = type;
            // Request 16.0 asks for data to reprint a receipt, identified by payment date,
            // optional receipt number and phone number.
            CheckDuplicateResultRequestMapper mapper = new CheckDuplicateResultRequestMapper(terminal_id, paymentDate, receiptNumber, phoneNumber);
            Logs.AddMessageToLog("Формируем и посылаем запрос 16.0 (запрос параметров для дубликата чека) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 16.0
        public Dictionary<int, string> GetBankPaymentResult(long terminal_id, DateTime paymentDate, long? receiptNumber, string phoneNumber)
        {
            // This four-argument overload is named GetBankPaymentResult but forwards to
            // GetCheckDuplicateResult (16.0) over the Local endpoint.
            return GetCheckDuplicateResult(terminal_id, paymentDate, receiptNumber, phoneNumber, EndPointsType.Local);
        }

        /// Для Запроса 17.0
        public IList<CustomProviderCS> GetCustomProviders(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 17.0. Requests 17.1 and 17.2 below return different provider DTO types from
            // separate mappers.
            CustomProvidersMapper mapper = new CustomProvidersMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 17.0 (загрузка кастомных провайдеров) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 17.0
        public IList<CustomProviderCS> GetCustomProviders(long terminal_id)
        {
            return GetCustomProviders(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 17.1
        public IList<CustomProviderMF> GetCustomProvidersMF(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 17.1 returns CustomProviderMF items.
            CustomProvidersMFMapper mapper = new CustomProvidersMFMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 17.1 (загрузка кастомных провайдеров) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 17.1
        public IList<CustomProviderMF> GetCustomProvidersMF(long terminal_id)
        {
            return GetCustomProvidersMF(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 17.2
        public IList<CustomProviderMF2> GetCustomProvidersMF2(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 17.2 returns CustomProviderMF2 items.
            CustomProvidersMF2Mapper mapper = new CustomProvidersMF2Mapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 17.2 (загрузка кастомных провайдеров) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 17.2
        public IList<CustomProviderMF2> GetCustomProvidersMF2(long terminal_id)
        {
            return GetCustomProvidersMF2(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 18.0
        public Dictionary<int, string> GetAdvertisingFiles(long terminal_id, EndPointsType type)
        {
            return new Dictionary<int, string> { { 1, "b1.gif" }, { 2, "b2.gif" }, { 3, "b3.png" }, { 5, "b5.jpg" } };
        }

        /// Для Запроса 18.0
        public Dictionary<int, string> GetAdvertisingFiles(long terminal_id)
        {
            return GetAdvertisingFiles(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 19.0
        public IDictionary<long, bool> GetOnLineCheck(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 19.0 loads which providers use online number checking.
            OnlineCheckNumberModeMapper mapper = new OnlineCheckNumberModeMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 19.0 (загрука провайдеров для он-лайн проверки) серверу");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Maps provider id to a flag from the server.
            return mapper.Answer;
        }

        /// Для Запроса 19.0
        public IDictionary<long, bool> GetOnLineCheck(long terminal_id)
        {
            return GetOnLineCheck(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 20.0
        public IList<ParamsTaskItem> GetParamsTasks(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 20.0 loads parameterised tasks.
            ParamsTasksMapper mapper = new ParamsTasksMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 20.0 (загрузка параметризированных тасков) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 20.0
        public IList<ParamsTaskItem> GetParamsTasks(long terminal_id)
        {
            return GetParamsTasks(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 21.0
        public Dictionary<int, string> GetBanners(long terminal_id, int theme, EndPointsType type, out string guid)
        {
            Ept = type;
            // Request 21.0 requests banners for the given theme.
            BannersMapper mapper = new BannersMapper(terminal_id, theme);
            Logs.AddMessageToLog("Формируем и посылаем запрос 21.0 (запрос рекламных баннеров) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // The guid is copied only after a successful send.
            guid = mapper.GUID;
            // Banner entries keyed by int.
            return mapper.Bans;
        }

        /// Для Запроса 21.0
        public Dictionary<int, string> GetBanners(long terminal_id, int theme, out string guid)
        {
            return GetBanners(terminal_id, theme, EndPointsType.Local, out guid);
        }

        /// Для Запроса 22.0
        public string GetWeatherAsXml(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 22.0 returns the weather as an XML string.
            WeatherMapper mapper = new WeatherMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 22.0 (запрос погоды) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Xml;
        }

        /// Для Запроса 22.0
        public string GetWeatherAsXml(long terminal_id)
        {
            return GetWeatherAsXml(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 23.0
        public string[] GetWhiteList(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 23.0 loads the whitelist of account numbers.
            WhiteListMapper mapper = new WhiteListMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 23.0 (запрос белого списка) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.AccountNumbers;
        }

        /// Для Запроса 23.0
        public string[] GetWhiteList(long terminal_id)
        {
            return GetWhiteList(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 24.0
        public long[] GetRegisteredPayment(long terminal_id, long[] transactions, EndPointsType type)
        {
            Ept = type;
            // Request 24.0 sends a set of transaction numbers and gets back the ones the server
            // has registered.
            PaymentStateListMapper mapper = new PaymentStateListMapper(terminal_id, transactions);
            Logs.AddMessageToLog("Формируем и посылаем запрос 24.0 (запрос статусов платежей) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Transactions the server reports as registered. Any input number not returned here is
            // one the server did not report.
            return mapper.RegisteredTransactions;
        }

        /// Для Запроса 24.0
        public long[] GetRegisteredPayment(long terminal_id, long[] transactions)
        {
            return GetRegisteredPayment(terminal_id, transactions, EndPointsType.Local);
        }

        /// Для Запроса 25.0
        public string[] GetProviderTroublesList(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 25.0 loads the services that are blocked while the printer has errors.
            ProviderTroublesListMapper mapper = new ProviderTroublesListMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 25.0 (запрос провайдеров, блокируемых при ошибках принтера) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Services;
        }

        /// Для Запроса 25.0
        public string[] GetProviderTroublesList(long terminal_id)
        {
            return GetProviderTroublesList(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 26.0
        public Dictionary<long, long> GetBannersBinding(long terminal_id, int theme, EndPointsType type)
        {
            Ept = type;
            // Request 26.0 loads the banner bindings for a theme.
            BannersBindingMapper mapper = new BannersBindingMapper(terminal_id, theme);
            Logs.AddMessageToLog("Формируем и посылаем запрос 26.0 (запрос привязки рекламных баннеров) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Bindings as pairs of long ids.
            return mapper.Bindings;
        }

        /// Для Запроса 26.0
        public Dictionary<long, long> GetBannersBinding(long terminal_id, int theme)
        {
            return GetBannersBinding(terminal_id, theme, EndPointsType.Local);
        }

        /// Для Запроса 27.0
        public void SlotLotoGetPinCode(string phoneNumber, EndPointsType type)
        {
            Ept = type;
            // Request 27.0 only triggers sending a PIN code. There is no result, so returning
            // normally is the only sign of success.
            SlotLotoGetPinCodeMapper mapper = new SlotLotoGetPinCodeMapper(phoneNumber);
            Logs.AddMessageToLog("Формируем и посылаем запрос 27.0 (запрос пин-кода) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
        }

        /// Для Запроса 27.0
        public void SlotLotoGetPinCode(string phoneNumber)
        {
            SlotLotoGetPinCode(phoneNumber, EndPointsType.Local); 
        }

        /// Для Запроса 28.0
        public bool SlotLotoCheckUser(string phoneNumber, string pinCode, EndPointsType type)
        {
            Ept = type;
            // Request 28.0 checks a player by phone number and PIN code.
            SlotLotoCheckUserMapper mapper = new SlotLotoCheckUserMapper(phoneNumber, pinCode);
            Logs.AddMessageToLog("Формируем и посылаем запрос 28.0 (запрос проверки игрока) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Success;
        }

        /// Для Запроса 28.0
        public bool SlotLotoCheckUser(string phoneNumber, string pinCode)
        {
            return SlotLotoCheckUser(phoneNumber, pinCode, EndPointsType.Local); 
        }

        /// Для Запроса 29.0
        public int SlotLotoGetMoney(string phoneNumber, string pinCode, EndPointsType type)
        {
            Ept = type;
            // Request 29.0 asks for a player's available money.
            SlotLotoGetMoneyMapper mapper = new SlotLotoGetMoneyMapper(phoneNumber, pinCode);
            Logs.AddMessageToLog("Формируем и посылаем запрос 29.0 (запрос средств игрока) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.MoneySumm;
        }

        /// Для Запроса 29.0
        public int SlotLotoGetMoney(string phoneNumber, string pinCode)
        {
            // This short overload defaults to Desc, not Local.
            return SlotLotoGetMoney(phoneNumber, pinCode, EndPointsType.Desc); 
        }

        /// Для Запроса 30.0
        public bool SlotLotoAlgorithm(EndPointsType type, out string alg1, out string alg2)
        {
            Ept = type;
            // Request 30.0 takes no arguments and returns two algorithm strings and a work flag.
            SlotLotoAlgorithmMapper mapper = new SlotLotoAlgorithmMapper();
            Logs.AddMessageToLog("Формируем и посылаем запрос 30.0 (запрос X) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Both strings are copied only on success.
            alg1 = mapper.Algorithm1;
            alg2 = mapper.Algorithm2;
            return mapper.MayBeWork;
        }

        /// Для Запроса 30.0
        public bool SlotLotoAlgorithm(out string alg1, out string alg2)
        {
            // Desc is the default endpoint for request 30.0.
            return SlotLotoAlgorithm(EndPointsType.Desc, out alg1, out alg2); 
        }

        /// Для Запроса 31.0
        public bool SendAdvertisingStatistic(EndPointsType type, List<AdvertisingStatisticCS> list)
        {
            Ept = type;
            // Request 31.0 sends click statistics for advertising banners.
            SendAdvertisingStatisticMapper mapper = new SendAdvertisingStatisticMapper(list);
            Logs.AddMessageToLog(string.Format("Формируем и посылаем запрос 31.0 (отслылка статистики кликов по рекламным банерам) серверу."));
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // The server's acceptance flag for the statistics.
            return mapper.Result;
        }

        /// Для Запроса 31.0
        public bool SendAdvertisingStatistic(List<AdvertisingStatisticCS> list)
        {
            return SendAdvertisingStatistic(EndPointsType.Local, list);
        }

        /// Для Запроса 32.0
        public string GetTerminalActions(EndPointsType type)
        {
            Ept = type;
            // Request 32.0 always uses the terminal id from PersonData.
            TerminalActionsMapper mapper = new TerminalActionsMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog(string.Format("Формируем и посылаем запрос 32.0 (получение списка рекламных акций) серверу."));
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // The actions list comes back as a single string.
            return mapper.ParamMessage;
        }

        /// Для Запроса 32.0
        public string GetTerminalActions()
        {
            return GetTerminalActions(EndPointsType.Local);
        }

        /// Для Запроса 33.0
        public bool GetIsWorkFiscalServer(EndPointsType type)
        {
            Ept = type;
            // Request 33.0 checks whether the fiscal server is available.
            IsWorkFiscalServerMapper mapper = new IsWorkFiscalServerMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 33.0 (проверка доступности ФС) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // This log line records only that the call succeeded. The answer itself can still be
            // false.
            Logs.AddMessageToLog("Запрос проверки доступности ФС успешно выполнен.");
            return mapper.IsWorkFiscalServer;
        }

        /// Для Запроса 33.0
        public bool GetIsWorkFiscalServer()
        {
            return GetIsWorkFiscalServer(EndPointsType.Local);
        }

        /// Для Запроса 34.0
        public string GetFiscalizationParams(EndPointsType type)
        {
            Ept = type;
            // Request 34.0 returns the fiscalisation parameters as XML text.
            GetFiscalizationParamsMapper mapper = new GetFiscalizationParamsMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog(string.Format("Формируем и посылаем запрос 34.0 (получение параметров фискализации) серверу."));
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.XmlResult;
        }

        /// Для Запроса 34.0
        public string GetFiscalizationParams()
        {
            return GetFiscalizationParams(EndPointsType.Local);
        }

        /// Для Запроса 35.0
        public FiscalContext GetRemoteFiscalPayment(decimal sum, bool NeedResult, EndPointsType type)
        {
            Ept = type;
            // Terminal id, last transaction and login are read from the shared PersonData and
            // TerminalData stores at call time.
            long terminalId = PersonData.Data.Terminal_id;
            long lastTransaction = TerminalData.Data.Last_transaction;
            string userName = PersonData.Data.Login;
            // A fresh random string for each call. It is both signed and sent, so the digital
            // signature changes every request.
            string random = Security.GetRandomBigPassword();
            string signature = Security.GetDigitalSign(terminalId, userName, random);
            // The last constructor argument is always true, whatever NeedResult is.
            GetFiscalPaymentMapper mapper = new GetFiscalPaymentMapper(terminalId, lastTransaction, sum, userName, signature, random, true);
            string logMessage = string.Format("Формируем и посылаем запрос 35.0 (получение реквизитов фискального чека) серверу. ");
            // NeedResult affects only the log text: a non-urgent request gets "Несрочный"
            // appended. The request itself is the same.
            if (!NeedResult) 
            {
                logMessage += "Несрочный";
            }
            Logs.AddMessageToLog(logMessage);
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // The fiscal result carries its own error code, separate from the header ResultCode
            // that SendMessage already required to be zero.
            FiscalContextResult result = mapper.PaymentData;
            if (result.Error == ErrorCodes.Success) 
            {
                Logs.AddMessageToLog("Запрос получения реквизитов фискального успешно выполнен");
            }
            else 
            {
                // A non-success fiscal error is only logged with its number and description. The
                // method still returns CheckRequisites below, so callers must handle whatever
                // value that error leaves there.
                logMessage = string.Format("Ошибка получения реквизитов чека №{0}. {1}", result.Error, result.ErrorDescription);
                Logs.AddMessageToLog(logMessage);
            }
            return result.CheckRequisites;
        }

        /// Для Запроса 35.0
        public FiscalContext GetRemoteFiscalPayment(decimal sum, bool NeedResult)
        {           
            return GetRemoteFiscalPayment(sum, NeedResult, EndPointsType.Local); 
        }

        /// Для Запроса 36.0
        public bool GetPaymentForTerminalFlag(EndPointsType type)
        {
            Ept = type;
            // Request 36.0 gets the on/off flag for the terminal fee.
            GetPaymentForTerminalFlagMapper mapper = new GetPaymentForTerminalFlagMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 36.0 (получение флага вкл/откл. платы за терминал) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            Logs.AddMessageToLog("Запрос получение флага вкл/откл. платы за терминал выполнен.");
            return mapper.PaymentForTerminalFlag;
        }

        /// Для Запроса 36.0
        public bool GetPaymentForTerminalFlag()
        {
            return GetPaymentForTerminalFlag(EndPointsType.Local);
        }

        /// Для Запроса 37.0
        public int GetThirdButton(EndPointsType type)
        {
            Ept = type;
            // Request 37.0 returns the current value of the third button.
            GetThirdButtonMapper mapper = new GetThirdButtonMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 37.0 (получение значения третьей кнопки) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            Logs.AddMessageToLog("Запрос получение значения третьей кнопки выполнен.");
            return mapper.CurrentThirdButton;
        }

        /// Для Запроса 37.0
        public int GetThirdButton()
        {
            return GetThirdButton(EndPointsType.Local);
        }

        /// Для Запроса 38.0
        public void SlotLotoMoneyOutput(out bool toPhone, out bool toContact)
        {
            // Request 38.0 has no endpoint parameter and always uses Local.
            Ept = EndPointsType.Local;
            SlotLotoMoneyOutputMapper mapper = new SlotLotoMoneyOutputMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 38.0 (получение списка кнопок для перевода денег со СлотЛото) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            Logs.AddMessageToLog("Получение списка кнопок для перевода денег со СлотЛото завершено");
            // The dictionary lookups run after SendMessage and outside its handlers, so any
            // exception from a lookup reaches the caller directly rather than becoming
            // NoSuccessCallException.
            toPhone = mapper.Dict["ToPhone"];
            toContact = mapper.Dict["ToContact"];
        }

        /// Для Запроса 39.0
        public string GetFiscalCheck(EndPointsType type)
        {
            Ept = type;
            // Request 39.0 asks for fiscal receipt data for this terminal.
            GetFiscalCheckMapper mapper = new GetFiscalCheckMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 39.0 (получение данных фискального чека) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            Logs.AddMessageToLog("Запрос получения данных фискального чека выполнен.");
            // Only the mapper's KSFactoryNumber is returned. Other parsed fields are not exposed
            // by this method.
            return mapper.KSFactoryNumber;
        }

        /// Для Запроса 39.0
        public string GetFiscalCheck()
        {
            return GetFiscalCheck(EndPointsType.Local);
        }

        /// Для Запроса 40.0
        public string GetParamsWork(EndPointsType type)
        {
            Ept = type;
            // Request 40.0 returns additional work parameters as one message string.
            ParamsWorkMapper mapper = new ParamsWorkMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 40.0 (получение доп. параметров работы) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            Logs.AddMessageToLog("Запрос получения доп. параметров работы выполнен.");
            return mapper.Message;
        }

        /// Для Запроса 40.0
        public string GetParamsWork()
        {
            return GetParamsWork(EndPointsType.Local);
        }

        /// Для Запроса 41.0
        public bool LegalSupport(EndPointsType type, out string message)
        {
            Ept = type;
            // Request 41.0 checks the LegalSupport connection and returns a bool.
            LegalSupportMapper mapper = new LegalSupportMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 41.0 (проверка подключения к LegalSupport.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            Logs.AddMessageToLog("Запрос проверки подключения к LegalSupport выполнен.");
            // The message is copied only after a successful send.
            message = mapper.Message;
            return mapper.IsConnect;
        }

        /// Для Запроса 41.0
        public bool LegalSupport(out string message)
        {
            return LegalSupport(EndPointsType.Local, out message);
        }

        /// Для Запроса 41.1
        public int LegalSupportAdv(EndPointsType type, out string message)
        {
            Ept = type;
            // Request 41.1 is the extended check and returns an int answer instead of a bool.
            LegalSupportAdvMapper mapper = new LegalSupportAdvMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 41.1 (проверка подключения к LegalSupport)");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            Logs.AddMessageToLog("Запрос проверки подключения к LegalSupport выполнен.");
            message = mapper.Message;
            return mapper.Answer;
        }

        /// Для Запроса 41.1
        public int LegalSupportAdv(out string message)
        {
            return LegalSupportAdv(EndPointsType.Local, out message);
        }

        /// Для Запроса 42.0
        public string GetTerminalCity(EndPointsType type)
        {
            Ept = type;
            // Request 42.0 returns the terminal's city name.
            TerminalCityMapper mapper = new TerminalCityMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 42.0 (запрос города терминала) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            Logs.AddMessageToLog("Запрос получения города терминала выполнен.");
            return mapper.City;
        }

        /// Для Запроса 42.0
        public string GetTerminalCity()
        {
            return GetTerminalCity(EndPointsType.Local);
        }

        /// Для Запроса 43.0
        public ThirdButtonTemplate GetThirdButtonTemplate(EndPointsType type)
        {
            Ept = type;
            // Request 43.0 loads the third-button template.
            ThirdButtonTemplateMapper mapper = new ThirdButtonTemplateMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 43.0 (запрос шаблона третьей кнопки) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            Logs.AddMessageToLog("Запрос получения шаблона третьей кнопки выполнен.");
            // The template object is built here from the mapper's Name and Providers. The
            // ThirdButtonTemplate alias at the top of the file selects the class, not the
            // namespace with the same name.
            return new ThirdButtonTemplate { Name = mapper.Name, Providers = mapper.Providers };
        }

        /// Для Запроса 43.0
        public ThirdButtonTemplate GetThirdButtonTemplate()
        {
            return GetThirdButtonTemplate(EndPointsType.Local);
        }

        /// Для Запроса 44.0
        public bool ValnoRenRegister(EndPointsType type, string phone, out string ErrorMessage)
        {
            Ept = type;
            // Set before sending because it is an out parameter. It is overwritten from the mapper
            // on success.
            ErrorMessage = string.Empty;
            ValnoRenRegisterMapper mapper = new ValnoRenRegisterMapper(phone, PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 44.0 (запрос на регистрацию кошелька) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            Logs.AddMessageToLog("Запрос на регистрацию кошелька выполнен.");
            // The server's error text. It can be non-empty even when the call succeeded, so check
            // it together with the returned OperationResult.
            ErrorMessage = mapper.ErrorMessage;
            return mapper.OperationResult;
        }

        /// Для Запроса 44.0
        public bool ValnoRenRegister(string phone, out string ErrorMessage)
        {
            // This preset is overwritten by the call below on every path that returns.
            ErrorMessage = string.Empty;
            return ValnoRenRegister(EndPointsType.Local, phone, out ErrorMessage);
        }

        /// Для Запроса 45.0
        public bool ValnoRenRemindPassword(EndPointsType type, string phone, out string ErrorMessage)
        {
            Ept = type;
            ErrorMessage = string.Empty;
            // Request 45.0 sends only the phone number, with no terminal id, unlike request 44.0.
            ValnoRenRemindPasswordMapper mapper = new ValnoRenRemindPasswordMapper(phone);
            Logs.AddMessageToLog("Формируем и посылаем запрос 45.0 (запрос напоминания пароля кошелька) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            Logs.AddMessageToLog("Запрос напоминания пароля кошелька выполнен.");
            ErrorMessage = mapper.ErrorMessage;
            return mapper.OperationResult;
        }

        /// Для Запроса 45.0
        public bool ValnoRenRemindPassword(string phone, out string ErrorMessage)
        {
            ErrorMessage = string.Empty;
            return ValnoRenRemindPassword(EndPointsType.Local, phone, out ErrorMessage);
        }

        /// Для Запроса 46.0
        public bool GetCreditBannerVisibility(EndPointsType type)
        {
            Ept = type;
            // Request 46.0 asks whether the credit application banner should be shown.
            CreditBannerVisibilityMapper mapper = new CreditBannerVisibilityMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 46.0 (запрос необходимости отображения заявок на кредиты) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            Logs.AddMessageToLog("Запрос серверу о необходимости отображения заявок на кредиты выполнен.");
            return mapper.CreditBannerVisibility;
        }

        /// Для Запроса 46.0
        public bool GetCreditBannerVisibility()
        {
            return GetCreditBannerVisibility(EndPointsType.Local);
        }

        /// Для Запроса 47.0
        public void BannerGetPinCode(string phoneNumber, EndPointsType type)
        {
            Ept = type;
            // Request 47.0 is a fire-and-forget PIN request. Returning normally means success.
            BannerGetPinCodeMapper mapper = new BannerGetPinCodeMapper(phoneNumber);
            Logs.AddMessageToLog("Формируем и посылаем запрос 47.0 (запрос пин-кода) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
        }

        /// Для Запроса 47.0
        public void BannerGetPinCode(string phoneNumber)
        {
            BannerGetPinCode(phoneNumber, EndPointsType.Local);
        }

        /// Для Запроса 48.0
        public string[] GetPromotionBanner(long terminalNumber, EndPointsType type)
        {
            Ept = type;
            // Request 48.0 loads promotion banners for the given terminal number.
            PromotionDataMapper mapper = new PromotionDataMapper(terminalNumber);
            Logs.AddMessageToLog("Формируем и посылаем запрос 48.0 (получение промо баннеров) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Promotion;
        }

        /// Для Запроса 48.0
        public string[] GetPromotionBanner(long terminalNumber)
        {
            return GetPromotionBanner(terminalNumber, EndPointsType.Local);
        }

        /// Для Запроса 49.0
        public bool LoginLorraRel(string phone, string password, EndPointsType type, out string errorDescription, out decimal balance, out string[] topProviders)
        {
            Ept = type;
            // Request 49.0 is a wallet login by phone and password.
            LoginLorraRelMapper mapper = new LoginLorraRelMapper(phone, password);
            Logs.AddMessageToLog("Формируем и посылаем запрос 49.0 (входа в КитМани кошелек) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Error text, balance and top providers are copied only on success. Result tells
            // whether the login was accepted.
            errorDescription = mapper.ErrorDescription;
            balance = mapper.Balance;
            topProviders = mapper.TopProviders;
            return mapper.Result;
        }

        /// Для Запроса 49.0
        public bool LoginLorraRel(string phone, string password, out string errorDescription, out decimal balance, out string[] topProviders)
        {
            return LoginLorraRel(phone, password, EndPointsType.Local, out errorDescription, out balance, out topProviders);
        }

        /// Для Запроса 50.0
        public decimal GetLorraRelBalance(string phonenumber, string password, EndPointsType type, out string errorDescription)
        {
            Ept = type;
            // Request 50.0 queries the wallet balance with the same phone and password.
            BalanceLorraRelMapper mapper = new BalanceLorraRelMapper(phonenumber, password);
            Logs.AddMessageToLog("Формируем и посылаем запрос 50.0 (баланса КитМани) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Check errorDescription alongside the balance, because a successful call can still
            // carry a server error text.
            errorDescription = mapper.ErrorDescription;
            return mapper.Balance;
        }

        /// Для Запроса 50.0
        public decimal GetLorraRelBalance(string phonenumber, string password, out string errorDescription)
        {
            return GetLorraRelBalance(phonenumber, password, EndPointsType.Local, out errorDescription);
        }

        /// Для Запроса 51.0
        public PaymentResult SendLorraRelPayments(string phonenumber, string password, KitPayment payment, EndPointsType type)
        {
            Ept = type;
            // Request 51.0 sends one wallet payment.
            SendPaymentLorraRelMapper mapper = new SendPaymentLorraRelMapper(phonenumber, password, payment);
            Logs.AddMessageToLog("Формируем и посылаем запрос 51.0 (отсыл платежа КитМани) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // The payment outcome object parsed from the reply.
            return mapper.PResult;
        }

        /// Для Запроса 51.0
        public PaymentResult SendLorraRelPayments(string phonenumber, string password, KitPayment payment)
        {
            return SendLorraRelPayments(phonenumber, password, payment, EndPointsType.Local);
        }

        /// Для Запроса 52.0
        public ReportRow[] GetReportLorraRel(string phone, string password, int reportType, EndPointsType type)
        {
            Ept = type;
            // Request 52.0 asks for a wallet report. reportType selects the report on the server
            // side.
            GetReportLorraRelMapper mapper = new GetReportLorraRelMapper(phone, password, reportType);
            Logs.AddMessageToLog("Формируем и посылаем запрос 52.0 (отчет КитМани) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Rows;
        }

        /// Для Запроса 52.0
        public ReportRow[] GetReportLorraRel(string phone, string password, int reportType)
        {
            return GetReportLorraRel(phone, password, reportType, EndPointsType.Local);
        }

        /// Для Запроса 53.0
        public string[] GetBlackList(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 53.0 loads the blacklist of account numbers, the counterpart of request
            // 23.0.
            BlackListMapper mapper = new BlackListMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 53.0 (запрос черного списка) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.AccountNumbers;
        }

        /// Для Запроса 53.0
        public string[] GetBlackList(long terminal_id)
        {
            return GetBlackList(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 54.0
        public List<ArchivalPayment> GetPaymentBase(long terminal_id, DateTime lastPaymentDate, EndPointsType type)
        {
            Ept = type;
            // Request 54.0 loads archived payments newer than lastPaymentDate.
            PaymentBaseMapper mapper = new PaymentBaseMapper(terminal_id, lastPaymentDate);
            Logs.AddMessageToLog("Формируем и посылаем запрос 54.0 (запрос базы плательщиков) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Payments;
        }

        /// Для Запроса 54.0
        public List<ArchivalPayment> GetPaymentBase(long terminal_id, DateTime lastPaymentDate)
        {
            return GetPaymentBase(terminal_id, lastPaymentDate, EndPointsType.Local);
        }

        /// Для Запроса 55.0
        public void UserSmsDeny(long terminal_id, string PhoneNumber, EndPointsType type)
        {
            Ept = type;
            // Request 55.0 records that the client refused SMS. There is no result beyond
            // transport success.
            UserSmsDenyBaseMapper mapper = new UserSmsDenyBaseMapper(terminal_id, PhoneNumber);
            Logs.AddMessageToLog("Формируем и посылаем запрос 55.0 (отказ клиента от СМС) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
        }

        /// Для Запроса 55.0
        public void UserSmsDeny(long terminal_id, string PhoneNumber)
        {
            UserSmsDeny(terminal_id, PhoneNumber, EndPointsType.Local);
        }

        /// Для Запроса 56.0
        public void GetGlobalSixthProvider(long terminal_id, out string top6, EndPointsType type)
        {
            Ept = type;
            // Request 56.0 returns the sixth provider as a string.
            GlobalSixthProviderMapper mapper = new GlobalSixthProviderMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 56.0 (запрос шестого провайдера) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Assigned only on success. On failure the method throws before this line.
            top6 = mapper.Top6Provider;
        }

        /// Для Запроса 56.0
        public void GetGlobalSixthProvider(long terminal_id, out string top6)
        {
            GetGlobalSixthProvider(terminal_id, out top6, EndPointsType.Local);
        }

        /// Для Запроса 57.0
        public long[] GetAdditionalTop(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 57.0 returns additional top-provider ids.
            MoreTopProviderMapper mapper = new MoreTopProviderMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 57.0 (запрос дополнительных TOP провайдеров) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.MoreTopProvider;
        }

        /// Для Запроса 57.0
        public long[] GetAdditionalTop(long terminal_id)
        {
            return GetAdditionalTop(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 58.0
        public bool LoginSpeedTrader(string phone, string password, EndPointsType type, out string errorDescription, out decimal balance)
        {
            Ept = type;
            // Request 58.0 logs a user in to SpeedTrader.
            GetSpeedTraderMapper mapper = new GetSpeedTraderMapper(phone, password);
            Logs.AddMessageToLog("Формируем и посылаем запрос 58.0 (авторизация пользователя в SpeedTrader) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Error text and balance are copied only on success. Result tells whether
            // authorisation passed.
            errorDescription = mapper.ErrorDescription;
            balance = mapper.Balance;
            return mapper.Result;
        }

        /// Для Запроса 58.0
        public bool LoginSpeedTrader(string phone, string password, out string errorDescription, out decimal balance)
        {
            return LoginSpeedTrader(phone, password, EndPointsType.Local, out errorDescription, out balance);
        }

        /// Для Запроса 59.0
        public bool SpeedTraderWriteOff(string phone, string password, bool testOnly, decimal summ, EndPointsType type, out string errorDescription, out decimal balance)
        {
            Ept = type;
            // Request 59.0 either checks or performs a write-off of summ from the trader's
            // balance, depending on testOnly. The terminal id comes from PersonData.
            SpeedTraderWriteOffMapper mapper = new SpeedTraderWriteOffMapper(phone, password, testOnly, PersonData.Data.Terminal_id, summ);
            Logs.AddMessageToLog("Формируем и посылаем запрос 59.0 (списание(проверка) с баланса трейдера SpeedTrader) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Balance is the value reported by the server after the operation or check.
            errorDescription = mapper.ErrorDescription;
            balance = mapper.Balance;
            return mapper.Result;
        }

        /// Для Запроса 59.0
        public bool SpeedTraderWriteOff(string phone, string password, bool testOnly, decimal summ, out string errorDescription, out decimal balance)
        {
            return SpeedTraderWriteOff(phone, password, testOnly, summ, EndPointsType.Local, out errorDescription, out balance);
        }

        /// Для Запроса 60.0
        public long SpeedTraderRegistration(string phone, EndPointsType type)
        {
            Ept = type;
            // Request 60.0 registers a trader by phone number.
            SpeedTraderRegistrationMapper mapper = new SpeedTraderRegistrationMapper(phone);
            Logs.AddMessageToLog("Формируем и посылаем запрос 60.0 (регистрация трейдера SpeedTrader) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // A long result code from the server.
            return mapper.Result;
        }

        /// Для Запроса 60.0
        public long SpeedTraderRegistration(string phone)
        {
            return SpeedTraderRegistration(phone, EndPointsType.Local);
        }

        /// Для Запроса 61.0
        public long SpeedTraderRemindPassword(string phone, EndPointsType type)
        {
            Ept = type;
            // Request 61.0 asks the server to remind a trader of the password.
            SpeedTraderRemindPasswordMapper mapper = new SpeedTraderRemindPasswordMapper(phone);
            Logs.AddMessageToLog("Формируем и посылаем запрос 61.0 (напомнить пароль трейдера SpeedTrader) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Result;
        }

        /// Для Запроса 61.0
        public long SpeedTraderRemindPassword(string phone)
        {
            return SpeedTraderRemindPassword(phone, EndPointsType.Local);
        }

        /// Для Запроса 62.0
        public bool GetQiwiPredprocessing(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 62.0 asks whether QIWI pre-processing is used for this terminal.
            QiwiPredprocessingMapper mapper = new QiwiPredprocessingMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 62.0 (запрос использования предпроцессинга QIWI) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 62.0
        public bool GetQiwiPredprocessing(long terminal_id)
        {
            return GetQiwiPredprocessing(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 63.0
        public long AuthorizeTrader(string phone, string password, EndPointsType type)
        {
            Ept = type;
            // Request 63.0 authorises a trader by phone and password.
            AuthorizeTraderMapper mapper = new AuthorizeTraderMapper(phone, password);
            Logs.AddMessageToLog("Формируем и посылаем запрос 63.0 (запрос авторизации трейдера) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // A long result from the mapper.
            return mapper.Result;
        }

        /// Для Запроса 63.0
        public long AuthorizeTrader(string phone, string password)
        {
            return AuthorizeTrader(phone, password, EndPointsType.Local);
        }

        /// Для Запроса 64.0
        public bool TraderPing(EndPointsType type)
        {
            Ept = type;
            // Request 64.0 is a connectivity check for SpeedTrader and takes no arguments.
            TraderPingMapper mapper = new TraderPingMapper();
            Logs.AddMessageToLog("Формируем и посылаем запрос 64.0 (запрос проверки связи SpeedTrader) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Result;
        }

        /// Для Запроса 64.0
        public bool TraderPing()
        {
            return TraderPing(EndPointsType.Local);
        }

        /// Для Запроса 65.0
        public DateTime GetSpeedTraderDateTime(EndPointsType type)
        {
            Ept = type;
            // Request 65.0 asks for SpeedTrader's time.
            SpeedTraderDateTimeMapper mapper = new SpeedTraderDateTimeMapper();
            Logs.AddMessageToLog("Формируем и посылаем запрос 65.0 (запрос времени SpeedTrader) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 65.0
        public DateTime GetSpeedTraderDateTime()
        {
            return GetSpeedTraderDateTime(EndPointsType.Local);
        }

        /// Для Запроса 66.0
        public DailyCurrencyRate[] GetDailyCurrencyDates(EndPointsType type)
        {
            Ept = type;
            // Request 66.0 loads start-of-day currency rates.
            GetDailyCurrencyRateMapper mapper = new GetDailyCurrencyRateMapper();
            Logs.AddMessageToLog("Формируем и посылаем запрос 66.0 (запрос курсов начала дня SpeedTrader) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Rows;
        }

        /// Для Запроса 66.0
        public DailyCurrencyRate[] GetDailyCurrencyDates()
        {
            return GetDailyCurrencyDates(EndPointsType.Local);
        }

        /// Для Запроса 67.0
        public CurrencyRateBalanceResponse GetCurrencyRateBalance(long traderId, EndPointsType type)
        {
            Ept = type;
            // Request 67.0 loads the latest rates and balance for one trader.
            GetCurrencyRateBalanceMapper mapper = new GetCurrencyRateBalanceMapper(traderId);
            Logs.AddMessageToLog("Формируем и посылаем запрос 67.0 (запрос последних курсов дня SpeedTrader) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 67.0
        public CurrencyRateBalanceResponse GetCurrencyRateBalance(long traderId)
        {
            return GetCurrencyRateBalance(traderId, EndPointsType.Local);
        }

        /// Для Запроса 68.0
        public CurrencyRateBalanceResponse GetNextCurrencyRateBalance(long traderId, EndPointsType type)
        {
            Ept = type;
            // Request 68.0 fetches the next rates and balance. Unlike most requests it writes no
            // log line before sending.
            GetNextCurrencyRateBalanceMapper mapper = new GetNextCurrencyRateBalanceMapper(traderId);
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 68.0
        public CurrencyRateBalanceResponse GetNextCurrencyRateBalance(long traderId)
        {
            return GetNextCurrencyRateBalance(traderId, EndPointsType.Local);
        }

        /// Для Запроса 70.0
        public string[] GetLastChatMessages(EndPointsType type)
        {
            Ept = type;
            // Request 70.0 fetches recent chat messages, also without a log line.
            GetLastChatMessagesMapper mapper = new GetLastChatMessagesMapper();
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 70.0
        public string[] GetLastChatMessages()
        {
            return GetLastChatMessages(EndPointsType.Local);
        }

        /// Для Запроса 71.0
        public string[] GetLoggedInUsers(EndPointsType type)
        {
            Ept = type;
            // Request 71.0 fetches the logged-in users, also without a log line.
            GetLoggedInUsersMapper mapper = new GetLoggedInUsersMapper();
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 71.0
        public string[] GetLoggedInUsers()
        {
            return GetLoggedInUsers(EndPointsType.Local);
        }

        /// Для Запроса 69.0
        public long MakeDealSpeedTrader(long traderId,
            int currency,
            decimal amount,
            int factor,
            DateTime clientTime,
            DateTime realClientTime,
            decimal fundRate,
            byte fundType,
            byte hallType,
            EndPointsType type)
        {
            // Request 69.0 places a deal. All nine deal values go to the mapper unchanged and no
            // log line is written.
            Ept = type;
            MakeDealSpeedTraderMapper mapper = new MakeDealSpeedTraderMapper(
                traderId, currency, amount, factor, clientTime, realClientTime, fundRate, fundType, hallType);
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // The long result the server returned for the deal.
            return mapper.Result;
        }

        /// Для Запроса 69.0
        public long MakeDealSpeedTrader(long traderId,
            int currency,
            decimal amount,
            int factor,
            DateTime clientTime,
            DateTime realClientTime,
            decimal fundRate,
            byte fundType,
            byte hallType)
        {
            return MakeDealSpeedTrader(traderId, currency, amount, factor, clientTime, realClientTime, fundRate, fundType, hallType, EndPointsType.Local);
        }

        /// Для Запроса 72.0
        public long CreateDemoTrader(EndPointsType type)
        {
            Ept = type;
            // Request 72.0 creates a demo account using the terminal id from PersonData.
            CreateDemoTraderMapper mapper = new CreateDemoTraderMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 72.0 (запрос создания демо-счета SpeedTrader) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Result;
        }

        /// Для Запроса 72.0
        public long CreateDemoTrader()
        {
            return CreateDemoTrader(EndPointsType.Local);
        }

        /// Для Запроса 73.0
        public string[] GetLastTraderProfit(EndPointsType type)
        {
            Ept = type;
            // Request 73.0 loads recent trader deals.
            GetLastTraderProfitMapper mapper = new GetLastTraderProfitMapper();            
            Logs.AddMessageToLog("Формируем и посылаем запрос 73.0 (запрос последних сделок SpeedTrader) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 73.0
        public string[] GetLastTraderProfit()
        {
            return GetLastTraderProfit(EndPointsType.Local);
        }

        /// Для Запроса 74.0
        public string[] GetMaxTraderProfit(EndPointsType type)
        {
            Ept = type;
            // Request 74.0 loads top trader results.
            GetMaxTraderProfitMapper mapper = new GetMaxTraderProfitMapper();
            Logs.AddMessageToLog("Формируем и посылаем запрос 74.0 (запрос топов SpeedTrader) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 74.0
        public string[] GetMaxTraderProfit()
        {
            return GetMaxTraderProfit(EndPointsType.Local);
        }

        /// Для Запроса 75.0
        public bool GetSTBannerVisibility(EndPointsType type)
        {
            Ept = type;
            // Request 75.0 asks whether the banner should be displayed for this terminal.
            GetSTBannerVisibilityMapper mapper = new GetSTBannerVisibilityMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 75.0 (запрос отображения банера ST) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 75.0
        public bool GetSTBannerVisibility()
        {
            return GetSTBannerVisibility(EndPointsType.Local);
        }

        /// Для Запроса  76.0
        public bool GetCityGwAccess(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 76.0 checks gateway access and writes no log line before sending.
            CityGwAccessMapper mapper = new CityGwAccessMapper(terminal_id);
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса  76.0
        public bool GetCityGwAccess(long terminal_id)
        {
            return GetCityGwAccess(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 77.0
        public bool BdpnRequestOnline(string account, out string ServiceId, EndPointsType type)
        {
            Ept = type;
            // Request 77.0 sends an account number for an online lookup.
            BdpnRequestMapper mapper = new BdpnRequestMapper(account);
            Logs.AddMessageToLog("Формируем и посылаем запрос 77.0 (запрос БДПН - онлайн) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // The service id is copied only on success. The bool answer is returned separately.
            ServiceId = mapper.ServiceId;
            return mapper.Answer;
        }

        /// Для Запроса 77.0
        public bool BdpnRequestOnline(string account, out string ServiceId)
        {
            return BdpnRequestOnline(account, out ServiceId, EndPointsType.Local);
        }

        /// Для Запроса 78.0
        public string GetRegistrySetting(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 78.0 returns the autostart setting as a string.
            RegistrySettingMapper mapper = new RegistrySettingMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 78.0 (запрос настройки автозапуска) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }
        
        /// Для Запроса 78.0
        public string GetRegistrySetting(long terminal_id)
        {
            return GetRegistrySetting(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 79.0
        public Dictionary<int, bool> GetBanknotesSetting(long terminal_id, EndPointsType type)
        {
            Ept = type;
            // Request 79.0 returns the banknotes the terminal may accept.
            BanknotesSettingMapper mapper = new BanknotesSettingMapper(terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 79.0 (запрос доступных для приема купюр) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // Keyed by an int banknote identifier with an accept flag for each.
            return mapper.Answer;
        }

        /// Для Запроса 79.0
        public Dictionary<int, bool> GetBanknotesSetting(long terminal_id)
        {
            return GetBanknotesSetting(terminal_id, EndPointsType.Local);
        }

        /// Для Запроса 80.0
        public bool ChangeKarTelTariff(string phoneNumber, string tariffCode, EndPointsType type)
        {
            Ept = type;
            // Request 80.0 asks to change a phone number's tariff to tariffCode.
            KarTelTariffMapper mapper = new KarTelTariffMapper(phoneNumber, tariffCode);
            Logs.AddMessageToLog("Формируем и посылаем запрос 80.0 (запрос смены тарифа Кар-Тел) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 80.0
        public bool ChangeKarTelTariff(string phoneNumber, string tariffCode)
        {
            return ChangeKarTelTariff(phoneNumber, tariffCode, EndPointsType.Local);
        }

        /// Для Запроса 81.0
        public bool GetChurchBannerVisibility(EndPointsType type)
        {
            Ept = type;
            // Request 81.0 asks whether the banner should be displayed for this terminal.
            GetChurchBannerVisibilityMapper mapper = new GetChurchBannerVisibilityMapper(PersonData.Data.Terminal_id);
            Logs.AddMessageToLog("Формируем и посылаем запрос 81.0 (запрос отображения цековного банера) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 81.0
        public bool GetChurchBannerVisibility()
        {
            return GetChurchBannerVisibility(EndPointsType.Local);
        }

        /// Для Запроса 83.0
        public string SendCashregisterCheck(long terminalId, long transactionId, List<FiscalSubject> subjects, EndPointsType type)
        {
            Ept = type;
            // Request 83.0 sends cash-register check data for a transaction. Like requests
            // 68.0–71.0 it writes no log line.
            CashregisterCheckMapper mapper = new CashregisterCheckMapper(terminalId, transactionId, subjects);
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            // The server's response text for the check.
            return mapper.Response;
        }

        /// Для Запроса 83.0
        public string SendCashregisterCheck(long terminalId, long transactionId, List<FiscalSubject> subjects)
        {
            return SendCashregisterCheck(terminalId, transactionId, subjects, EndPointsType.Local);
        }

        /// Для Запроса 87.0
        public bool SendCheckToEmail(string email, string checkText, EndPointsType type)
        {
            Ept = type;
            // Request 87.0 sends the receipt text to the given e-mail address.
            EmailCheckMapper mapper = new EmailCheckMapper(email, checkText);
            Logs.AddMessageToLog("Формируем и посылаем запрос 87.0 (отправка чека на e-mail) серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 87.0
        public bool SendCheckToEmail(string email, string checkText)
        {
            return SendCheckToEmail(email, checkText, EndPointsType.Local);
        }

        /// Для Запроса 89.0
        public KzFiscalBillModel FiscalKzOperation(KzFiscalOperation operation)
        {
            return null;
        }

        /// Для Запроса 90.0
        public string GetBindingsDictionary(int part_number, int buffer_size, EndPointsType type)
        {
            Ept = type;
            // Request 90.0 fetches one block of the bindings dictionary, paged like request 5.1.
            BindingsDictionaryMapper mapper = new BindingsDictionaryMapper(part_number, buffer_size);
            // As in request 5.1, part_number is zero-based and logged plus one.
            Logs.AddMessageToLog("Формируем и посылаем запрос 90.0 (запрос словапя привязок, часть №" + (part_number + 1) + ") серверу.");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 90.0
        public string GetBindingsDictionary(int part_number, int buffer_size)
        {
            return GetBindingsDictionary(part_number, buffer_size, EndPointsType.Local);
        }

        /// Для Запроса 91.0
        public bool GetNoWorkPing(long terminalId, EndPointsType type)
        {
            Ept = type;
            // Request 91.0 is a connection check sent with the given terminal id.
            NoWorkPingMapper mapper = new NoWorkPingMapper(terminalId);
            Logs.AddMessageToLog("Формируем и посылаем запрос 91.0 (запрос качевства связи серверу");
            if (!SendMessage(mapper))
            {
                throw new NoSuccessCallException();
            }
            return mapper.Answer;
        }

        /// Для Запроса 91.0
        public bool GetNoWorkPing(long terminalId)
        {
            return GetNoWorkPing(terminalId, EndPointsType.Local);
        }

        /// Для Запроса 92.0
        public bool GetLorraRelNews(out NewsLine[] news)
        {
            news = new NewsLine[1] {new NewsLine()
            {
                Date = DateTime.Now,
                Title = "Туроператоры теперь и в Lorrarel",
                Text = "Наш сервис пополнился уникальными провайдерами! Теперь Вы можете оплачивать туристические заявки"
            }};
            return true;
        }

         /// Для Запроса 93.0
        public bool GetLorraRelPromo(out Promo[] promo)
        {
            promo = null;
            return false;
        }

        /// <summary>
        /// Carries out one request/response exchange for a mapper. It returns true only when the
        /// reply passes every check and the mapper has processed it, or when the reply has no
        /// sub-response. Every exception it catches is logged and turned into false, so callers see
        /// only the bool.
        /// </summary>
        private bool SendMessage(ITypeDTOMapper mapper)
        {
            // Reset first so the flag always describes this call only.
            IsSpecialErrorFlag = false;

            try
            {
                // A new header with a fresh random value and signature is built for every request.
                Request req = new Request(this.GetRequestHeader());

                // getDTO builds the request body. Any exception from it or from the steps below,
                // up to the proxy call, is caught by the outer handlers.
                BaseDTO subRequest = mapper.getDTO();
                // The request type is saved so the reply can be matched against it after sending.
                string subrequesttype = subRequest.RequestType;
                // An invalid body fails before any proxy is created. The outer
                // ServiceLayerException handler logs the message and the method returns false.
                if (!subRequest.IsValid)
                    throw new ServiceLayerException("Не правильно подписан");
                // The body is signed with PasswordForSelfSignedObject. The same MakeSign with the
                // same password verifies the reply body further down.
                subRequest.Sign = subRequest.MakeSign(PersonData.Data.PasswordForSelfSignedObject);
                req.AddSubRequest(subRequest);

                // The request is serialised into a SOAP message before a proxy is obtained.
                Message outgoingMessage = GetOutgoingMessage(req);
                // The endpoint is whatever Ept holds now, so the calling method must set Ept
                // before this point.
                IRouterService proxy = proxyBuilder.getService(Ept);

                // A null proxy is treated as fatal, but the exception thrown in the else branch is
                // caught by the outer handler, so it still ends as false.
                if (proxy != null)
                {
                    Message incomingMessage = null;

                    try
                    {
                        // One timestamp serves both call-time properties, so they can be compared
                        // for equality.
                        DateTime caltime = DateTime.Now;
                        LastCallTime = caltime;
                        incomingMessage = proxy.SendMessage(outgoingMessage);
                        // Set as soon as the transport returns, before any content checks.
                        LastSuccessCallTime = caltime;
                        // An empty or fault reply becomes a SoapException. The matching catch
                        // below logs it as a SOAP format error.
                        if (incomingMessage.IsEmpty)
                        {
                            throw new SoapException("incomingMessage.IsEmpty");
                        }
                        if (incomingMessage.IsFault)
                        {
                            throw new SoapException("incomingMessage.IsFault.  " + incomingMessage.ToString());
                        }

                        // GetResponse returns null instead of throwing when the reply cannot be
                        // deserialised.
                        Response response = GetResponse(incomingMessage);
                        if (response == null)
                        {
                            throw new ServiceLayerException("Ответ неверным протоколом!");
                        }
                        ResponseHeader header = response.Header;
                        // The event fires with every result code, including non-zero ones, before
                        // the code is checked. Handlers therefore learn about server errors even
                        // though the call then fails. An exception from a handler ends in the
                        // generic catch and sets IsSpecialErrorFlag.
                        if (onServerAnswerReturned != null)
                        {
                            onServerAnswerReturned(header.ResultCode);
                        }

                        // Any non-zero code fails the call. The message text of this exception is
                        // matched in the ServiceLayerException catch below.
                        if (header.ResultCode != 0)
                        {
                            throw new ServiceLayerException("Сервер вернул ошибку номер " + header.ResultCode);
                        }
                        if (!header.IsValid)
                        {
                            throw new ServiceLayerException("Заголовок не корректен");
                        }
                        // The expected header signature is recomputed from the result code,
                        // balance, overdraft and salt. Commas are replaced with dots so that,
                        // under a culture with a comma decimal separator, a balance of 100.5 signs
                        // as "100.5" instead of "100,5".
                        string header_sign = Security.GetSignForResponse(PersonData.Data.PasswordForSign, PersonData.Data.Login, header.ResultCode.ToString(), header.Balance.ToString().Replace(',', '.'), header.Overdraft.ToString().Replace(',', '.'), header.Salt);
                        // A mismatch rejects the whole reply, even though the result code was
                        // zero.
                        if (header.Sign != header_sign)
                        {
                            throw new ServiceLayerException("Цифровая подпись сообщения не верна!");
                        }

                        // The checks below run only when the reply has a body.
                        BaseDTO dto = response.SubResponse;
                        // This early return happens before the balance update and the balance
                        // event, so replies without a body leave App.BalanceForLog unchanged and
                        // do not raise onServerGetBalance.
                        if (dto == null) // если в ответе пустой sub_res то не смотри в него, считай что все окей
                        {
                            return true;
                        }

                        // The body must pass its own validity check before its signature is
                        // compared.
                        if (!dto.IsValid)
                        {
                            throw new ServiceLayerException("Тело сообщения не корректно");
                        }
                        // The reply body's signature must match the one recomputed with the shared
                        // password used for the request body.
                        if (dto.Sign != dto.MakeSign(PersonData.Data.PasswordForSelfSignedObject))
                        {
                            throw new ServiceLayerException("Неверная подпись тела сообщения.");
                        }
                        // A reply for another request type is rejected even when it is validly
                        // signed.
                        if (subrequesttype != dto.RequestType)
                        {
                            throw new ServiceLayerException("Сервер отвечает неверным форматом.");
                        }

                        // Any exception from the mapper's parsing is rethrown as a
                        // ServiceLayerException with a version-mismatch message. The original
                        // exception text is not logged.
                        try
                        {
                            mapper.Process(dto);
                        }
                        catch (Exception ex)
                        {
                            throw new ServiceLayerException("DTO не соответсвует заявленной версии запроса");
                        }

                        // The logged balance is Balance minus Overdraft, so a balance of 150.00
                        // with an overdraft of 50.00 gives 100.00.
                        Integrator.App.BalanceForLog = header.Balance - header.Overdraft;
                        // The event gets the raw balance and overdraft, not the difference.
                        if (onServerGetBalance != null)
                        {
                            onServerGetBalance(header.Balance, header.Overdraft);
                        }

                        // The finally block below still runs, so the proxy is handed to the
                        // destroyer on success too.
                        return true;
                    }
                    catch (SoapException ex1)
                    {
                        // SOAP errors go to the programmer log with details and to the main log as
                        // a generic line.
                        Logs.AddToProgrammerLog(ex1.Message);
                        Logs.AddMessageToLog("Ошибки в форматах запроса/ответа протокола SOAP");
                    }
                    catch (ServiceLayerException ex1)
                    {
                        // Server error-code exceptions are skipped here because the code was
                        // already passed to onServerAnswerReturned. All other service-layer
                        // messages are written to the programmer log.
                        if (!ex1.Message.Contains("ошибку номер"))
                        {
                            Logs.AddToProgrammerLog(ex1.Message);
                        }
                    }
                    catch (CommunicationException ex1)
                    {
                        // Смена адреса
                        if (!ex1.Message.Contains("secured fault was received from"))
                        {
                            // Without the secured-fault text, the failure is treated as no answer.
                            // ServiceExchange switches the active service so that later calls use
                            // another one, but this call still returns false.
                            Logs.AddMessageToLog("Нет ответа от сервера.");
                            proxyBuilder.ServiceExchange();
                            Logs.AddMessageToLog("Смена активного сервиса.");
                        }
                        else
                        {
                            // A secured fault queues terminal task 80, which the following log
                            // line reports as a time-synchronisation task. The active service is
                            // not switched in this branch.
                            pelranix.TerminalTask.AddTask(80);
                            try
                            {
                                Logs.AddToProgrammerLog("SecurityMarker exception: " + ex1.Message);
                            }
                            catch { }
                            Logs.AddMessageToLog("Невозможно выполнить запрос по защищенному каналу. Сработал один из маркеров безопасности.");
                            Logs.AddMessageToLog("Даем задание на синхронизацию времени");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // A timeout is recognised only by this text in the exception message and
                        // is logged briefly. Any other exception is logged with its message.
                        if (ex.Message.Contains("The request channel timed out while waiting for a reply after"))
                        {
                            Logs.AddMessageToLog("Таймаут запроса!");
                        }
                        else
                        {
                            Logs.AddToProgrammerLog(ex.Message);
                            Logs.AddMessageToLog("Ошибка при формировании/посылке запроса.");
                        }
                        // The only place the flag is set, covering timeouts and any exception not
                        // caught by the more specific handlers above.
                        IsSpecialErrorFlag = true;
                    }
                    finally
                    {
                        // Runs for every outcome once a proxy exists, including both return true
                        // paths.
                        proxyDestroyer.DestroyProxyObject(proxy);
                    }
                }
                else
                {
                    // Logged here because the outer ServiceLayerException handler writes the
                    // message only to the main log.
                    Logs.AddToProgrammerLog("Фатальная ошибка. null proxy");
                    throw new ServiceLayerException("Фатальная ошибка. null proxy");
                }
            }
            catch (ServiceLayerException ex1)
            {
                // The handler's own logging is wrapped so that a logging failure cannot escape
                // SendMessage.
                try
                {
                    // Breaks into an attached debugger. Without a debugger this line has no
                    // effect.
                    if (System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();
                    Logs.AddMessageToLog(ex1.Message);
                }
                catch { }
            }
            catch (System.Exception ex)
            {
                try
                {
                    if (System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();
                    // Unexpected exceptions from header building, serialisation or signing reach
                    // this handler and are logged in full.
                    Logs.AddToExceptionLog(ex);
                    Logs.AddToProgrammerLog("private void SendMessage(ITypeDTOMapper mapper)");
                }
                catch { }
            }
            // Reached after every caught failure, inner or outer.
            return false;
        }

        private RequestHeader GetRequestHeader()
        {
            // A new random value for each request. It is sent in the header and included in the
            // signature, so no two requests carry the same signature.
            string R = Security.GetRandomBigPassword();
            // The signature covers the sign password, login, terminal id, random value and
            // software version. Changing any of these, including software_version, changes the
            // signature.
            RequestHeader head = new RequestHeader(
                PersonData.Data.Terminal_id,
                PersonData.Data.Login,
                Security.GetSignForRequest(PersonData.Data.PasswordForSign, PersonData.Data.Login, PersonData.Data.Terminal_id.ToString(), R, software_version),
                R,
                software_version
                );
            return head;
        }

        private Message GetOutgoingMessage(Request req)
        {
            // Uses the "*" action and SOAP 1.1 for every request type. Request kinds differ only
            // in the body.
            Message m = MessageFactory<Request>.SetMessageFromObject("*", req, MessageVersion.Soap11);
            return m;
        }

        private Response GetResponse(Message incomingMessage)
        {
            try
            {
                // Deserialises the reply into a Response using the same "*" action as outgoing
                // messages.
                return MessageFactory<Response>.GetObjectFromMessage("*", incomingMessage);
            }
            catch
            {
                // Any deserialisation failure becomes null, which SendMessage rejects as a
                // wrong-protocol reply.
                return null;
            }
        }

        /// <summary>
        /// Read by SendMessage when it asks for a proxy and written by each request method just
        /// before it sends. The value persists between calls until the next method overwrites it.
        /// </summary>
        public EndPointsType Ept
        {
            get { return ept; }
            // Private setter, so only this class's request methods and constructor choose the
            // endpoint.
            private set { ept = value; }
        }
    }
}
